/*
 * An uncontrollable action that drives a worker caught by SilentOrchestra through the orchestra's
 * movements. Execute keeps the worker invincible during MOVEMENT1 and MOVEMENT2, and outside
 * FINALE first walks it to a random node of the orchestra's current passage. From MOVEMENT3 on it
 * switches to the VIOLENCE state, where it picks a random nearby target and installs an
 * UnconPursueInSilentOrchestra command for it. Every 0.5 to 2 seconds the target timer fires and,
 * with even odds, either walks back toward the passage or retargets. DeadCommand starts a 1 to 5
 * second timer to CastDie, which after 1 more second plays the note effect and kills the worker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Uncontrollable_SilentOrchestra : UncontrollableAction
{
	private delegate void CommandExecution();

	private enum UnitCmd
	{
		START = 0,
		LISTEN = 1,
		MOVING = 2,
		VIOLENCE = 3,
		DEATH = 4
	}

	/// <summary>
	/// Resource path that AfterEffect attaches to both agents and officers.
	/// </summary>
	public const string ExplodeAfterEffect = "Effect/Creature/SilentOrchestra/NoteEffectSilentDead";

	private WorkerModel model;

	private SilentOrchestra orchestra;

	private bool isMovingToPassage;

	private MapNode targetNode;

	private UnitCmd currentCmd;

	private CommandExecution currentExe;

	private UnitModel currentAttackTarget;

	private UnconPursueInSilentOrchestra battleCmd;

	private bool animInit;

	private bool fightInit;

	private bool dieInit;

	/// <summary>
	/// Set once by ViolenceCommand; fightInit likewise makes FightAnimInit run only once.
	/// </summary>
	private bool ReadyForFight;

	/// <summary>
	/// Set by FightingDie when a fellow listener kills this worker, or by DeadCommand; it stops
	/// violence and movement.
	/// </summary>
	private bool dead;

	private float defMaxHp;

	private Timer ChangeTargetTimer = new Timer();

	private AutoTimer DeadCastTimer = new AutoTimer();

	private AutoTimer afterTimer = new AutoTimer();

	private SilentOrchestra.Movement currentMovement => orchestra.CurrentMovement;

	public Uncontrollable_SilentOrchestra(WorkerModel model, SilentOrchestra orchestra)
	{
		this.model = model;
		this.orchestra = orchestra;
		Init();
	}

	public override void Init()
	{
		SetHierarchicalIndex(HierarchicalDataManager.instance.InitialSetting(HierarchicalDataManager.Uncon, GetHierachicalName()));
		model.specialDeadScene = true;
		model.AddUnitBuf(new SilenOrchestraBuf(this));
	}

	public override void Execute()
	{
		Invincivle();
		// Outside FINALE the worker must first reach the orchestra's passage before anything else
		// runs; during FINALE it continues wherever it is.
		if (currentMovement != SilentOrchestra.Movement.FINALE)
		{
			if (!IsInOrchestraPassage())
			{
				if (!isMovingToPassage)
				{
					MoveCommand();
				}
				return;
			}
			if (!animInit)
			{
				AnimInit();
			}
		}
		else if (!animInit)
		{
			AnimInit();
		}
		// The >= test rests on the enum's declared order of the movements.
		if (currentMovement >= SilentOrchestra.Movement.MOVEMENT3 && !ReadyForFight)
		{
			ViolenceCommand();
		}
		if (currentMovement != SilentOrchestra.Movement.MOVEMENT1 && currentMovement != SilentOrchestra.Movement.MOVEMENT2 && ReadyForFight && !fightInit)
		{
			fightInit = true;
			FightAnimInit();
		}
		if (currentCmd == UnitCmd.VIOLENCE)
		{
			if (!dead)
			{
				ViolencExecute();
			}
		}
		else if (currentCmd == UnitCmd.MOVING)
		{
			MoveCommand();
		}
	}

	private void AnimInit()
	{
		animInit = true;
		model.ResetAnimator();
		if (model is OfficerModel)
		{
			OfficerUnit officer = OfficerLayer.currentLayer.GetOfficer(model.instanceId);
			if ((UnityEngine.Object)officer.memoObject != (UnityEngine.Object)null)
			{
				officer.memoObject.gameObject.SetActive(false);
			}
		}
	}

	private void FightAnimInit()
	{
		Debug.Log((object)("Fight True " + model.GetUnitName()));
	}

	private void DeadAnimInit()
	{
		Debug.Log((object)("Dead True " + model.GetUnitName()));
	}

	public void FightingDie()
	{
		dead = true;
	}

	public void CastDie()
	{
		model.MakeCreatureEffectHead(orchestra.model, false);
		afterTimer.Init();
		afterTimer.StartTimer(1f, AfterEffect, AutoTimer.UpdateMode.FIXEDUPDATE);
		// DeadCommand's dead check keeps ExecuteDead from reaching this cleared timer a second
		// time.
		DeadCastTimer = null;
	}

	public void AfterEffect()
	{
		Transform animRoot = model.GetWorkerUnit().animRoot;
		if (model is AgentModel)
		{
			AgentUnit unit = ((AgentModel)model).GetUnit();
			unit.MakeEffectAttach("Effect/Creature/SilentOrchestra/NoteEffectSilentDead", animRoot);
		}
		else if (model is OfficerModel)
		{
			OfficerUnit unit2 = ((OfficerModel)model).GetUnit();
			unit2.MakeEffectAttach("Effect/Creature/SilentOrchestra/NoteEffectSilentDead", animRoot);
		}
		// HP is forced to zero before OnDie so the worker counts as dead.
		model.hp = 0f;
		model.OnDie();
		afterTimer = null;
	}

	private void Invincivle()
	{
		// Invincibility follows the current movement on every tick, switching off as soon as
		// MOVEMENT3 or later begins.
		if (currentMovement == SilentOrchestra.Movement.MOVEMENT1 || currentMovement == SilentOrchestra.Movement.MOVEMENT2)
		{
			if (!model.invincible)
			{
				model.SetInvincible(invincible: true);
			}
		}
		else if (model.invincible)
		{
			model.SetInvincible(invincible: false);
		}
	}

	private void ListenCommand()
	{
	}

	private void StandCommand()
	{
	}

	public void ViolenceCommand()
	{
		// If AnimInit has not run or the worker is still walking to the passage, the call does
		// nothing and Execute retries on the next tick.
		if (!ReadyForFight && animInit && !isMovingToPassage)
		{
			ReadyForFight = true;
			currentCmd = UnitCmd.VIOLENCE;
			StartTargeting();
		}
	}

	private void ViolencExecute()
	{
		if (ChangeTargetTimer.started)
		{
			if (ChangeTargetTimer.RunTimer())
			{
				// A draw from 0 to 10 below 5 gives even odds, e.g. 3.2 walks and 7.1 retargets.
				if (UnityEngine.Random.Range(0f, 10f) < 5f)
				{
					// The pursue command is cleared first. MoveCommand only picks a new node when
					// the worker is outside the orchestra's passage, so inside it this branch
					// mainly restarts the timer.
					model.ClearUnconCommand();
					MoveCommand();
					ChangeTargetTimer.StartTimer(UnityEngine.Random.Range(0.5f, 2f));
				}
				else
				{
					StartTargeting();
				}
			}
		}
		else
		{
			StartTargeting();
		}
	}

	public void StartTargeting()
	{
		List<UnitModel> targets = null;
		if (CheckNearTarget(out targets))
		{
			// With no valid targets no command is installed, but the timer still restarts, so
			// targeting is retried 0.5 to 2 seconds later.
			currentAttackTarget = targets[UnityEngine.Random.Range(0, targets.Count)];
			battleCmd = MakeUnconPursue(currentAttackTarget);
			model.SetCustsomCommand(battleCmd);
		}
		ChangeTargetTimer.StartTimer(UnityEngine.Random.Range(0.5f, 2f));
	}

	private UnconPursueInSilentOrchestra MakeUnconPursue(UnitModel target)
	{
		UnconPursueInSilentOrchestra unconPursueInSilentOrchestra = new UnconPursueInSilentOrchestra(target, orchestra);
		return unconPursueInSilentOrchestra;
	}

	private bool CheckNearTarget(out List<UnitModel> targets)
	{
		List<UnitModel> list = new List<UnitModel>();
		PassageObjectModel passage = model.GetMovableNode().GetPassage();
		// A worker outside any passage finds no targets.
		if (passage == null)
		{
			targets = list;
			return false;
		}
		foreach (MovableObjectNode enteredTarget in passage.GetEnteredTargets(model.GetMovableNode()))
		{
			UnitModel unit = enteredTarget.GetUnit();
			if (unit is WorkerModel)
			{
				WorkerModel workerModel = unit as WorkerModel;
				if (workerModel.IsDead())
				{
					continue;
				}
				// Dead workers and inactive agents are skipped; creatures count only while
				// escaping and when the faction check returns 0.
				if (workerModel is AgentModel && !(workerModel as AgentModel).activated)
				{
					continue;
				}
				list.Add(unit);
			}
			else if (unit is CreatureModel)
			{
				CreatureState state = (unit as CreatureModel).state;
				if (state == CreatureState.ESCAPE && model.GetFaction().Check(unit) == 0)
				{
					list.Add(unit);
				}
			}
		}
		targets = list;
		return list.Count > 0;
	}

	private void MoveCommand()
	{
		if (dead)
		{
			return;
		}
		if (isMovingToPassage)
		{
			// Arrival means standing on the chosen node and no longer moving; only then can a new
			// walk be ordered.
			if (model.GetMovableNode().GetCurrentNode() == targetNode && !model.GetMovableNode().IsMoving())
			{
				targetNode = null;
				isMovingToPassage = false;
			}
			return;
		}
		PassageObjectModel passageObjectModel = model.GetMovableNode().GetPassage();
		// Only outside the current passage is a new destination chosen, so inside it currentCmd is
		// left unchanged.
		if (passageObjectModel != orchestra.currentPassage)
		{
			MapNode[] nodeList = orchestra.currentPassage.GetNodeList();
			targetNode = nodeList[UnityEngine.Random.Range(0, nodeList.Length)];
			model.MoveToNode(targetNode);
			isMovingToPassage = true;
			currentCmd = UnitCmd.MOVING;
		}
	}

	public void DeadCommand()
	{
		if (!dead)
		{
			if (!animInit)
			{
				animInit = true;
				AnimInit();
			}
			// MoveCommand runs before dead is set, because it returns at once for a dead worker.
			MoveCommand();
			dead = true;
			ExecuteDead();
		}
	}

	private void ExecuteDead()
	{
		DeadAnimInit();
		DeadCastTimer.Init();
		DeadCastTimer.StartTimer(UnityEngine.Random.Range(1f, 5f), CastDie, AutoTimer.UpdateMode.FIXEDUPDATE);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (model.invincible)
		{
			model.SetInvincible(invincible: false);
		}
	}

	private bool IsInOrchestraPassage()
	{
		return model.GetMovableNode().GetPassage() == orchestra.currentPassage;
	}

	public WorkerModel GetWorker()
	{
		return model;
	}

	public override void OnDie()
	{
		model.specialDeadScene = true;
	}

	public override void OnKillTarget()
	{
		// When the killed target is itself under this orchestra action, it is marked dead via
		// FightingDie so its own violence and movement stop.
		if (currentAttackTarget is WorkerModel && (((WorkerModel)currentAttackTarget).unconAction is Uncontrollable_SilentOrchestra uncontrollable_SilentOrchestra))
		{
			uncontrollable_SilentOrchestra.FightingDie();
		}
	}

	public void OnOrchestraSuppressed()
	{
		model.SetInvincible(invincible: false);
		// Invincibility is lifted for every worker, but the animator reset and ORCHESTRA_BUF
		// removal happen only for living ones.
		if (!model.IsDead())
		{
			model.ResetAnimator();
			model.RemoveUnitBuf(model.GetUnitBufByType(UnitBufType.ORCHESTRA_BUF));
		}
	}

	public override void OnStageEnd()
	{
		if (!model.IsDead())
		{
			model.SetInvincible(invincible: false);
			model.ResetAnimator();
			model.RemoveUnitBuf(model.GetUnitBufByType(UnitBufType.ORCHESTRA_BUF));
		}
	}
}
