/*
 * Controls the child creature that a marked agent becomes. SetModel links it to the parent witch,
 * sets risk HE and arms it from the parent's special damage table. OnViewInit plays the birth
 * sounds and starts the ambient sound timer. OnReadyToMove escapes the model and sets _init, which
 * UniqueEscape needs before it runs its target scan, attacks and movement. Attack sets
 * _isAttacking until AttackEnd clears it, and stage release suppresses the creature.
 */
using System;
using UnityEngine;

public class LittleWitchMonster : CreatureBase
{
	public ChildCreatureModel ModelCasted
	{
		get
		{
			return base.model as ChildCreatureModel;
		}
	}

	private ChildCreatureUnit UnitCasted
	{
		get
		{
			return base.model.Unit as ChildCreatureUnit;
		}
	}

	public LittleWitchMonsterAnim AnimScript
	{
		get
		{
			return this._animScript;
		}
	}

	private float DefaultSoundFreq
	{
		get
		{
			// Each read draws a new value, so every ambient sound waits a fresh 5 to 10 seconds.
			return UnityEngine.Random.Range(5f, 10f);
		}
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		this._animScript = (unit.animTarget as LittleWitchMonsterAnim);
		this.AnimScript.SetScript(this);
		this.MakeSound(LittleWitchMonster.BornSound);
		this.MakeSound(LittleWitchMonster.BornSound2);
		this.DefaultSoundTimer.StartTimer(this.DefaultSoundFreq);
	}

	public override void SetModel(CreatureModel model)
	{
		this.model = model;
		// The model must be a ChildCreatureModel with a parent whose script is a LittleWitch, or
		// these lines fail.
		this._witch = (this.ModelCasted.parent.script as LittleWitch);
		this.ModelCasted.RiskLevel = RiskLevel.HE;
		this.ModelCasted.SetWeapon(WeaponModel.MakeWeapon(this.ModelCasted.parent.metaInfo.creatureSpecialDamageTable.GetSpecialWeapon("1")));
	}

	public void SetOrigin(AgentModel agent)
	{
		this._origin = agent;
	}

	public void OnReadyToMove()
	{
		this.ModelCasted.Escape();
		this._init = true;
	}

	public override void OnFixedUpdate(CreatureModel creature)
	{
		if (this.DefaultSoundTimer.RunTimer())
		{
			this.DefaultSoundTimer.StartTimer(this.DefaultSoundFreq);
			// The integer Range(0, 3) excludes 3, so one of the three DefaultSound entries is
			// picked.
			this.MakeSound(LittleWitchMonster.DefaultSound[UnityEngine.Random.Range(0, 3)]);
		}
		// When the elevator timer finishes, the creature heads for its sefira passage's center
		// node.
		if (this._elevatorTimer.RunTimer())
		{
			this.MakeMovement(this.ModelCasted.sefira.sefiraPassage.centerNode);
		}
	}

	public override void OnStageRelease()
	{
		base.OnStageRelease();
		this.model.Suppressed();
	}

	public override bool OnAfterSuppressed()
	{
		this.AnimScript.OnSuppressed();
		this.DefaultSoundTimer.StopTimer();
		this.MakeSound(LittleWitchMonster.DeadSound);
		return true;
	}

	public void Attack(UnitModel target)
	{
		// A second call while an attack is in progress is ignored.
		if (this._isAttacking)
		{
			return;
		}
		this._isAttacking = true;
		if (this.ModelCasted.InWeaponRange(target))
		{
			this._currentAttackTarget = target;
			this.ModelCasted.Attack(target);
			// UniqueEscape acts only once remainDelay is at or below 0, so the 1.4 delay spaces
			// out attacks.
			this.ModelCasted.Equipment.weapon.remainDelay = 1.4f;
		}
		else
		{
			// When out of range, the flag is cleared at once so the next UniqueEscape can move
			// instead.
			this._isAttacking = false;
		}
	}

	public void AnimscriptAttack()
	{
		this.AnimScript.OnAttack(this.GetAttackType(this._currentAttackTarget));
	}

	private int GetAttackType(UnitModel target)
	{
		// Returns 1 when the target lies on the side the creature faces, and 0 otherwise. Facing
		// right at x 2 with the target at x 5 gives 1, and facing left gives 0; an equal x counts
		// as the facing side only when facing right.
		UnitDirection direction = this.ModelCasted.GetMovableNode().GetDirection();
		float x = this.ModelCasted.GetMovableNode().GetCurrentViewPosition().x;
		float x2 = target.GetMovableNode().GetCurrentViewPosition().x;
		if (direction == UnitDirection.RIGHT)
		{
			if (x <= x2)
			{
				return 1;
			}
			return 0;
		}
		else
		{
			if (x <= x2)
			{
				return 0;
			}
			return 1;
		}
	}

	public void AttackEnd()
	{
		this._isAttacking = false;
	}

