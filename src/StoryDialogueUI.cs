/*
 * Switches between the default, letter and narration dialogue boxes and sends each spoken line to
 * whichever one is current. SetDialogue records the box type, and Speak, SkipSentence and
 * dialogueNowProcessing act on that type, so SetDialogue must be called before text is sent. The
 * extra box is shown and hidden separately, and SetDialogue leaves it alone.
 */
using UnityEngine;
using UnityEngine.UI;


public class StoryDialogueUI : MonoBehaviour {

    /// <summary>
    /// Starts at the enum's zero value until SetDialogue is called.
    /// </summary>
    StoryDialogueBoxType _currentType = 0;

    public bool dialogueNowProcessing
    {
        get
        {
            // Only the default and narration boxes report progress; the letter and hidden types
            // report false.
            if (_currentType == StoryDialogueBoxType.DEFAULT)
                return dialogueDisplay.nowProcessing;
            else if (_currentType == StoryDialogueBoxType.NARRATION)
                return narDiagDisplay.nowProccessing;
            return false;
        }

    }

    //Common
    [Header("ExpandUI Only")]
    public Image Texture;

    //ExpandUI - Dialogue
    [Header("Roots")]
    public GameObject defaultDiag;
    public GameObject letterDiag;
    public GameObject exDiag;
    public GameObject narrationDiag;

    [Header("Default Diag")]
    public Image dialogueFrameUI;
    public Text dialogueNameUI;
    public DialogueDisplay dialogueDisplay;
    public GameObject dialogueSkipUI;

    [Header("Letter Diag")]
    public Text diaglogueText;

    [Header("Addtion Diag")]
    public Text exDiagText;

    [Header("Narration Diag")]
    public NarrationDiagDisplay narDiagDisplay;

    public void SetDialogue(StoryDialogueBoxType type)
    {
        switch (type)
        {
            case StoryDialogueBoxType.DEFAULT:
                defaultDiag.SetActive(true);
                letterDiag.SetActive(false);
                narrationDiag.SetActive(false);
                break;

            case StoryDialogueBoxType.LETTER:
                defaultDiag.SetActive(false);
                letterDiag.SetActive(true);
                narrationDiag.SetActive(false);
                break;

            case StoryDialogueBoxType.NARRATION:
                defaultDiag.SetActive(false);
                letterDiag.SetActive(false);
                narrationDiag.SetActive(true);
                break;

            // HIDE turns off all three boxes, and the extra box stays as it is.
            case StoryDialogueBoxType.HIDE:
                defaultDiag.SetActive(false);
                letterDiag.SetActive(false);
                narrationDiag.SetActive(false);
                break;
        }

        _currentType = type;
    }

    public void ShowExDialogue(string text)
    {
        exDiag.SetActive(true);
        exDiagText.text = text;
    }

    public void HideExDialogue()
    {
        exDiag.SetActive(false);
    }

    public void ShowSkipUI()
    {
        dialogueSkipUI.SetActive(true);
    }

    public void HideSkipUI()
    {
        dialogueSkipUI.SetActive(false);
    }

    public void Speak(StoryUI.CharacterVar charVar, string text)
    {
        if (_currentType == StoryDialogueBoxType.DEFAULT)
        {
            // With a speaker, the name and frame take the character's name and colour, and the
            // optional Texture image is tinted to match. A null speaker blanks the name and resets
            // the colours to white.
            if (charVar != null)
            {
                dialogueNameUI.text = charVar.name;
                dialogueFrameUI.color = charVar.color;

                if (Texture != null)
                {
                    Texture.color = charVar.color;
                }
            }
            else
            {
                dialogueNameUI.text = string.Empty;
                dialogueFrameUI.color = Color.white;

                if (Texture != null)
                {
                    Texture.color = Color.white;
                }
            }

            dialogueDisplay.SetText(text);
        }
        else if (_currentType == StoryDialogueBoxType.LETTER)
        {
            diaglogueText.text = text;
        }
        else if (_currentType == StoryDialogueBoxType.NARRATION)
        {
            narDiagDisplay.ShowText(text);
        }
    }

    public void SkipSentence()
    {
        // Skipping applies only to the default box; in other modes the call does nothing.
        if (_currentType == StoryDialogueBoxType.DEFAULT)
        {
            dialogueDisplay.OnClick();
        }
    }

    public void OnOffBlink(bool state)
    {
        // Forwarded to the default box whatever type is current.
        dialogueDisplay.OnOffBlink(state);
    }


}
