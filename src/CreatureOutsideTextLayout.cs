/// <summary>
/// Nine text anchors where value / 3 picks the column and value % 3 the row; for example,
/// CENTER_BOTTOM is 5.
/// </summary>
public enum CreatureOutsideTextLayout
{
		LEFT_TOP,
		LEFT_MIDDLE,
		LEFT_BOTTOM,
		CENTER_TOP,
		CENTER_MIDDLE,
		CENTER_BOTTOM,
		RIGHT_TOP,
		RIGHT_MIDDLE,
		RIGHT_BOTTOM
}
