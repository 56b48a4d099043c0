/*
 * Controls a child creature that QueenBee spawns from a worker: SetModel finds the parent queen
 * through the child model, and OnViewInit binds the animation script and the child unit. While
 * escaping, it does nothing until OnAnimInit sets init, suppresses itself after 20 seconds in a
 * vertical passage, and otherwise chases a worker within distance 5 in its passage or roams when
 * it has no command. It attacks within distance 2 once its attack delay is spent. A killed worker
 * gets a spawn effect, and one second later MakeChild asks the queen to turn that worker into a
 * new child.
 */
using UnityEngine;

public class QueenBeeWorker : CreatureBase
{

	public const string sound_birth0 = "birth0";
	public const string sound_birth1 = "birth1";
	public const string sound_attack0 = "attack0";
	public const string sound_attack1 = "attack1";
	public const string sound_kill = "kill";
	public const string sound_death0 = "death0";
	public const string sound_death1 = "death1";

	const int dmgMin = 6;
	const int dmgMax = 10;
	RwbpType dmgType = RwbpType.R;

	QueenBee queen;
	WorkerModel currentTarget;
	WorkerModel oldTarget;
	bool isKilling = false;
	bool init = false;
	AutoTimer effectTimer;

	Timer elevatorEscapeTimer = new Timer();
	const float elevatorEscapeTime = 20f;
	private ChildCreatureUnit _unit;
	private QueenBeeWorkerAnim _animScript;

	/// <summary>
	/// Null when the model is not a ChildCreatureModel.
	/// </summary>
	private ChildCreatureModel Model
	{
		get { return model as ChildCreatureModel; }
	}


	public QueenBeeWorkerAnim animScript
	{
		get
		{
			return _animScript;
		}
	}


	public override void OnInit()
	{
		base.OnInit();
	}

	public override void SetModel(CreatureModel model)
	{
		this.model = model;
		// The direct cast throws if the model is not a ChildCreatureModel, and base.SetModel is
		// not called.
		SetQueen(((ChildCreatureModel)model).parent.script as QueenBee);
	}

	public void SetQueen(QueenBee queen)
	{
		this.queen = queen;
	}

    public override void OnViewInit(CreatureUnit unit)
    {
        _animScript = unit.animTarget as QueenBeeWorkerAnim;
        animScript.SetScript(this);
        _unit = unit as ChildCreatureUnit;
    }

