/// <summary>
/// Five positions, valued 0 to 4 in declared order, ending with ISOLATE.
/// </summary>
public enum ActivatableObjectPos
{
		RIGHTUPPER,
		LEFTUPPER,
		RIGHTLOWER,
		LEFTLOWER,
		ISOLATE
}
