/// <summary>
/// Creature escape behaviours, ATTACKWORKER (0) through WANDER (3).
/// </summary>
public enum CreatureEscapeType
{
		ATTACKWORKER,
		FACETOSEFIRA,
		NOMOVE,
		WANDER
}
