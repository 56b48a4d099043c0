// Stand-in for the engine's 2D namespace (UnityEngine.U2D), which a script names: the sprite atlas type alone.
namespace UnityEngine.U2D
{
    internal class SpriteAtlas : Object
    {
        internal SpriteAtlas() { }
    }
}
