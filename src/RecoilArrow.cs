/// <summary>
/// Eight recoil directions running clockwise from LEFTUP (0) to LEFT (7).
/// </summary>
public enum RecoilArrow
{
		LEFTUP,
		UP,
		RIGHTUP,
		RIGHT,
		RIGHTDOWN,
		DOWN,
		LEFTDOWN,
		LEFT
}
