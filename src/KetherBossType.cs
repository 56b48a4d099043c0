/// <summary>
/// Kether boss types E0 to E4, each valued by its digit.
/// </summary>
public enum KetherBossType
{
		E0,
		E1,
		E2,
		E3,
		E4
}