	public override void UniqueEscape()
	{
		// Nothing happens before OnReadyToMove or once hp has reached 0.
		if (!this._init)
		{
			return;
		}
		if (this.ModelCasted.hp <= 0f)
		{
			return;
		}
		UnitModel unitModel = null;
		float range = this.ModelCasted.Equipment.weapon.metaInfo.range;
		UnitModel unitModel2 = null;
		// num caps the chase search at distance 100, while range starts at the weapon's reach.
		float num = 100f;
		if (!this._isAttacking && this.ModelCasted.Equipment.weapon.remainDelay <= 0f)
		{
			try
			{
				if (this.currentPassage != null)
				{
					// Standing in a horizontal passage starts a 5-second timer if none is running;
					// when it fires, OnFixedUpdate sends the creature to the sefira center.
					if (this.currentPassage.type == PassageType.HORIZONTAL && !this._elevatorTimer.started)
					{
						this._elevatorTimer.StartTimer(5f);
					}
					this.ModelCasted.CheckNearWorkerEncounting();
					foreach (MovableObjectNode movableObjectNode in this.currentPassage.GetEnteredTargets())
					{
						UnitModel unit = movableObjectNode.GetUnit();
						// Skipped as targets: the creature itself, untargetable units, its origin
						// agent, dead workers, inactive agents and creatures that are not
						// IsEscapedOnlyEscape.
						if (unit == this.ModelCasted)
						{
							continue;
						}
						if (!unit.IsAttackTargetable())
						{
							continue;
						}
						if (unit is WorkerModel)
						{
							WorkerModel workerModel = unit as WorkerModel;
							if (workerModel == this._origin)
							{
								continue;
							}
							if (workerModel.IsDead())
							{
								continue;
							}
							if (workerModel is AgentModel && !(workerModel as AgentModel).activated)
							{
								continue;
							}
						}
						else if (unit is CreatureModel)
						{
							CreatureModel creatureModel = unit as CreatureModel;
							if (!creatureModel.IsEscapedOnlyEscape())
							{
								continue;
							}
						}
						float distance = MovableObjectNode.GetDistance(movableObjectNode, this.movable);
						// With >=, a later unit at an equal distance replaces an earlier one.
						if (range >= distance)
						{
							unitModel = unit;
							range = distance;
						}
						if (num >= distance)
						{
							unitModel2 = unit;
							num = distance;
						}
					}
					// The nearest unit in weapon range is attacked; otherwise the nearest within
					// 100 is chased, or else a random roaming point is taken. Movement is
					// re-issued only once the creature has stopped moving.
					if (unitModel != null)
					{
						this.StopMovement();
						this.Attack(unitModel);
					}
					else if (!this.ModelCasted.GetMovableNode().IsMoving())
					{
						if (unitModel2 != null)
						{
							this.MakeMovement(unitModel2.GetMovableNode());
						}
						else
						{
							this.MakeMovement();
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any error in the scan is logged, and the creature is sent to the sefira center
				// instead.
				Debug.LogError(ex);
				this.MakeMovement(this.ModelCasted.sefira.sefiraPassage.centerNode);
			}
		}
	}

	public void MakeMovement()
	{
		this.ModelCasted.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());
	}

	public void MakeMovement(MovableObjectNode target)
	{
		this.ModelCasted.MoveToMovable(target);
	}

	public void MakeMovement(MapNode node)
	{
		this.ModelCasted.MoveToNode(node);
	}

	public void StopMovement()
	{
		this.ModelCasted.GetMovableNode().StopMoving();
		this.ModelCasted.ClearCommand();
	}

	public string GetSoundSrc(string key)
	{
		string result = string.Empty;
		// Sounds come from the parent witch's sound table; a missing key yields an empty string,
		// and MakeSound then returns null.
		if (!this.ModelCasted.parent.metaInfo.soundTable.TryGetValue(key, out result))
		{
			Debug.Log("Failed To load Sound src : " + key);
			result = string.Empty;
		}
		return result;
	}

	public override SoundEffectPlayer MakeSound(string src)
	{
		string text = string.Empty;
		SoundEffectPlayer result = null;
		text = this.GetSoundSrc(src);
		if (!text.Equals(string.Empty))
		{
			result = SoundEffectPlayer.PlayOnce(text, this.ModelCasted.GetMovableNode().GetCurrentViewPosition());
		}
		return result;
	}

	private static string[] DefaultSound = new string[]
	{
		"WitchMonster_Default1",
		"WitchMonster_Default2",
		"WitchMonster_Default3"
	};

	private static string BornSound = "WitchMonster_Born";

	private static string BornSound2 = "WitchMonster_Born2";

	private static string DeadSound = "WitchMonster_Death";

	public static string HitSound = "WitchMonster_Hit";

	private AgentModel _origin;

	private LittleWitch _witch;

	private LittleWitchMonsterAnim _animScript;

	private bool _isAttacking;

	private bool _init;

	private UnitModel _currentAttackTarget;

	private Timer DefaultSoundTimer = new Timer();

	private Timer _elevatorTimer = new Timer();
}
