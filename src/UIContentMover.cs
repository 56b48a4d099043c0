/*
 * Scrolls the layout-group content by a fixed step every frame and jumps back to its start
 * position so the content loops. Awake records the starting anchoredPosition. Update calls
 * MoveExecute, which moves each enabled axis by speed times factor, then checks how much content
 * is left beyond the screen size. When only about one reference item's size remains, it resets.
 * InitPosition restores the start position on demand.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform), typeof(HorizontalOrVerticalLayoutGroup))]
public class UIContentMover : MonoBehaviour
{
    /// <summary>
    /// Visible area size, in the same units as sizeDelta. It is subtracted from the content size
    /// when deciding how far the content may travel.
    /// </summary>
    public float ScreenWidth = 1600;
    public float ScreenHeight = 900;

    [Space(10)]
    public bool MoveHorizontal;
    public bool MoveVertical;

    [Space(10)]
    public float MoveHorizontalFactor = 1;
    public float MoveVerticalFactor = 1;

    [Space(5)]
    public float HorizontalSpeed = 1;
    public float VerticalSpeed = 1;

    [Space(5)]
    public RectTransform widthReference;


    private HorizontalOrVerticalLayoutGroup _layout;
    private RectTransform _rt;
    /// <summary>
    /// Captured in Awake. Both InitPosition and the loop reset return here.
    /// </summary>
    private Vector2 _initialPosition;
    private float _currentHorizontal;
    private float _currentVertical;

    private float _std
    {
        get
        {
            float stdvar = _layout.spacing;

            if (widthReference != null)
                stdvar += widthReference.sizeDelta.x;

            return stdvar;
        }
    }

    /// <summary>
    /// Size of one item taken from widthReference. It is zero when none is set, and the reset test
    /// then compares the remaining length against zero.
    /// </summary>
    private Vector2 _ref_std
    {
        get
        {
            if (widthReference != null)
                return widthReference.sizeDelta;
            return Vector2.zero;
        }
    }


    /// <summary>
    /// Distance thresholds. The remaining-length check runs only once the moved distance reaches
    /// this value, and each check that passes raises it by one item size.
    /// </summary>
    private float _oldSaveHor;
    private float _oldSaveVer;

    void Awake()
    {
        _rt = GetComponent<RectTransform>();
        _layout = GetComponent<HorizontalOrVerticalLayoutGroup>();


        _initialPosition = _rt.anchoredPosition;
    }


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        MoveExecute();
    }

    public void InitPosition()
    {
        _rt.anchoredPosition = _initialPosition;
    }

    public void MoveExecute()
    {
        float delta = Time.unscaledDeltaTime;

        Vector2 currentPosition = _rt.anchoredPosition;

        // Movement is a fixed amount per frame, so speed is in units per frame.
        if (MoveHorizontal)
            currentPosition.x += HorizontalSpeed * MoveHorizontalFactor;

        if (MoveVertical)
            currentPosition.y += VerticalSpeed * MoveVerticalFactor;


        _currentHorizontal = currentPosition.x;
        _currentVertical = currentPosition.y;

        if (Mathf.Abs(_currentHorizontal) >= _oldSaveHor)
        {
            // Example: content width 4000, ScreenWidth 1600 and 2300 moved give 4000 - (1600 +
            // 2300) = 100. With an item width of 200 that is <= 200, so x snaps back to the start
            // and the threshold becomes one item width.
            float calc = ScreenWidth + Mathf.Abs(_currentHorizontal);
            calc = _rt.sizeDelta.x - calc;

            if (calc <= _ref_std.x)
            {
                currentPosition.x = _initialPosition.x;
                _oldSaveHor = _ref_std.x;
            }
            else
            {
                _oldSaveHor += _ref_std.x;
            }
        }

        // The vertical axis uses the same rule with ScreenHeight and the reference height.
        if (Mathf.Abs(_currentVertical) >= _oldSaveVer)
        {
            float calc = ScreenHeight + Mathf.Abs(_currentVertical);
            calc = _rt.sizeDelta.y - calc;

            if (calc <= _ref_std.y)
            {
                currentPosition.y = _initialPosition.y;
                _oldSaveVer = _ref_std.y;
            }
            else
            {
                _oldSaveVer += _ref_std.y;
            }
        }

        // Written back once, so both axes, including any reset, apply in the same frame.
        _rt.anchoredPosition = currentPosition;




    }
}
