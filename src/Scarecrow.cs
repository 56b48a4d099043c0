/*
 * Drives a creature that escapes when its Qliphoth counter activates, then hunts the nearest
 * worker in its passage and attacks in melee. Each work adds up to two pending counter drops,
 * which are applied together when cool time ends. During escape, UniqueEscape works by priority: a
 * running dead-scene timer, the post-motion delay, or an active attack or dead-scene animation
 * each hold the creature still. Otherwise it attacks, chases or roams. A kill from AttackDamage
 * starts a five-second dead scene that drags the body in front of the creature and blocks damage
 * to it.
 */
using System;
using UnityEngine;

public class Scarecrow : CreatureBase
{
	private const int _qliphothMax = 1;
	
	private const int _prudenceCondition = 3;
	
	private const float _motionDelayTime = 0.5f;
	private const float _deadSceneTime = 5f;
	
	private const int _attackDmgMin = 3;
	private const int _attackDmgMax = 7;
	/// <summary>
	/// Int Range excludes the upper bound, so the +1 yields 3 through 7 damage.
	/// </summary>
	private static int attackDmg => UnityEngine.Random.Range(_attackDmgMin, _attackDmgMax + 1);
	
	private const float _heal = 13f;
	
	/// <summary>
	/// Ranges are multiplied by the passage scaleFactor before use: 2.8 to start an attack, 3.2 to
	/// deal damage, 15 to detect.
	/// </summary>
	private const float _attackRange = 2.8f;
	private const float _damageRange = 3.2f;
	private const float _recognizeRange = 15f;
	private const float _deadSceneRange = 2.8f;
	private const float _deadWorkerSpeed = 3f;
	
	private const float _effect_height = 1.7f;
	
	private const string _effectSrc = "Effect/Creature/Scarecrow/";
	private const string _effect_wind = "ScarecrowEffect";
	private const string _effect_blood = "ScarecrowBloodEffect";
	
	private WorkerModel deadWorker;
	
	private Timer motionDelayTimer = new Timer();
	private Timer deadSceneTimer = new Timer();
	
	/// <summary>
	/// Counter drops pending from the current work. Reset when a work starts and after cool time.
	/// </summary>
	private int qliphothSub;
	
	private ScarecrowAnim _animScript;
	public ScarecrowAnim animScript
	{
		get
		{
			if (_animScript == null)
				_animScript = Unit.animTarget as ScarecrowAnim;
			return _animScript;
		}
	}
	
	
	
	public override void ActivateQliphothCounter()
	{
		base.ActivateQliphothCounter();
		Escape();
	}
	
