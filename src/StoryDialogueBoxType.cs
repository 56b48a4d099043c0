/// <summary>
/// The look of the story dialogue box, or HIDE to hide it.
/// </summary>
public enum StoryDialogueBoxType
{
    DEFAULT,
    LETTER,
    NARRATION,
    HIDE
}
