/// <summary>
/// Goal kinds MAX, MIN and SAME, valued 0 to 2.
/// </summary>
public enum GoalType
{
		MAX,
		MIN,
		SAME
}
