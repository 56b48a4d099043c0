/// <summary>
/// Icon states; COLOR is 0, so DEFAULT (1) is not the zero value.
/// </summary>
public enum ManageWorkIconState
{
		COLOR,
		DEFAULT,
		BLACK
}
