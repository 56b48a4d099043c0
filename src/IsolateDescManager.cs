/*
 * Builds the list of description indices 0 to n-1 for a damage type, where n is that type's
 * maximum: R 26, W 27, B 25, P 26, and 10 for any other type.
 */
using System.Collections.Generic;

public class IsolateDescManager
{
	public const int Max_NormalDesc = 10;

	public const int Max_R_Desc = 26;

	public const int Max_W_Desc = 27;

	public const int Max_B_Desc = 25;

	public const int Max_P_Desc = 26;

	public const int Max_WorkStart = 1;

	public const int Max_WorkEnd = 1;

	public static List<int> GetList(RwbpType type)
	{
		List<int> list = new List<int>();
		int num = 0;
		switch (type)
		{
		case RwbpType.R:
			num = 26;
			break;
		case RwbpType.W:
			num = 27;
			break;
		case RwbpType.B:
			num = 25;
			break;
		case RwbpType.P:
			num = 26;
			break;
		default:
			num = 10;
			break;
		}
		// For W this yields 0 through 26.
		for (int i = 0; i < num; i++)
		{
			list.Add(i);
		}
		return list;
	}
}
