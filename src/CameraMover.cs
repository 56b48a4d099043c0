using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The facility camera. The player pans it with the arrow or WASD keys and zooms with the mouse
/// wheel, inside the range of the current range level. CameraMoveEvent glides it to a point and
/// size, then calls the end call once; StopMove and ReleaseMove take the player's control away
/// and give it back, and Recoil shakes it. It runs on unscaled time, so it moves while the game
/// is paused.
/// </summary>
public class CameraMover : MonoBehaviour, IObserver
{
    [System.Serializable]
    public class CameraMoveRange
    {
        public Vector2 min;
        public Vector2 max;

        public Vector2 Clamp(Vector2 position)
        {
            return new Vector2(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y));
        }
    }

    public delegate void OnCameraMoveEndEvent();

    private static CameraMover _instance;

    public Camera targetCamera;

    /// <summary>
    /// The allowed areas, one per range level. When none is set, Start and each stage start make anew
    /// one level from the bounds of the map's active passages.
    /// </summary>
    public List<CameraMoveRange> Range = new List<CameraMoveRange>();

    public int currentRangeLevel = 0;

    public float moveSpeed = 1.5f;
    public float zoomSpeed = 2f;
    public float minSize = 5f;
    public float maxSize = 40f;
    public float observeSize = 6f;
    public float rangeMargin = 10f;

    private bool _rangeFromMap = false;
    private bool _movable = true;
    private bool _observing = false;
    private IScrollTarget _scrollTarget;

    private bool _eventMoving = false;
    private float _eventElapsed;
    private float _eventTime;
    private Vector3 _eventFrom;
    private Vector3 _eventTo;
    private float _eventFromSize;
    private float _eventToSize;
    private OnCameraMoveEndEvent _endCall;

    private RecoilEffect _recoil = new RecoilEffect();
    private Vector3 _appliedRecoil = Vector3.zero;

    private Vector3 _startPosition;
    private float _startSize;

    public static CameraMover instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
        if (targetCamera == null)
        {
            targetCamera = GetComponent<Camera>();
        }
        if (targetCamera == null)
        {
            targetCamera = Camera.main;
        }
    }

    private void OnEnable()
    {
        Notice.instance.Observe(NoticeName.OnStageStart, this);
    }

    private void OnDisable()
    {
        Notice.instance.Remove(NoticeName.OnStageStart, this);
    }

    private void Start()
    {
        _startPosition = targetCamera.transform.position;
        _startSize = targetCamera.orthographicSize;
        MakeRangeFromMap();
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnStageStart)
        {
            MakeRangeFromMap();
        }
    }

    private void MakeRangeFromMap()
    {
        if (_rangeFromMap)
        {
            Range.Clear();
            _rangeFromMap = false;
        }
        if (Range.Count > 0)
        {
            return;
        }
        bool found = false;
        Vector2 min = Vector2.zero, max = Vector2.zero;
        foreach (PassageObjectModel passage in MapGraph.instance.GetPassageObjectList())
        {
            if (!passage.isActivate)
            {
                continue;
            }
            Vector2 p = passage.position;
            min = found ? Vector2.Min(min, p) : p;
            max = found ? Vector2.Max(max, p) : p;
            found = true;
        }
        if (!found)
        {
            return;
        }
        Vector2 margin = new Vector2(rangeMargin, rangeMargin);
        Range.Add(new CameraMoveRange() { min = min - margin, max = max + margin });
        _rangeFromMap = true;
        currentRangeLevel = 0;
    }

    private void Update()
    {
        float delta = Time.unscaledDeltaTime;
        Transform cam = targetCamera.transform;
        Vector3 position = cam.position - _appliedRecoil;
        float size = targetCamera.orthographicSize;

        bool arrived = false;
        if (_eventMoving)
        {
            _eventElapsed += delta;
            float rate = Mathf.Clamp01(_eventElapsed / _eventTime);
            float smooth = rate * rate * (3f - 2f * rate);
            position = Vector3.Lerp(_eventFrom, _eventTo, smooth);
            size = Mathf.Lerp(_eventFromSize, _eventToSize, smooth);
            if (rate >= 1f)
            {
                _eventMoving = false;
                arrived = true;
            }
        }
        else if (IsMovable() && !_observing)
        {
            Vector3 move = Vector3.zero;
            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A)) move.x -= 1f;
            if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D)) move.x += 1f;
            if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S)) move.y -= 1f;
            if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W)) move.y += 1f;
            position += move * moveSpeed * size * delta;
            // While a scrollable window is under the pointer, the wheel scrolls it instead.
            if (_scrollTarget == null && Input.mouseScrollDelta.y != 0f)
            {
                size = Mathf.Clamp(size - Input.mouseScrollDelta.y * zoomSpeed, minSize, maxSize);
            }
            if (currentRangeLevel < Range.Count)
            {
                Vector2 clamped = Range[currentRangeLevel].Clamp(position);
                position = new Vector3(clamped.x, clamped.y, position.z);
            }
        }

        _recoil.Update(delta);
        _appliedRecoil = _recoil.offset;
        cam.position = position + _appliedRecoil;
        targetCamera.orthographicSize = size;

        if (arrived && _endCall != null)
        {
            // Cleared before the call, so the call may set the next one.
            OnCameraMoveEndEvent call = _endCall;
            _endCall = null;
            call();
        }
    }

    /// <summary>
    /// Glides the camera to a point (its own depth kept) and orthographic size over moveTime
    /// seconds; the end call set by SetEndCall runs on arrival.
    /// </summary>
    public void CameraMoveEvent(Vector3 position, float size, float moveTime = 1f)
    {
        Transform cam = targetCamera.transform;
        _eventFrom = cam.position - _appliedRecoil;
        _eventTo = new Vector3(position.x, position.y, _eventFrom.z);
        _eventFromSize = targetCamera.orthographicSize;
        _eventToSize = size;
        _eventElapsed = 0f;
        _eventTime = Mathf.Max(0.01f, moveTime);
        _eventMoving = true;
    }

    public void SetEndCall(OnCameraMoveEndEvent call)
    {
        _endCall = call;
    }

    public void StopMove()
    {
        _movable = false;
    }

    public void ReleaseMove()
    {
        _movable = true;
    }

    public bool IsMovable()
    {
        return _movable;
    }

    /// <summary>
    /// Closes in on a creature for its maximum observation, whose pages start on arrival; the
    /// player cannot move the camera until OnObserveEnded.
    /// </summary>
    public void GenObserveMovement(CreatureModel target)
    {
        _observing = true;
        SetEndCall(MaxObservation.instance.OnCameraMoveEnd);
        CameraMoveEvent(target.GetCurrentViewPosition(), observeSize);
    }

    public void OnObserveEnded()
    {
        _observing = false;
    }

    public void SetSettingToStart()
    {
        _eventMoving = false;
        targetCamera.transform.position = _startPosition + _appliedRecoil;
        targetCamera.orthographicSize = _startSize;
    }

    /// <summary>
    /// A scrollable window under the pointer takes the mouse wheel until DeRegistration. The
    /// cursor is the caller's to set.
    /// </summary>
    public void Registration(IScrollTarget target, bool setCursor)
    {
        _scrollTarget = target;
    }

    public void DeRegistration()
    {
        _scrollTarget = null;
    }

    public void Recoil(int level)
    {
        Recoil(level, 0.5f, 4, 0.3f);
    }

    /// <summary>
    /// Shakes both ways; the swing is level times scale.
    /// </summary>
    public void Recoil(int level, float scale, int count, float time)
    {
        _recoil.Recoil(CameraRecoilType.Both, level * scale, count, time);
    }

    public void Recoil(CameraRecoilType type, float scale, int count, float time)
    {
        _recoil.Recoil(type, scale, count, time);
    }
}
