/// <summary>
/// Customizing mode: GENERATE (0) or REVISE (1).
/// </summary>
public enum CustomizingType
{
		GENERATE,
		REVISE
}
