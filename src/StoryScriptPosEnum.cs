/// <summary>
/// Where a standing character is placed on the story screen; NONE keeps its place.
/// </summary>
public enum StoryScriptPosEnum
{
    NONE,
    LEFT_NEAR,
    LEFT,
    LEFT_MORE,
    LEFT_FULL,
    RIGHT_NEAR,
    RIGHT,
    RIGHT_MORE,
    RIGHT_FULL,
    CENTER
}
