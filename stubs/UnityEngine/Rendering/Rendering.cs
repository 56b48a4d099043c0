// Stand-in for the engine's rendering namespace (UnityEngine.Rendering): the sorting group, which gives the namespace that scripts name.
namespace UnityEngine.Rendering
{

    /// <summary>Groups the renderers under it for sorting: its layer and order hold their values.</summary>
    public sealed class SortingGroup : Behaviour
    {
        int m_layerId;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get => m_layerId; set => m_layerId = value; }
        public string sortingLayerName { get => SortingLayer.IDToName(m_layerId); set => m_layerId = SortingLayer.NameToID(value); }
    }
}
