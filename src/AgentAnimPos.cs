/// <summary>
/// Body part slots for agent animation, from HAIR (0) through SYMBOL (11).
/// </summary>
public enum AgentAnimPos
{
		HAIR,
		FACE,
		LEFTUPARM,
		LEFTDOWNARM,
		RIGHTUPARM,
		RIGHTDOWNARM,
		LEFTUPLEG,
		LEFTDOWNLEG,
		RIGHTUPLEG,
		RIGHTDOWNLEG,
		BODY,
		SYMBOL
}
