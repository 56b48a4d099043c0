/*
 * Only adds a PrintLog helper that writes through Debug.LogError when _LOG_STATE is true.
 */
using UnityEngine;

public class LittleWitchWeapon : EquipmentScriptBase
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
