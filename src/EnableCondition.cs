/// <summary>
/// Enable conditions MANUAL, TIMER, ENERGY, PROB and AFTERTIMER, valued 0 to 4.
/// </summary>
public enum EnableCondition
{
		MANUAL,
		TIMER,
		ENERGY,
		PROB,
		AFTERTIMER
}
