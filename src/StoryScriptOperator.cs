/// <summary>
/// The comparisons of a story "if" command.
/// </summary>
public enum StoryScriptOperator
{
    EQUAL,
    NOT_EQUAL,
    GREATER,
    GREATER_EQUAL,
    LESS,
    LESS_EQUAL
}
