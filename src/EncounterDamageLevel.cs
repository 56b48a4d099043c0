/// <summary>
/// Encounter damage levels ZERO to FOUR; each member's value equals its name.
/// </summary>
public enum EncounterDamageLevel
{
		ZERO,
		ONE,
		TWO,
		THREE,
		FOUR
}
