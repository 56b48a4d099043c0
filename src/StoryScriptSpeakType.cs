/// <summary>
/// How a story line is spoken, as the "type" attribute of a speak command gives it.
/// </summary>
public enum StoryScriptSpeakType
{
    NONE,
    AUTO,
    ONLY_TEXT
}