    /// <summary>
    /// Returns true whenever the target is within 2, whether or not an attack was sent on this
    /// call; before attacking, it turns to face the target by comparing view x positions.
    /// </summary>
    public override bool AttackProcess(UnitModel target)
	{
		//to attack
		float dist = MovableObjectNode.GetDistance(model.GetMovableNode(), target.GetMovableNode());
		if (dist <= 2f)
		{
			model.GetMovableNode().StopMoving();
			if (model.remainAttackDelay <= 0.0f)
			{
				float tx;
				Vector3 targetPos = target.GetMovableNode().GetCurrentViewPosition();
				tx = targetPos.x;
				float sx = model.GetMovableNode().GetCurrentViewPosition().x;

				if (sx < tx)
				{
					model.GetMovableNode().SetDirection(UnitDirection.RIGHT);
				}
				else
				{
					model.GetMovableNode().SetDirection(UnitDirection.LEFT);
				}

				// Attack
				model.SendAnimMessage("Attack");
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// A second kill before the timer fires overwrites currentTarget and effectTimer, so only the
	/// latest worker becomes a child.
	/// </summary>
	public override bool OnKillWorker(WorkerModel target)
	{
		this.currentTarget = target;

		AutoTimer timer = new AutoTimer();
		GameObject emitEffect = Prefab.LoadPrefab("Effect/Creature/QueenBee/QueenBeeGenEffect");
		Vector3 viewPos = currentTarget.GetMovableNode().GetCurrentViewPosition();
		var pos = viewPos;
		emitEffect.transform.position = pos;
		emitEffect.transform.localRotation = Quaternion.identity;
		emitEffect.transform.localScale = Vector3.one;
		timer.Init();
		// MakeChild runs after 1 s of fixed updates, then destroys this timer and clears the
		// target.
		timer.StartTimer(1f, MakeChild, AutoTimer.UpdateMode.FIXEDUPDATE);
		effectTimer = timer;
		return false;
	}

	public void MakeChild()
	{
		queen.MakeChildCreature(this.currentTarget);
		this.currentTarget = null;
		if(effectTimer != null)
			AutoTimer.Destroy(effectTimer);
	}

	public override bool GenPursueCommandAlter(WorkerModel target)
	{
		Debug.Log("QueenBeeWorker pursueStart");
		// The pursuit uses R damage of 6 to 10.
		model.PursueWorkerAlter(target, dmgType, dmgMin, dmgMax);
		return true;
	}

	public override void UniqueEscape()
	{
		// do not escape while init
		if (!init)
		{
			return;
		}
		// die already
		if (model.hp <= 0)
		{
			return;
		}
		WorkerModel target = null;
		// minDist is never lowered, so the target is the last eligible worker within 5 in
		// enumeration order, not the nearest one.
		float minDist = 5f;
		if (currentPassage != null)
		{
			if (currentPassage.type == PassageType.VERTICAL)
			{
				// The first frame in a vertical passage starts the 20 s count; leaving the passage
				// stops the timer, so the count starts over on the next entry.
				if (!elevatorEscapeTimer.started)
				{
					elevatorEscapeTimer.StartTimer(elevatorEscapeTime);
				}
				else if (elevatorEscapeTimer.RunTimer())
				{
					model.Suppressed();
				}
			}
			else
			{
				elevatorEscapeTimer.StopTimer();
				foreach (MovableObjectNode anotherNode in currentPassage.GetEnteredTargets(movable))
				{
					UnitModel anotherUnit = anotherNode.GetUnit();
					if (anotherUnit == model) continue;
					if (anotherUnit is WorkerModel)
					{
						WorkerModel worker = anotherUnit as WorkerModel;
						if (worker.IsDead()) continue;
						if (worker is AgentModel && !(worker as AgentModel).activated) continue;
						float dist = MovableObjectNode.GetDistance(movable, anotherNode);
						if (minDist >= dist)
						{
							target = worker;
						}
					}
				}
			}
		}
		if (!isKilling)
		{
			// ignore worker and move to roaming point
			if (model.GetCurrentCommand() == null)
			{
				model.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());
			}
			else if (target != null && !animScript.isAttacking && !(model.GetCurrentCommand() is PursueCreatureCommandAlter))
			{
				model.GetMovableNode().StopMoving();
				this.GenPursueCommandAlter(target);
			}
		}
	}



	public override bool OnAfterSuppressed()
	{
		animScript.OnSuppressed();
		return true;
	}

	public void OnAnimInit()
    {
		init = true;
		Debug.Log("QueenbeeWorker animInit");
	}

	public override bool hasUniqueDeadScene()
	{
		return false;
	}

	public override bool HasUniqueAttackDealy()
	{
		return true;
	}

	public override SoundEffectPlayer MakeSound(string src)
	{
		string clipName;
		SoundEffectPlayer player = null;
		// Looks up the clip in the child's sound table and plays it at the unit's position,
		// attached to the camera; an unknown key or a failed play is logged and returns null.
		if (Model.childMetaInfo.soundTable.TryGetValue(src, out clipName))
		{
			player = SoundEffectPlayer.PlayOnce(clipName, _unit.transform.position);
			if (player != null)
				player.AttachToCamera();
		}
		if(player == null)
        {
			Debug.Log("Error in finidng sound " + src);
        }
		return player;
	}

    public override void OnStageRelease()
    {
        base.OnStageRelease();
		// The child is suppressed whenever the stage is released.
		model.Suppressed();
    }
}
