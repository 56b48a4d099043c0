using UnityEngine;

/// <summary>
/// A shake: count swings within time seconds whose size falls from scale to nothing. Update
/// advances it and moves targetTransform, when there is one, by the change of the offset, so the
/// target ends where it started.
/// </summary>
[System.Serializable]
public class RecoilEffect
{
    public Transform targetTransform;

    private CameraRecoilType _type = CameraRecoilType.Both;
    private float _scale;
    private int _count;
    private float _time;
    private float _elapsed;
    private bool _running;
    private Vector3 _offset = Vector3.zero;

    public Vector3 offset
    {
        get { return _offset; }
    }

    public void Recoil(CameraRecoilType type, float scale, int count, float time)
    {
        _type = type;
        _scale = scale;
        _count = Mathf.Max(1, count);
        _time = Mathf.Max(0.01f, time);
        _elapsed = 0f;
        _running = true;
    }

    public void Update(float deltaTime)
    {
        if (!_running)
        {
            return;
        }
        _elapsed += deltaTime;
        Vector3 next = Vector3.zero;
        if (_elapsed >= _time)
        {
            _running = false;
        }
        else
        {
            float rate = _elapsed / _time;
            float swing = Mathf.Sin(rate * _count * Mathf.PI * 2f) * _scale * (1f - rate);
            switch (_type)
            {
                case CameraRecoilType.Width:
                    next = new Vector3(swing, 0f, 0f);
                    break;
                case CameraRecoilType.Height:
                    next = new Vector3(0f, swing, 0f);
                    break;
                default:
                    next = new Vector3(swing, swing, 0f);
                    break;
            }
        }
        if (targetTransform != null)
        {
            targetTransform.localPosition += next - _offset;
        }
        _offset = next;
    }
}
