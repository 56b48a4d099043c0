/*
 * For an agent whose fortitude and prudence levels are both below 3, the first damage dealt in
 * each attack costs the wielder 0.1 W damage, rolled against _PROB_DECREASE_MENTAL. _backDmgState
 * limits this to one check per attack: OnGiveDamage clears it, and OnEquip and OnAttackEnd set it
 * again. PrintLog writes only when _LOG_STATE is true.
 */
using System.Reflection;
using UnityEngine;

public class LadyLookingAtWallWeapon : EquipmentScriptBase
{
	private readonly bool _LOG_STATE;

	private readonly int _CONDITION_FORTITUDE_LEVEL = 3;

	private readonly int _CONDITION_PRUDENCE_LEVEL = 3;

	private readonly float _AMOUNT_DECREASE_MENTAL = 0.1f;

	private readonly float _PROB_DECREASE_MENTAL = 1f;

	private bool _backDmgState = true;

	public override void OnEquip(UnitModel actor)
	{
		_backDmgState = true;
		PrintLog(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
	}

	public override void OnAttackEnd(UnitModel actor, UnitModel target)
	{
		PrintLog("Attack End");
		_backDmgState = true;
	}

	public override bool OnGiveDamage(UnitModel actor, UnitModel target, ref DamageInfo dmg)
	{
		if (_backDmgState)
		{
			AgentModel agentModel = actor as AgentModel;
			// A level of 3 or higher in either stat skips the penalty.
			if (agentModel.fortitudeLevel < _CONDITION_FORTITUDE_LEVEL && agentModel.prudenceLevel < _CONDITION_PRUDENCE_LEVEL)
			{
				float num = Random.Range(0f, 1f);
				if (num < _PROB_DECREASE_MENTAL)
				{
					agentModel.TakeDamage(actor, new DamageInfo(RwbpType.W, _AMOUNT_DECREASE_MENTAL));
					PrintLog("Decrease mental.");
				}
			}
		}
		// This flag is cleared even when the check fails, so later hits in the same attack never
		// roll.
		_backDmgState = false;
		return true;
	}

	private void PrintLog(string s)
	{
		if (_LOG_STATE)
		{
			Debug.LogError(s);
		}
	}
}
