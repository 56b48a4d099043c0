/// <summary>
/// Looking direction: LEFT (0), RIGHT (1) or NOCARE (2).
/// </summary>
public enum LOOKINGDIR
{
		LEFT,
		RIGHT,
		NOCARE
}
