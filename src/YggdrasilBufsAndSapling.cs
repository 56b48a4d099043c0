/*
 * Two staff buffs and a sapling creature that link staff to a shared Yggdrasil script. The bless
 * buff lasts until its worker dies or gains the betrayer buff, and then unregisters itself from
 * that script. The suicide buff kills its worker when it is built and waits for animation events
 * to spawn the child creature. The sapling finds the same parent script through its child model so
 * it can report its own suppression.
 */
using UnityEngine;

public class YggdrasilBlessBuf : UnitBuf
{
	private WorkerModel worker;
	private Yggdrasil script;

	public YggdrasilBlessBuf(WorkerModel worker, Yggdrasil script)
	{
		this.worker = worker;
		this.script = script;
		type = UnitBufType.YGGDRASIL_BLESS;
		duplicateType = BufDuplicateType.ONLY_ONE;
		// Infinite time means this buff ends only through Destroy, from FixedUpdate or OnUnitDie.
		remainTime = float.PositiveInfinity;
	}

	public override void FixedUpdate()
	{
		base.FixedUpdate();
		// Checked every fixed step, so the blessing ends on the first tick after the betrayer buff
		// appears.
		if (worker != null && worker.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
		{
			Destroy();
		}
	}

	public override void OnUnitDie()
	{
		base.OnUnitDie();
		Destroy();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (worker != null)
		{
			// Removes the buff from the unit and from the script's blessed list, keeping both in
			// step.
			worker.GetWorkerUnit().RemoveUnitBuf(this);
			script.RemoveBlessedWorker(worker);
		}
	}
}


public class YggdrasilSuicideBuf : UnitBuf
{
	private Yggdrasil script;
	private WorkerModel worker;

	public YggdrasilSuicideBuf(WorkerModel worker, Yggdrasil script)
	{
		this.worker = worker;
		this.script = script;
		duplicateType = BufDuplicateType.ONLY_ONE;
		type = UnitBufType.YGGDRASIL_SUICIDE;
		script.MakeSound(Yggdrasil.SoundKey.CHANGE, worker.GetWorkerUnit().gameObject.transform.position, 1f);
		// The worker dies inside the constructor, so creating this buff is itself the kill.
		worker.Die();
		worker.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.YggdrasilAgentDead, false);
		worker.GetWorkerUnit().animEventHandler.SetAnimEvent((AnimatorEventHandler.AnimEventDelegate)OnWorkerAnimCalled);
	}

	public void OnWorkerAnimCalled(int i)
	{
		// Event ids come from the death animation: the first spawns the child, the second plays
		// the closing sound and removes this buff.
		if (i == 1000621)
		{
			script.MakeChildCreature(worker);
		}
		else if (i == 1000622)
		{
			script.MakeSound(Yggdrasil.SoundKey.CHANGE_FIN, worker.GetWorkerUnit().gameObject.transform.position, 1f);
			Destroy();
		}
	}
}
public class Yggdrasil_Sapling : CreatureBase
{
	private Yggdrasil script;

	private Yggdrasil_SaplingAnim _animScript;

	public Yggdrasil_SaplingAnim animScript
	{
		get
		{
			if (_animScript == null)
			{
				_animScript = base.Unit.animTarget as Yggdrasil_SaplingAnim;
			}
			return _animScript;
		}
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		animScript.SetScript(this);
		// The parent script is set only once the view exists, so it stays null until then.
		script = (model as ChildCreatureModel).parent.script as Yggdrasil;
	}

	public override void SetModel(CreatureModel model)
	{
		this.model = model;
	}

	public override void UniqueEscape()
	{
		base.UniqueEscape();
	}

	public override bool OnAfterSuppressed()
	{
		// Guarded because suppression may come before OnViewInit has set the script.
		if (script != null)
		{
			script.OnChildSuppressed(model as ChildCreatureModel);
		}
		animScript.SetEffect();
		return base.OnAfterSuppressed();
	}

	private bool IsHostile(UnitModel target)
	{
		CreatureModel creatureModel = target as CreatureModel;
		// Dead or untargetable units, and other saplings, are never hostile; anything else is.
		if (target.hp <= 0f)
		{
			return false;
		}
		if (!target.IsAttackTargetable())
		{
			return false;
		}
		if (creatureModel != null && creatureModel.script is Yggdrasil_Sapling)
		{
			return false;
		}
		return true;
	}
}
