/*
 * Panic behaviour for agents who walk to a contained creature's entry node and, every 5 seconds,
 * try to lower its qliphoth counter with a chance that scales with level. A target is dropped for
 * a new one once it has escaped, its counter is 0, or 5 tries were made. Init swaps in the panic
 * animator and hooks the animation event that plays the opening sound; OnDie and PanicEnd restore
 * the default animator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanicOpenIsolate : PanicAction
{
	public PanicOpenIsolate(AgentModel actor)
	{
		this.actor = actor;
	}

	public override void Init()
	{
		this.actor.GetWorkerUnit().animChanger.ChangeAnimator(WorkerSpine.AnimatorName.AgentPanic, true);
		this.actor.workerAnimator.SetInteger("PanicType", 3);
		this.actor.GetWorkerUnit().animEventHandler.SetAnimEvent(new AnimatorEventHandler.AnimEventDelegate(this.OnAgentAnimEvent));
		this.UpdateNextTarget();
		this.actor.GetUnit().spriteSetter.SetPanicShadow(true, RwbpType.P);
	}

	public override void OnDie()
	{
		this.actor.GetWorkerUnit().animChanger.ChangeAnimator();
	}

	public override void PanicEnd()
	{
		this.actor.GetWorkerUnit().animChanger.ChangeAnimator();
	}

	public void OnAgentAnimEvent(int i)
	{
		if (i == 100)
		{
			SoundEffectPlayer.PlayOnce("Agent/Panic/Panic_Open", this.actor.GetCurrentViewPosition());
		}
	}

	private void UpdateNextTarget()
	{
		CreatureModel target = this.GetTarget();
		if (target == null)
		{
			// With no candidate, the previous target and its try count are kept.
			return;
		}
		this._openTryCount = 0;
		this._openActionTimer.StartTimer(5f);
		this.actor.MoveToNode(target.GetEntryNode());
		this._currentOpenTargetCreature = target;
	}

	public CreatureModel GetTarget()
	{
		List<CreatureModel> list = new List<CreatureModel>(CreatureManager.instance.GetCreatureList());
		List<CreatureModel> list2 = new List<CreatureModel>();
		foreach (CreatureModel creatureModel in list)
		{
			// Creatures with a room counter still above 0 are preferred; only when none exist does
			// any non-escaped creature qualify.
			if (!creatureModel.IsEscaped() && creatureModel.script.HasRoomCounter())
			{
				if (creatureModel.qliphothCounter > 0)
				{
					list2.Add(creatureModel);
				}
			}
		}
		if (list2.Count == 0)
		{
			foreach (CreatureModel creatureModel2 in list)
			{
				if (!creatureModel2.IsEscaped())
				{
					list2.Add(creatureModel2);
				}
			}
		}
		if (list2.Count > 0)
		{
			return list2[UnityEngine.Random.Range(0, list2.Count)];
		}
		return null;
	}

	private void TryOpen()
	{
		if (this._currentOpenTargetCreature == null)
		{
			return;
		}
		this._openTryCount++;
		this.actor.workerAnimator.SetTrigger("Open");
		// The chance is 0.15 per level: level 3 succeeds 45% of the time, and level 7 or more
		// always succeeds.
		float num = 0.15f * (float)this.actor.level;
		if (UnityEngine.Random.value < num)
		{
			this._currentOpenTargetCreature.SubQliphothCounter();
		}
	}

	public override void Execute()
	{
		if (this._currentOpenTargetCreature != null)
		{
			if (this._currentOpenTargetCreature.GetEntryNode() == this.actor.GetMovableNode().GetCurrentNode())
			{
				if (this._openActionTimer.RunTimer())
				{
					if (this._currentOpenTargetCreature.IsEscaped() || this._currentOpenTargetCreature.qliphothCounter == 0 || this._openTryCount >= 5)
					{
						this.UpdateNextTarget();
					}
					else
					{
						this.TryOpen();
					}
				}
				// Keeps the 5-second cycle running whenever the timer is not active.
				if (!this._openActionTimer.started)
				{
					this._openActionTimer.StartTimer(5f);
				}
			}
		}
	}

	public override float GetMovementMultiplier()
	{
		// Level 3 moves 1.3 times as fast.
		return 1f + (float)this.actor.level * 0.1f;
	}

	public override float GetDefenseMultiplier()
	{
		// Level 3 gives 0.7 and level 10 gives 0.
		return 1f - (float)this.actor.level * 0.1f;
	}

	private AgentModel actor;

	private PassageObjectModel _currentTargetPassage;

	private CreatureModel _currentOpenTargetCreature;

	private Timer _openActionTimer = new Timer();

	private const float _openActionCooltime = 5f;

	private int _openTryCount;

	private const int _openTryMax = 5;
}
