/// <summary>
/// EGOgift attach modes: ADD, REPLACE or SPECIAL_ADD, valued 0 to 2.
/// </summary>
public enum EGOgiftAttachType
{
		ADD,
		REPLACE,
		SPECIAL_ADD
}
