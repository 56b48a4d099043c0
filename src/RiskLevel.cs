/// <summary>
/// Risk levels ascending from ZAYIN (0) to ALEPH (4).
/// </summary>
public enum RiskLevel
{
		ZAYIN,
		TETH,
		HE,
		WAW,
		ALEPH
}
