/// <summary>
/// Pass types: NONE (0) or SHIELDBEARER (1).
/// </summary>
public enum PassType
{
		NONE,
		SHIELDBEARER
}
