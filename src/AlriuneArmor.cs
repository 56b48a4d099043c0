/*
 * Armor equipment script with a logging helper gated by _LOG_STATE.
 */
using UnityEngine;

public class AlriuneArmor : EquipmentScriptBase
{
	private readonly bool _LOG_STATE;
	private void PrintLog(string s)
	{
		if (_LOG_STATE)
		{
			Debug.LogError(s);
		}
	}
}
