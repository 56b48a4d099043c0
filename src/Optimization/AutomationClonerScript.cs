/// <summary>
/// Shows a mesh renderer or a UI graphic only while the main camera's orthographic size stays below
/// a set threshold; an empty animation script sits alongside. Each hider subscribes to camera-size
/// notices while enabled and unsubscribes when disabled. Notices reach OnNotice, which passes the
/// size to a toggle routine that changes the target only when the size crosses the threshold.
/// </summary>
public class OneBadAnim : CreatureAnimScript
{
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}

namespace Optimization
{
    using UnityEngine;
    using UnityEngine.UI;

    public class AutoMeshHider : MonoBehaviour, IObserver
    {
        public MeshRenderer targetRenderer;
        /// <summary>
        /// Holds the state this script last set, so the target is written only on a crossing, not
        /// on every notice.
        /// </summary>
        bool _enabled = true;
        [SerializeField]
        float _hidePoint = 40;

        void OnEnable()
        {
            Notice.instance.Observe(NoticeName.OnChangeCameraSize, this);
            // Matches the current zoom at once; otherwise the target keeps its shown state until
            // the next size notice.
            OnChangeCameraSize(Camera.main.orthographicSize);
        }

        void OnDisable()
        {
            Notice.instance.Remove(NoticeName.OnChangeCameraSize, this);
        }

        void OnChangeCameraSize(float currentSize)
        {
            if (targetRenderer != null)
            {
                if (_enabled)
                {
                    if (currentSize >= _hidePoint)
                    {
                        targetRenderer.enabled = false;
                        _enabled = false;
                    }
                }
                else
                {
                    if (currentSize < _hidePoint)
                    {
                        targetRenderer.enabled = true;
                        _enabled = true;
                    }
                }
            }
        }

        public void OnNotice(string notice, params object[] param)
        {
            // The first argument is unboxed as a float, so senders must pass the size as a float.
            OnChangeCameraSize((float)param[0]);
        }
    }

    public class AutoUIHider : MonoBehaviour, IObserver
    {
        public Graphic targetGraphic;
        bool _enabled = true;
        [SerializeField]
        float _hidePoint = 30;

        void OnEnable()
        {
            Notice.instance.Observe(NoticeName.OnChangeCameraSize, this);
            OnChangeCameraSize(Camera.main.orthographicSize);
        }

        void OnDisable()
        {
            Notice.instance.Remove(NoticeName.OnChangeCameraSize, this);
        }

        void OnChangeCameraSize(float currentSize)
        {
            if (targetGraphic != null)
            {
                if (_enabled)
                {
                    if (currentSize >= _hidePoint)
                    {
                        targetGraphic.enabled = false;
                        _enabled = false;
                    }
                }
                else
                {
                    if (currentSize < _hidePoint)
                    {
                        targetGraphic.enabled = true;
                        _enabled = true;
                    }
                }
            }
        }

        public void OnNotice(string notice, params object[] param)
        {
            OnChangeCameraSize((float)param[0]);
        }
    }
}
