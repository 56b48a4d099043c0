/*
 * Links an ordeal creature to its ScavengerOrdeal and level, and reports its death to that ordeal
 * through OnDie.
 */
using UnityEngine;

public class ScavengerOrdealCreature : CreatureBase
{
	protected ScavengerOrdeal _ordealScript;
	protected OrdealLevel _level;
	
	public virtual void SetOrdeal(ScavengerOrdeal ordealScript, OrdealLevel level)
	{
		_ordealScript = ordealScript;
		_level = level;
	}
	
	public virtual void OnDie()
	{
		_ordealScript.OnDie(model as OrdealCreatureModel);
	}
}
