/*
 * Runs one portal attack of the midnight creature, driven by timers in FixedUpdate and animator
 * events through OnCalled. A plain attack waits 8–11 s, triggers "Attack", opens and closes a hit
 * window on events 0 and 1, then reports its end to the owner set by Setmidnight. A type_P attack
 * loops instead: it stays 8–14 s, disappears, waits 4–7 s and reappears, walking toward the MoveTo
 * position meanwhile. Contacts arrive through CheckCollision, and each unit is passed to the owner
 * at most once per window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OutterGodMidnightAttack : MonoBehaviour,IAnimatorEventCalled
	{
	/// <summary>
	/// Hit window flag, true only between animator events 0 and 1; CheckCollision ignores every
	/// contact while it is false.
	/// </summary>
	private bool _isEnabled = false;

	private const float _attackDelayMin = 8f;
	private const float _attackDelayMax = 11f;
	private const float _attackCoolTimeMin = 4f;
	private const float _attackCoolTimeMax = 7f;
	private const float _attackRemainTimeMin = 8f;
	private const float _attackRemainTimeMax = 14f;
	private const float _moveScaleMin = 0.8f;
	private const float _moveScaleMax = 1.2f;

	private const string _sound_src = "creature/OutterGodMidnight/OutterGod_Midnight_";
	private const string _sound_portal_off = "Portal_Off";
	private const string _sound_portal_on = "Portal_On";
	private const string _sound_p = "Eye_p";//이동 시작
	private const string _sound_p2 = "Eye_p2";//이펙트 시전
	private const string _sound_b = "Tentacle_b";
	private const string _sound_b2 = "Tentacle_b2";
	private const string _sound_r = "Tentacle_r";
	private const string _sound_w = "Tentacle_W";

	public Animator animator;

	private OutterGodMidnight midnight;

	public bool type_P = false;

	private static float attackDelay
	{
		get
		{
			return UnityEngine.Random.Range(_attackDelayMin, _attackDelayMax);
		}
	}

	private static float attackCoolTime
	{
		get
		{
			return UnityEngine.Random.Range(_attackCoolTimeMin, _attackCoolTimeMax);
		}
	}

	private static float attackRemainTime
	{
		get
		{
			return UnityEngine.Random.Range(_attackRemainTimeMin, _attackRemainTimeMax);
		}
	}

	/// <summary>
	/// Drawn afresh on each read, so a type_P attack moves between 0.8 and 1.2 units per physics
	/// step.
	/// </summary>
	private static float moveScale
	{
		get
		{
			return UnityEngine.Random.Range(_moveScaleMin, _moveScaleMax);
		}
	}

	private Timer attackDelayTimer = new Timer();
	private Timer attackRemainTimer_P = new Timer();

	/// <summary>
	/// Units already hit in this window; it is cleared when the window opens, so a unit staying
	/// inside the trigger is hit only once.
	/// </summary>
	private List<UnitModel> damaged = new List<UnitModel> { };

	/// <summary>
	/// Destination for type_P movement; it stays at the world origin until MoveTo is called.
	/// </summary>
	private Vector3 targetPos = new Vector3(0f, 0f, 0f);

	// Use this for initialization
	void Awake () {
		// type_P must already be set when Awake runs: a P attack starts in its stay phase, any
		// other in its delay.
		if (type_P)
		{
			attackRemainTimer_P.StartTimer(attackRemainTime);

		}
		else
		{
			attackDelayTimer.StartTimer(attackDelay);
		}

		MakeSound(_sound_portal_on);
	}
	public void Setmidnight(OutterGodMidnight midnight)
	{
		this.midnight = midnight;
	}
	public void CheckCollision(Collider2D collision)
	{
		//체크안함
		if (!_isEnabled)
		{
			return;
		}

		UnitMouseEventTarget mouseEventTarget = collision.GetComponent<UnitMouseEventTarget>();
		if (mouseEventTarget == null)
		{
			return;
		}
		MonoBehaviour target = mouseEventTarget.target;
		// The first matching unit component wins, in the order officer, agent, creature, child
		// creature, rabbit.
		if (target.GetComponent<OfficerUnit>() != null)
		{
			OfficerModel officer = target.GetComponent<OfficerUnit>().model;
			//이미 죽었으면 리턴
			if (officer.IsDead())
			{
				return;
			}
			GiveDamage(officer);
		}
		else if (target.GetComponent<AgentUnit>() != null)
		{
			AgentModel agent = target.GetComponent<AgentUnit>().model;
			//이미 죽었거나 스킬사용중이면 리턴
			if (agent.IsDead() || agent.currentSkill != null)
			{
				return;
			}
			GiveDamage(agent);

		}
		//크리처면
		else if (target.GetComponent<CreatureUnit>() != null)
		{
			CreatureModel creature = target.GetComponent<CreatureUnit>().model;
			//이미 죽은거면 리턴
			if (creature.hp <= 0 )
			{
				return;
			}
			// Skips any creature whose script is OutterGodMidnight, so the portal never hits its
			// owner or another midnight creature.
			if (creature.script is OutterGodMidnight)
			{
				return;
			}
			GiveDamage(creature);

		}
		//어린괴수 검증
		else if (target.GetComponent<ChildCreatureUnit>() != null)
		{
			ChildCreatureModel childCreature = target.GetComponent<ChildCreatureUnit>().Model;
			//이미 죽은거면 리턴
			if (childCreature.hp <= 0)
			{
				return;
			}
			GiveDamage(childCreature);
		}
		else if(target.GetComponent<RabbitUnit>() != null)
		{
			RabbitModel rabbit = target.GetComponent<RabbitUnit>().model;
			if (!rabbit.IsAttackTargetable())
			{
				return;
			}
			GiveDamage(rabbit);
		}
	}

	private void GiveDamage(UnitModel unit)
	{
		// Only a unit that is targetable and not yet in damaged is recorded and handed to
		// midnight.OnGiveDamage.
		if (!CheckDamageTarget(unit))
			return;
		damaged.Add(unit);
		midnight.OnGiveDamage(unit);
		if (type_P == true)
		{
			MakeSound(_sound_p2);
		}
	}

	private bool CheckDamageTarget(UnitModel unit)
	{
		bool result = true;
		if (!unit.IsAttackTargetable())
		{
			return false;
		}
		if (damaged.Contains(unit))
		{
			return false;
		}
		return result;
	}

	private void AttackStart()
	{
		animator.SetTrigger("Attack");
		if (type_P == true)
		{
			// Reappearing restarts the 8–14 s stay, and its expiry in FixedUpdate calls AttackEnd,
			// which closes the P loop.
			attackRemainTimer_P.StartTimer(attackRemainTime);
		}
	}

	private void AttackEnd()
	{
		// type_P hides and schedules the next AttackStart after 4–7 s, while a plain attack
		// reports to its owner. Exceptions, such as one from an unset midnight, are only logged.
		try
		{
			if (type_P == true)
			{
				animator.SetTrigger("DisAppear");
				attackDelayTimer.StartTimer(attackCoolTime);
			}
			else
			{
				midnight.OnAttackEnd(this.gameObject);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	private void CheckStart()
	{
		damaged.Clear();
		_isEnabled = true;
	}

	private void CheckEnd()
	{
		_isEnabled = false;
	}

	public void MoveTo(Vector3 position)
	{
		if (this.gameObject == null)
		{
			return;
		}
		targetPos = position;
		
		MakeSound(_sound_p);
	}
	
	private void OnArrive()
	{
		if(midnight != null)
		{
			midnight.OnAttackArrive();
		}
	}
	void FixedUpdate()
	{
		if(attackDelayTimer.RunTimer())
		{
			AttackStart();
		}
		if(attackRemainTimer_P.RunTimer())
		{
			AttackEnd();
		}
		if(midnight != null)
		{
			// When the owner's hp drops to zero or below, movement stops and AttackEnd reports to
			// the owner, again on every tick while it stays there.
			if (midnight.model.hp <= 0)
			{
				type_P = false;
				AttackEnd();
			}
		}
		
		if(type_P == false)
		{
			return;
		}
		else
		{
			float targetDistance = Vector3.Distance(this.gameObject.transform.position, targetPos);
			// Within 0.5 units the attack stops moving, and OnArrive notifies the owner on each
			// tick it remains there.
			if (targetDistance <= 0.5f)
			{
				OnArrive();
			}
			else
			{
				Vector3 moveDir = targetPos- this.gameObject.transform.position;
				moveDir.Normalize();

				this.gameObject.transform.Translate(moveDir * moveScale);
			}
		}
	}
	

	/// <summary>
	/// Animator event codes: 0 opens the hit window, 1 closes it, 2 ends the attack, 10–14 play
	/// tentacle and portal-off sounds, and any other code does nothing.
	/// </summary>
	public void OnCalled(int i)
	{
		switch (i)
		{
			case 0:
				CheckStart();
				break;
			case 1:
				CheckEnd();
				break;
			case 2:
				AttackEnd();
				break;
			case 10:
				MakeSound(_sound_r);
				break;
			case 11:
				MakeSound(_sound_b);
				break;
			case 12:
				MakeSound(_sound_b2);
				break;
			case 13:
				MakeSound(_sound_w);
				break;
			case 14:
				MakeSound(_sound_portal_off);
				break;
			default:
				break;
		}
	}

	#region IAnimatorEventCalled의 안쓰는 메소드
	public void OnCalled()
	{
	}

	public void AgentReset()
	{
	}

	public void SimpleReset()
	{
	}

	public void AnimatorEventInit()
	{
	}

	public void CreatureAnimCall(int i, CreatureBase script)
	{
	}
	public void AttackCalled(int i)
	{
	}

	public void AttackDamageTimeCalled()
	{
	}

	public void SoundMake(string src)
	{
	}
	#endregion
	SoundEffectPlayer MakeSound(string src)
	{
		// The prefix is joined to the name, so Portal_On becomes
		// creature/OutterGodMidnight/OutterGod_Midnight_Portal_On, played at the attack's 2D
		// position.
		string fullSrc = _sound_src + src;
		SoundEffectPlayer audioPlayer = SoundEffectPlayer.PlayOnce(fullSrc, (Vector2)this.gameObject.transform.position);
		audioPlayer.src.rolloffMode = AudioRolloffMode.Linear;
		return audioPlayer;
	}
	SoundEffectPlayer MakeSound(string src, float vol)
	{
		string fullSrc = _sound_src + src;
		SoundEffectPlayer audioPlayer = SoundEffectPlayer.PlayOnce(fullSrc, (Vector2)this.gameObject.transform.position, vol);
		return audioPlayer;
	}
}
