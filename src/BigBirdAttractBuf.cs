/*
 * Runs a BigBird attraction buf on one worker that escalates through three phases by total time
 * since Init. Each phase attaches a Small, Middle or Big effect prefab and sets the value returned
 * from OnTakeDamage. Each FixedUpdate adds the frame time, then runs CheckAvailable. If the check
 * fails, it asks the BigBird script to cancel the attraction for this worker and stops. Otherwise
 * it runs the handler for the current phase. The third phase installs an Uncontrollable_BigBird
 * action on the worker. Destroying the buf by any path cancels the attraction and removes the
 * attached effect.
 */
using System;
using UnityEngine;

public class BigBirdAttractBuf : UnitBuf
{
	private const float _remainTime = float.PositiveInfinity;

	private const float _elapsedCondition2nd = 15f;

	private const float _elapsedCondition3rd = 40f;

	private const float _dmgRatio_First = 0.5f;

	private const float _dmgRatio_Second = 0f;

	private const float _dmgRatio_Third = 0f;

	private const string src = "Effect/Creature/BigBird/BigBirdAttractEffect_";

	/// <summary>
	/// Seconds since Init, summed from Time.deltaTime each FixedUpdate and never reset. The
	/// thresholds therefore count from the start of the buf: SECOND ends at 40 s total, 25 s after
	/// it began at 15 s.
	/// </summary>
	private float elapsedTime;

	private BigBirdAttractBuf.Phase _phase;

	/// <summary>
	/// Null when the buf sits on a unit that is not a WorkerModel. CheckAvailable and
	/// FixedUpdate_Third test for that case.
	/// </summary>
	private WorkerModel worker;

	private BigBird script;

	private GameObject effect;

	public BigBirdAttractBuf.Phase phase
	{
		get
		{
			return this._phase;
		}
	}

	public BigBirdAttractBuf(BigBird script)
	{
		this.type = UnitBufType.BIGBIRD_ATTRACT;
		this.duplicateType = BufDuplicateType.ONLY_ONE;
		this.script = script;
	}

	public override void Init(UnitModel model)
	{
		base.Init(model);
		base.remainTime = float.PositiveInfinity;
		this.worker = (model as WorkerModel);
		this.elapsedTime = 0f;
		this._phase = BigBirdAttractBuf.Phase.FIRST;
		// Init always starts in FIRST, so the first effect attached is the Small one.
		this.effect = this.AttachEffect(this._phase);
	}

	public override void FixedUpdate()
	{
		base.FixedUpdate();
		this.elapsedTime += Time.deltaTime;
		// Availability is checked before the phase handlers, so on a failing tick nothing
		// advances. The early return skips the phase switch entirely.
		if (!this.CheckAvailable())
		{
			this.script.CancelAttract(this.worker);
			return;
		}
		switch (this._phase)
		{
		case BigBirdAttractBuf.Phase.FIRST:
			this.FixedUpdate_First();
			break;
		case BigBirdAttractBuf.Phase.SECOND:
			this.FixedUpdate_Second();
			break;
		case BigBirdAttractBuf.Phase.THIRD:
			this.FixedUpdate_Third();
			break;
		}
	}

