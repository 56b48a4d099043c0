// Stand-in for the engine's rendering namespace (UnityEngine.Rendering): the sorting group, which gives the namespace that scripts name.
namespace UnityEngine.Rendering
{

    /// <summary>Groups the renderers under it for sorting: its layer and order hold their values.</summary>
    internal sealed class SortingGroup : Behaviour
    {
        int m_layerId;
    }
}
