/*
 * While IsEnabled is set, clamps each enabled channel of the sibling graphic's colour into its
 * min–max range every frame. Any colour set elsewhere is therefore pulled back into range on the
 * next Update.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MaskableGraphic))]
public class ColorLimiter : MonoBehaviour
{
    private MaskableGraphic _targetGraphic;
    public MaskableGraphic TargetGraphic
    {
        get
        {
            // Looked up lazily once, then cached.
            if (_targetGraphic == null)
            {
                _targetGraphic = GetComponent<MaskableGraphic>();
            }
            return _targetGraphic;
        }
    }

    /// <summary>
    /// Per-channel clamp settings. A channel is left untouched unless isEnabled is set.
    /// </summary>
    [System.Serializable]
    public class Limiter
    {
        public bool isEnabled;
        [Range(0f, 1f)]
        public float min;
        [Range(0f, 1f)]
        public float max = 1f;
    }

    public Limiter R;
    public Limiter G;
    public Limiter B;
    public Limiter A;

    public bool IsEnabled;

    public void Update()
    {
        if (!IsEnabled)
            return;

        Color color = TargetGraphic.color;

        if (R.isEnabled)
        {
            // Example: r = 0.9 with a range of 0.2..0.6 becomes 0.6.
            color.r = Mathf.Clamp(color.r, R.min, R.max);
        }
        if (G.isEnabled)
        {
            color.g = Mathf.Clamp(color.g, G.min, G.max);
        }
        if (B.isEnabled)
        {
            color.b = Mathf.Clamp(color.b, B.min, B.max);
        }
        if (A.isEnabled)
        {
            color.a = Mathf.Clamp(color.a, A.min, A.max);
        }

        TargetGraphic.color = color;
    }
}
