/*
 * Base for worker panic behaviours: every hook is a no-op and each multiplier returns 1, so
 * subclasses override only what they change.
 */
using UnityEngine;

public class PanicAction
{
	public PanicAction()
	{
	}

	public virtual void Init()
	{
	}

	public virtual void OnDie()
	{
	}

	public virtual void PanicEnd()
	{
	}

	public virtual void Execute()
	{
	}

	public virtual float GetAttackSpeedMultiplier()
	{
		return 1f;
	}

	public virtual float GetMovementMultiplier()
	{
		return 1f;
	}

	public virtual float GetDefenseMultiplier()
	{
		return 1f;
	}
}
