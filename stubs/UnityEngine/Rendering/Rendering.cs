// Stand-in for the engine's rendering namespace (UnityEngine.Rendering): sorting groups and the enums scripts name.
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

    public sealed class CommandBuffer : System.IDisposable
    {
        public string name { get; set; } = "";
        public void Clear() { }
        public void Release() { }
        public void Dispose() { }
    }
}
