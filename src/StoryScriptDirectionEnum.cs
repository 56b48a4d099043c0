/// <summary>
/// Which way a standing character faces; NONE keeps its facing.
/// </summary>
public enum StoryScriptDirectionEnum
{
    NONE,
    LEFT,
    RIGHT
}
