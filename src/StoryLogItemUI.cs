/*
 * Fills one backlog entry with a speaker's portrait, colours and name plus the line of text. It
 * then grows the text box and the entry to fit the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryLogItemUI : MonoBehaviour
{

    const float padding = 15f;

    public Image frame;
    public Image portrait;
    public Image nameFrame;
    public Text charName;
    public Text textUI;


    public void Init(StoryUI.CharacterVar charVar, string text)
    {
        if (charVar != null)
        {
            portrait.sprite = CharacterResourceDataModel.instance.GetPortrait(charVar.spriteResourceName);
            if(portrait.sprite == null)
                portrait.color = new Color(1, 1, 1, 0);
            frame.color = charVar.color;
            nameFrame.color = charVar.color;
            charName.text = charVar.name;
        }
        else
        {
            // Without a speaker the portrait is hidden, and the name and the frame colours are
            // left as they are.
            portrait.gameObject.SetActive(false);
        }

        textUI.text = text;

        float height = textUI.preferredHeight + padding;

        RectTransform textRect = textUI.GetComponent<RectTransform>();
        // Heights only grow. A preferred height of 60 gives 75, which enlarges a rect 50 high but
        // leaves one 100 high unchanged.
        if (textRect.rect.height < height)
        {
            textRect.sizeDelta = new Vector2(textRect.rect.width, height);
        }
        
        RectTransform rect = GetComponent<RectTransform>();
        if (rect.rect.height < height)
        {
            rect.sizeDelta = new Vector2(rect.rect.width, height);
        }

    }
}
