/// <summary>
/// Duplicate policy for a Buf: UNLIMIT (0) or ONLY_ONE (1).
/// </summary>
public enum BufDuplicateType
{
		UNLIMIT,
		ONLY_ONE
}
