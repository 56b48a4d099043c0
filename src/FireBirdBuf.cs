/*
 * Two status effects, each owning one visual GameObject. The heal effect runs a 5-second timer in
 * FixedUpdate and heals each time it elapses, with remainTime set to 60. The debuff lowers
 * cubeSpeed once in Init and has an infinite duration. Both remove their visual from whichever of
 * OnUnitDie, Destroy or OnDestroy runs first.
 */
using System;
using UnityEngine;

public class FireBirdHealBuf : UnitBuf
{
	private const float defaultRemain = 60f;

	private const float _healValueHpMin = 5f;

	private const float _healValueHpMax = 5f;

	private const float _healValueMpMin = 5f;

	private const float _healValueMpMax = 5f;

	private Timer healTickTimer = new Timer();

	private AgentModel agent;

	private const float healTickTime = 5f;

	private GameObject effect;

	private FireBird script;

	private static float HealValueHp => UnityEngine.Random.Range(5f, 5f);

	private static float HealValueMp => UnityEngine.Random.Range(5f, 5f);

	public FireBirdHealBuf(FireBird script)
	{
		type = UnitBufType.FIREBIRD_HEAL;
		duplicateType = BufDuplicateType.ONLY_ONE;
		remainTime = 60f;
		this.script = script;
	}

	public override void Init(UnitModel model)
	{
		base.Init(model);
		agent = (model as AgentModel);
		remainTime = 60f;
		// These guards let Init run again to refresh remainTime without restarting a running timer
		// or creating a second head effect.
		if (!healTickTimer.started)
		{
			healTickTimer.StartTimer(5f);
		}
		if (effect == null)
		{
			effect = agent.MakeCreatureEffectHead(script.model, onlyChief: false);
		}
	}

	public override void FixedUpdate()
	{
		// While hp is at or below zero, the base update is skipped along with the healing.
		if (!(model.hp <= 0f))
		{
			base.FixedUpdate();
			if (healTickTimer.started)
			{
				// Restarting the timer before Heal keeps a steady 5-second period between heals.
				if (healTickTimer.RunTimer())
				{
					healTickTimer.StartTimer(5f);
					Heal();
				}
			}
			else
			{
				healTickTimer.StartTimer(5f);
			}
		}
	}

	private void Heal()
	{
		if (!(model.hp <= 0f))
		{
			float healValueHp = HealValueHp;
			float healValueMp = HealValueMp;
			if (model is WorkerModel workerModel)
			{
				workerModel.RecoverHP(healValueHp);
				workerModel.RecoverMental(healValueMp);
			}
			else
			{
				// A non-worker gains its whole missing amount, but only when that amount is at
				// least the heal value. With maxHp 100 and hp 80, the missing 20 is at least 5, so
				// hp becomes 100. With hp 97, the missing 3 is too small and nothing changes.
				float num = model.maxHp - model.hp;
				if (num >= healValueHp)
				{
					model.hp += num;
				}
			}
		}
	}

	public override void OnUnitDie()
	{
		base.OnUnitDie();
		DestroyEffect();
	}

	public override void Destroy()
	{
		DestroyEffect();
		base.Destroy();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		DestroyEffect();
	}

	private void DestroyEffect()
	{
		// Clearing the field makes repeat calls from the three teardown hooks do nothing.
		if (effect != null)
		{
			UnityEngine.Object.Destroy(effect);
			effect = null;
		}
	}
}
public class FireBirdDebuf : UnitStatBuf
{
	private const string _DEBUF_SRC = "Effect/Creature/FireBird/FireBirdDebufEffect";

	private AgentModel agent;

	private GameObject effect;

	public FireBirdDebuf()
		: base(float.PositiveInfinity, UnitBufType.FIREBIRD_DEBUF)
	{
	}

	public override void Init(UnitModel model)
	{
		base.Init(model);
		agent = (model as AgentModel);
		if (agent != null)
		{
			// This sets a negative offset of half the working speed: a workSpeed of 10 gives a
			// cubeSpeed of -5.
			cubeSpeed = -(agent.workSpeed / 2);
			AgentUnit unit = agent.GetUnit();
			Transform transform = unit.gameObject.transform;
			effect = unit.MakeEffectAttach("Effect/Creature/FireBird/FireBirdDebufEffect", transform);
			Vector3 lossyScale = effect.transform.lossyScale;
			Vector3 localScale = effect.transform.localScale;
			// Local z is multiplied by the world x/z ratio so the attached effect keeps equal
			// world x and z scale. For example, a lossy x of 2 and z of 1 doubles local z.
			float num = lossyScale.x / lossyScale.z;
			localScale.z *= num;
			effect.transform.localScale = localScale;
		}
	}

	public override void OnUnitDie()
	{
		base.OnUnitDie();
		DestroyEffect();
	}

	public override void Destroy()
	{
		DestroyEffect();
		base.Destroy();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		DestroyEffect();
	}

	private void DestroyEffect()
	{
		if (effect != null)
		{
			UnityEngine.Object.Destroy(effect);
			effect = null;
		}
	}
}
