/// <summary>
/// Random event ranks DAWN to MIDNIGHT, in the same order as OrdealLevel.
/// </summary>
public enum RandomEventRank
{
		DAWN,
		NOON,
		DUSK,
		MIDNIGHT
}
