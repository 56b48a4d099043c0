/// <summary>
/// Passage kinds; NONE comes last (5) and is not the zero default.
/// </summary>
public enum PassageType
{
		SEFIRA,
		DEPARTMENT,
		VERTICAL,
		HORIZONTAL,
		ISOLATEROOM,
		NONE
}
