/*
 * An uncontrollable action that turns a worker into a SingingMachine attacker that roams and
 * attacks workers it meets. Init swaps the animator and builds two hidden sprite renderers that
 * follow the dead-hair bones of the Spine skeleton, then adds a lasting stat buff and heals the
 * worker. These renderers are handed to each SingingMachineAttackCommand. After a 1 second wait,
 * Execute sends the worker to a roaming point whenever it has no command. When its command is
 * anything but an attack, it stops and attacks the first living, active worker in its passage.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class Uncontrollable_SingingMachine_attacker : UncontrollableAction
{
	public const string deadFronthairBoneName = "bone4bone_FRONTHAIR_dead_Agent";

	public const string deadBackhairBoneName = "bone_BACKHAIR_dead_Agent";

	private const float maxHpRatio = 1f;

	private SingingMachine _singingMachine;

	private WorkerModel _model;

	private WorkerModel _killTarget;

	private SpriteRenderer _deadFrontHairReRenderer;

	private SpriteRenderer _deadBackHairReRenderer;

	private Timer _waitingTimer = new Timer();

	public Uncontrollable_SingingMachine_attacker(WorkerModel model, SingingMachine singingMachine)
	{
		_model = model;
		_singingMachine = singingMachine;
	}

	public override void Init()
	{
		base.Init();
		_waitingTimer.StartTimer(1f);
		_model.SetDeadType(DeadType.SPECIAL);
		_model.GetWorkerUnit().animChanger.ChangeAnimator(WorkerSpine.AnimatorName.SingingMachineAttackerAgentCTRL, false);
		GameObject gameObject = new GameObject("BackHairPosition");
		gameObject.transform.SetParent(_model.workerAnimator.transform);
		BoneFollower boneFollower = gameObject.AddComponent<BoneFollower>();
		boneFollower.skeletonRenderer = _model.workerAnimator.GetComponent<SkeletonRenderer>();
		// BoneFollower moves its GameObject with the named skeleton bone; the renderer child is
		// then offset locally from it.
		boneFollower.SetBone("bone_BACKHAIR_dead_Agent");
		GameObject gameObject2 = new GameObject("BackHairRenderer");
		gameObject2.transform.SetParent(gameObject.transform, worldPositionStays: false);
		_deadBackHairReRenderer = gameObject2.AddComponent<SpriteRenderer>();
		gameObject2.transform.localPosition = new Vector3(0f, -0.86f, 0.1f);
		// Both hair renderers start inactive, and Init never turns them on.
		gameObject2.SetActive(value: false);
		GameObject gameObject3 = new GameObject("FrontHairPosition");
		gameObject3.transform.SetParent(_model.workerAnimator.transform);
		BoneFollower boneFollower2 = gameObject3.AddComponent<BoneFollower>();
		boneFollower2.skeletonRenderer = _model.workerAnimator.GetComponent<SkeletonRenderer>();
		boneFollower2.SetBone("bone4bone_FRONTHAIR_dead_Agent");
		GameObject gameObject4 = new GameObject("FrontHairRenderer");
		gameObject4.transform.SetParent(gameObject3.transform, worldPositionStays: false);
		_deadFrontHairReRenderer = gameObject4.AddComponent<SpriteRenderer>();
		gameObject4.transform.localPosition = new Vector3(0.04f, 0.34f, -0.1f);
		gameObject4.SetActive(value: false);
		// The buff lasts float.MaxValue seconds, allows only one copy, and carries maxHp truncated
		// to an int, e.g. 87.5 gives 87.
		UnitStatBuf unitStatBuf = new UnitStatBuf(float.MaxValue);
		unitStatBuf.duplicateType = BufDuplicateType.ONLY_ONE;
		unitStatBuf.maxHp = (int)(_model.maxHp * 1f);
		_model.AddUnitBuf(unitStatBuf);
		_model.RecoverHP(_model.maxHp);
	}

	public override void OnStageEnd()
	{
		_model.SetInvincible(invincible: false);
		_model.Die();
	}

	public override void OnDie()
	{
		base.OnDie();
		_model.workerAnimator.SetBool("isDead", value: true);
	}

	public override void Execute()
	{
		base.Execute();
		// RunTimer runs before the started check; while the 1 second wait runs, Execute returns
		// early.
		_waitingTimer.RunTimer();
		if (_waitingTimer.started)
		{
			return;
		}
		if (_model.GetCurrentCommand() == null)
		{
			MakeMovement();
		}
		else if (!(_model.GetCurrentCommand() is SingingMachineAttackCommand))
		{
			List<WorkerModel> nearWorkerEncounted = GetNearWorkerEncounted();
			if (nearWorkerEncounted.Count > 0)
			{
				StopMovement();
				_model.SetAgentCommand(new SingingMachineAttackCommand(nearWorkerEncounted[0], _singingMachine, _deadBackHairReRenderer, _deadFrontHairReRenderer));
			}
		}
	}

	private void MakeMovement()
	{
		_model.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());
	}

	private void StopMovement()
	{
		_model.GetMovableNode().StopMoving();
	}

	public List<WorkerModel> GetNearWorkerEncounted()
	{
		List<WorkerModel> list = new List<WorkerModel>();
		PassageObjectModel passage = _model.GetMovableNode().GetPassage();
		if (passage != null)
		{
			// Unlike the orchestra's search, this call passes no node, and the filter below
			// excludes the worker itself by comparison.
			foreach (MovableObjectNode enteredTarget in passage.GetEnteredTargets())
			{
				UnitModel unit = enteredTarget.GetUnit();
				if (unit != _model && unit is WorkerModel)
				{
					WorkerModel workerModel = (WorkerModel)unit;
					if (workerModel is AgentModel && !(workerModel as AgentModel).activated)
					{
						continue;
					}
					// Dead workers and duplicates are skipped, so each worker appears once in
					// passage order.
					if (!workerModel.IsDead() && !list.Contains(workerModel))
					{
						list.Add(workerModel);
					}
				}
			}
		}
		return list;
	}

	public override void OnClick()
	{
		// Clicking this worker opens a suppress command window instead of any other interaction.
		CommandWindow.CommandWindow.CreateWindow(CommandType.Suppress, _model);
	}
}
