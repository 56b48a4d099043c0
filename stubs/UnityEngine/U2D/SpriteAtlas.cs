// Stand-in for the engine's 2D namespace (UnityEngine.U2D): sprite atlases that hand out placeholder sprites by name.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly List<Sprite> sprites = new List<Sprite>();
        public SpriteAtlas() { }
        public string tag => name;
        public int spriteCount => sprites.Count;
        /// <summary>The sprite of that name (a blank placeholder made on first request).</summary>
        public Sprite GetSprite(string name)
        {
            var s = sprites.FirstOrDefault(x => x.name == name);
            if (s == null) { s = Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)); s.name = name; sprites.Add(s); }
            return s;
        }
    }
}