	/// <summary>
	/// Gives false, ending the attraction, in these cases: an agent working on Shelter or
	/// IronMaiden, an agent that cannot be attack-targeted, an invincible worker, a worker with the
	/// DEATH_ANGEL_BETRAYER buf, or BigBird and the worker standing in passages of different
	/// sefira. A null worker gives true.
	/// </summary>
	private bool CheckAvailable()
	{
		if (this.worker == null)
		{
			return true;
		}
		AgentModel agentModel = this.worker as AgentModel;
		if (agentModel != null)
		{
			if (agentModel.currentSkill != null)
			{
				if (agentModel.currentSkill.targetCreature.script is Shelter)
				{
					return false;
				}
				if (agentModel.currentSkill.targetCreature.script is IronMaiden)
				{
					return false;
				}
			}
			if (agentModel.cannotBeAttackTargetable)
			{
				return false;
			}
		}
		if (this.worker.invincible)
		{
			return false;
		}
		if (this.worker.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
		{
			return false;
		}
		PassageObjectModel currentPassage = this.script.model.GetMovableNode().currentPassage;
		PassageObjectModel currentPassage2 = this.worker.GetMovableNode().currentPassage;
		// If either BigBird or the worker is not in a passage, for example while between nodes,
		// the attraction continues rather than being cancelled.
		if (currentPassage == null)
		{
			return true;
		}
		if (currentPassage2 == null)
		{
			return true;
		}
		Sefira sefira = SefiraManager.instance.GetSefira(currentPassage.GetSefiraName());
		Sefira sefira2 = SefiraManager.instance.GetSefira(currentPassage2.GetSefiraName());
		// Both names are resolved through SefiraManager, so the test is whether the two passages
		// belong to the same Sefira.
		return sefira == sefira2;
	}

	private void FixedUpdate_First()
	{
		// For example, when elapsedTime first reaches 15.02, the phase becomes SECOND. The Small
		// effect is destroyed before the Middle one is attached, so only one effect is alive at a
		// time.
		if (this.elapsedTime >= 15f)
		{
			this._phase = BigBirdAttractBuf.Phase.SECOND;
			this.RemoveEffect();
			this.effect = this.AttachEffect(this._phase);
		}
	}

	private void FixedUpdate_Second()
	{
		if (this.elapsedTime >= 40f)
		{
			this._phase = BigBirdAttractBuf.Phase.THIRD;
			this.RemoveEffect();
			this.effect = this.AttachEffect(this._phase);
		}
	}

	private void FixedUpdate_Third()
	{
		if (this.worker == null)
		{
			return;
		}
		// Another kind of uncontrollable action on the worker wins: this buf destroys itself, and
		// OnDestroy cancels the attraction. If no action is set, one is installed; if an
		// Uncontrollable_BigBird is already running, nothing happens.
		if (this.worker.unconAction != null)
		{
			if (!(this.worker.unconAction is Uncontrollable_BigBird))
			{
				this.Destroy();
			}
		}
		else
		{
			this.worker.SetUncontrollableAction(new Uncontrollable_BigBird(this.worker, this.script));
		}
	}

	/// <summary>
	/// Returns 0.5 in FIRST and 0 in SECOND and THIRD. The base result is reached only for a Phase
	/// value outside the three named ones.
	/// </summary>
	public override float OnTakeDamage(UnitModel attacker, DamageInfo damageInfo)
	{
		switch (this._phase)
		{
		case BigBirdAttractBuf.Phase.FIRST:
			return 0.5f;
		case BigBirdAttractBuf.Phase.SECOND:
			return 0f;
		case BigBirdAttractBuf.Phase.THIRD:
			return 0f;
		default:
			return base.OnTakeDamage(attacker, damageInfo);
		}
	}

	/// <summary>
	/// Builds the prefab path from src plus the phase suffix, falling back to Small. The prefab is
	/// parented under the worker's unit with an identity local transform, so it follows the worker.
	/// </summary>
	private GameObject AttachEffect(BigBirdAttractBuf.Phase p)
	{
		string suffix = string.Empty;
		switch (p)
		{
		case BigBirdAttractBuf.Phase.FIRST:
			suffix = "Small";
			break;
		case BigBirdAttractBuf.Phase.SECOND:
			suffix = "Middle";
			break;
		case BigBirdAttractBuf.Phase.THIRD:
			suffix = "Big";
			break;
		default:
			suffix = "Small";
			break;
		}
		GameObject gameObject = Prefab.LoadPrefab(BigBirdAttractBuf.src + suffix);
		gameObject.transform.SetParent(this.worker.GetWorkerUnit().transform);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localRotation = Quaternion.identity;
		return gameObject;
	}

	private void RemoveEffect()
	{
		// Nulling the field lets OnUnitDie and OnDestroy both call this without destroying the
		// same object twice.
		if (this.effect != null)
		{
			UnityEngine.Object.Destroy(this.effect);
			this.effect = null;
		}
	}

	public override void OnUnitDie()
	{
		base.OnUnitDie();
		this.Destroy();
		this.RemoveEffect();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Every removal path reaches this call, so the BigBird script always hears that this
		// worker's attraction ended.
		this.script.CancelAttract(this.worker);
		this.RemoveEffect();
	}

	public enum Phase
	{
		FIRST,
		SECOND,
		THIRD
	}
}