	/// <summary>
	/// No damage is taken while the dead-scene animation plays.
	/// </summary>
	public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
	{
		if(animScript.IsInDeadScene())
			return false;
			
		return base.CanTakeDamage(attacker, dmg);
	}
	
	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		animScript.SetScript(this);
		ParamInit();
	}

	public override void ParamInit()
	{
        base.ParamInit();
		
		motionDelayTimer.StopTimer();
		deadSceneTimer.StopTimer();
		
		animScript.Init();
		model.ResetQliphothCounter();
		
		deadWorker = null;
		qliphothSub = 0;
	}
	
	public override void Escape()
	{
		base.Escape();
		model.Escape();
		animScript.OnEscape();
		
		MakeMovement();
	}
	
	public override void OnReturn()
	{
		base.OnReturn();
		ParamInit();
	}

    public override void OnStageStart()
    {
        base.OnStageStart();
        ParamInit();
    }
	
	public override void OnEnterRoom(UseSkill skill)
	{
		base.OnEnterRoom(skill);
		qliphothSub = 0;
	}
	
	public override void OnReleaseWork(UseSkill skill)
	{
		base.OnReleaseWork(skill);
		// Adds one drop if the agent's prudence level is 3 or more and one if the feeling is BAD,
		// so 0 to 2 in total.
		if(skill.agent.prudenceLevel >= _prudenceCondition)
		{
			qliphothSub++;
		}
		
		if(model.feelingState == CreatureFeelingState.BAD)
		{
			qliphothSub++;
		}
	}
	public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
	{
		base.OnWorkCoolTimeEnd(oldState);
		for(int i = 0;i < qliphothSub; i++)
		{
			model.SubQliphothCounter();
		}
		
		qliphothSub = 0;
	}
	
	public override void UniqueEscape()
	{
		base.UniqueEscape();
		
		if(model.hp <= 0)
			return;
			
		//worker encounting
		model.CheckNearWorkerEncounting();
		
		float scale = 1;
		float dir = 1;
		
		if(currentPassage != null)
			scale = currentPassage.scaleFactor;

		if (model.GetDirection() == UnitDirection.LEFT)
			dir = -1;
		
		// Drags the dead worker toward a point attackRange ahead, moving it 3 times fixedDeltaTime
		// per tick. Example: a creature at x 10 facing right with scale 1 aims at 12.8. A body at
		// 12 gives a distance of 0.8, so it moves right and stops once within 0.1.
		if(deadWorker != null)
		{
			float offset = Unit.gameObject.transform.position.x + _attackRange * dir * scale;
			float distance = offset - deadWorker.GetWorkerUnit().gameObject.transform.position.x;

			if (Math.Abs(distance) > 0.1)
			{
				dir = (distance > 0) ? 1 : -1;
				deadWorker.GetWorkerUnit().gameObject.transform.Translate(
					_deadWorkerSpeed * dir * Time.fixedDeltaTime, 0, 0);
			}
		}
		
		// The dead-scene timer is checked before the motion delay. Both keep the creature still,
		// and expiry of the dead scene ends it.
		if(deadSceneTimer.started)
		{
			StopMovement();
			if(deadSceneTimer.RunTimer())
			{
				FinishDeadScene();
			}
		}
		else if(motionDelayTimer.started)
		{
			StopMovement();
			motionDelayTimer.RunTimer();
		}
		else if(animScript.IsAttacking() || animScript.IsInDeadScene())
		{
			StopMovement();
		}
		else
		{
			// Faces a worker in attack range and attacks, or chases one seen within detection
			// range. With no one in sight, a new roam starts only when stopped and out of the
			// elevator.
			var recognize = GetNearest(_recognizeRange);
			if (recognize != null)
			{
				var atkTarget = GetNearest(_attackRange);
				if (atkTarget != null)
				{
					StopMovement();

					if (atkTarget.GetCurrentViewPosition().x < model.GetCurrentViewPosition().x)
						movable.SetDirection(UnitDirection.LEFT);
					else if (atkTarget.GetCurrentViewPosition().x > model.GetCurrentViewPosition().x)
						movable.SetDirection(UnitDirection.RIGHT);

					AttackStart();
				}
				else
				{
					model.MoveToMovable(recognize.GetMovableNode());
				}
			}
			else if (!movable.IsMoving() && !movable.InElevator())
			{
				MakeMovement();
			}
		}
	}
	
	private void MakeMovement()
	{
		MapNode target = MapGraph.instance.GetCreatureRoamingPoint();
		model.MoveToNode(target);
		animScript.OnMove();
	}
	
	private void StopMovement()
	{
		movable.StopMoving();
		animScript.OnStop();
	}
	
	/// <summary>
	/// Hits only the nearest worker within 3.2 scaled units on the facing side, with B damage. A
	/// kill freezes the body, plays its death animation and starts the dead scene, and deadWorker
	/// is set so that UniqueEscape drags it.
	/// </summary>
	public void AttackDamage()
	{
		WorkerModel atkTarget = GetNearest(_damageRange, true);

		if (atkTarget != null)
		{
            atkTarget.TakeDamage(model, new DamageInfo(RwbpType.B, attackDmg));
            DamageParticleEffect.Invoker(atkTarget, RwbpType.B, model);

            if (atkTarget.IsDead())
			{
				atkTarget.GetWorkerUnit().blockMoving = true;
				atkTarget.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.ScarecrowAgentDead, false);
				DeadSceneStart();
				deadWorker = atkTarget;
			}
		}
	}
	
	private void AttackStart()
	{
		animScript.OnAttackStart();
	}
	/// <summary>
	/// Called when an attack motion ends; the 0.5-second delay holds the creature before it acts
	/// again.
	/// </summary>
	public void OnAttackEnd()
	{
		motionDelayTimer.StartTimer(_motionDelayTime);
	}
	
	private void DeadSceneStart()
	{
		deadSceneTimer.StartTimer(_deadSceneTime);
		animScript.OnDeadSceneStart();
		
		MakeEffect(_effect_wind);
	}
	private void FinishDeadScene()
	{
		deadWorker.workerAnimator.SetTrigger("DeadSceneEnd");
		animScript.OnFinishDeadScene();
		deadWorker = null;
	}
	public void OnDeadSceneEnd()
	{
		motionDelayTimer.StartTimer(_motionDelayTime);
	}
	
	/// <summary>
	/// Example: maxHp 100 and hp 95 leave a gap of 5, below 13, so hp becomes 100 rather than 108.
	/// </summary>
	public void Heal()
	{
		if(model.maxHp - model.hp >= _heal)
			model.hp += _heal;
		else
			model.hp = model.maxHp;
		
		MakeEffect(_effect_blood);
	}
	

	/// <summary>
	/// Picks the closest living, attack-targetable worker in the current passage by horizontal
	/// distance, and only then checks range. With hasDir, workers behind the creature are skipped,
	/// and equal x counts as in front. Example: range 2.8 on a passage scaled 1.5 accepts up to
	/// 4.2.
	/// </summary>
	private WorkerModel GetNearest(float range, bool hasDir = false)
	{
		if (currentPassage == null)
			return null;
		
		WorkerModel ret = null;
		// With no candidates, nearest stays 10000, which fails the range check unless range times
		// scale reaches it.
		float nearest = 10000f;
		
		float scale = currentPassage.scaleFactor;

		foreach (var target in currentPassage.GetEnteredTargets())
		{
			WorkerModel worker = target.GetUnit() as WorkerModel;
			if(worker == null)
				continue;
			if(worker.IsDead())
				continue;
			if(!worker.IsAttackTargetable())
				continue;
			

			float mPos = movable.GetCurrentViewPosition().x;
			float oPos = target.GetCurrentViewPosition().x;
			
			if(hasDir)
			{
				if(model.GetDirection() == UnitDirection.RIGHT)
				{
					if(mPos > oPos) continue;
				}
				else
				{
					if(mPos < oPos) continue;
				}
			}
			
			float distance = Math.Abs(mPos - oPos);
			if (distance < nearest)
			{
				ret = worker;
				nearest = distance;
			}
		}
		if (nearest <= range * scale)
			return ret;
		
		return null;
	}
	
	/// <summary>
	/// Spawns the prefab under the unit at attackRange in the facing direction and 1.7 up, at the
	/// unit's local scale.
	/// </summary>
	private GameObject MakeEffect(string src)
	{
		float dir = 1;
		if (model.GetDirection() == UnitDirection.LEFT)
			dir = -1;
		
		var obj = Prefab.LoadPrefab(_effectSrc + src);
		obj.transform.SetParent(Unit.transform);
		obj.transform.localPosition = new Vector3(_attackRange * dir, _effect_height, 0);
		obj.transform.localScale = Vector3.one;
		
		return obj;
	}
}
