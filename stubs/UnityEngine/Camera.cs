// Stand-in for the engine's cameras: values held, and real projection math against Screen.width/height.
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        float m_aspect = -1f;

        public float orthographicSize { get; set; } = 5f;
        /// <summary>Orthographic unless set otherwise: this is a 2D game.</summary>
        internal bool orthographic { get; set; } = true;
        internal float fieldOfView { get; set; } = 60f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        internal float depth { get; set; }
        internal Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// A value above zero overrides the pixel ratio. Unity keeps a set aspect until
        /// ResetAspect, which this stub lacks; here, setting zero or less returns to the pixel
        /// ratio.
        /// </summary>
        public float aspect { get => m_aspect > 0f ? m_aspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => m_aspect = value; }

        // ---- pixel size ---------------------------------------------------------------------------
        float TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        float TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;
        internal Rect pixelRect
        {
            get { Rect r = rect; float w = TargetWidth, h = TargetHeight; return new Rect(r.x * w, r.y * h, r.width * w, r.height * h); }
            set { float w = TargetWidth, h = TargetHeight; rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h); }
        }
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;

        // ---- the cameras in the scene ---------------------------------------------------------------
        static Camera[] Enabled() => FindObjectsOfType<Camera>().OrderBy(c => c.depth).ToArray();
        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main => Enabled().FirstOrDefault(c => c.CompareTag("MainCamera"));
        public static Camera[] allCameras => Enabled();

        // ---- matrices -------------------------------------------------------------------------------

        // ---- projection -----------------------------------------------------------------------------
        /// <summary>A world point in camera space: x right, y up, z forward (distance in front).</summary>
        Vector3 ToCamera(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        Vector3 FromCamera(Vector3 local) => transform.position + transform.rotation * local;
        float HalfHeightAt(float z) => orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = ToCamera(position);
            float hh = HalfHeightAt(p.z), hw = hh * aspect;
            if (Mathf.Abs(hh) < 1e-12f) return new Vector3(0.5f, 0.5f, p.z);
            return new Vector3(0.5f + p.x / (2f * hw), 0.5f + p.y / (2f * hh), p.z);
        }
        internal Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeightAt(position.z), hw = hh * aspect;
            return FromCamera(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z));
        }
        internal Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }
        internal Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        // ---- rendering (nothing is drawn) ---------------------------------------------------------
    }
}
