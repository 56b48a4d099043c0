/*
 * Shows one special skill description in a tooltip slot and sizes the slot to fit it. Setting
 * revealed does all the resizing: a revealed slot takes the text's preferred height, while a
 * hidden one shows the placeholder at a fixed height. Both cases add the upper and lower spacing.
 * The list script reads Height after SetText to stack the slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialSkillTipLayoutElement : MonoBehaviour
{
    public CreatureSpecialSkillDesc skillDesc;

    //containers
    public Image clause;
    public Text text;
    private const float upperSpacing = 5.0f;
    public float lowerSpacing = 10.0f;

    Vector2 c_pos;
    Vector2 t_pos;

    //Values
    private const float defaultHeight = 25.0f;
    private float _height = 0;
    private string Nodata = "???";
    
    //Properties
    public RectTransform SlotRect { get { return GetComponent<RectTransform>(); } }
    public float Height { get { return SlotRect.rect.height; } }
    private bool _revealed;
    /// <summary>
    /// Example: a revealed text with preferred height 40 gives a slot of 5 + 40 + 10 = 55. A hidden
    /// one gives 5 + 25 + 10 = 40. Both use the default lowerSpacing.
    /// </summary>
    public bool revealed {
        get { return _revealed; }
        set {
            _revealed = value;
            if (value)
            {
                // preferredHeight is measured from the current string, so the text must be
                // assigned before revealed is set, as SetText and OnRevealed do.
                float textHeight = text.preferredHeight;
                _height = textHeight;

                text.rectTransform.sizeDelta = new Vector2(text.rectTransform.sizeDelta.x, textHeight);

                SlotRect.sizeDelta = new Vector2(SlotRect.sizeDelta.x, upperSpacing + textHeight + lowerSpacing);
            }
            else
            {
                _height = defaultHeight;

                text.rectTransform.sizeDelta = new Vector2(text.rectTransform.sizeDelta.x, defaultHeight);

                SlotRect.sizeDelta = new Vector2(SlotRect.sizeDelta.x, upperSpacing + defaultHeight + lowerSpacing);
            }
        }
    }

    public void Start()
    {
        c_pos = clause.rectTransform.anchoredPosition;
        t_pos = text.rectTransform.anchoredPosition;
    }
    public void Init()
    {
        text.text = Nodata;
        revealed = false;
    }

    public void SetText(CreatureSpecialSkillDesc desc)
    {
        skillDesc = desc;
        if (desc.isRevealed)
        {
            text.text = desc.desc;
            revealed = true;
        }
        else
        {
            Init();
        }
    }
    public string GetKey()
    {
        if (skillDesc == null) return string.Empty;
        return skillDesc.key;
    }
    public bool isTarget(string key)
    {
        if (skillDesc == null) return false;
        return skillDesc.key == key;
    }
    public void OnRevealed()
    {
        // Acts only once: nothing changes unless the description is revealed and the slot still
        // shows the placeholder.
        if (!skillDesc.isRevealed) return;
        if (revealed) return;
        text.text = skillDesc.desc;
        revealed = true;
    }
}
