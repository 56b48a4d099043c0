/// <summary>
/// Command categories Suppress, Management and KitCreature, valued 0 to 2.
/// </summary>
public enum CommandType
{
		Suppress,
		Management,
		KitCreature
}
