/*
 * Resizes this object's RectTransform every frame from the assigned Text: one side is def_width
 * plus the Text's rect width plus 20, the other def_height plus its preferred height.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

[RequireComponent(typeof(RectTransform))]
public class SefiraBossHorizontalText : MonoBehaviour
{
    private bool _init = false;
    public Text Text;

    private RectTransform rectTransform
    {
        get
        {
            return gameObject.GetComponent<RectTransform>();
        }
    }

    public float def_width;
    public float def_height;

    void Start()
    {
    }

    void Update()
    {
        LayoutSet();
    }

    public void LayoutSet()
    {
        // For example, def_width 10 and a text width of 100 give 130.
        float width = def_width + Text.GetComponent<RectTransform>().sizeDelta.x + 20;
        float height = def_height + Text.preferredHeight;
        rectTransform.sizeDelta = new Vector2(width, height);
    }
}
