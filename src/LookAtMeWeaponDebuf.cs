using UnityEngine;

/// <summary>
/// Damage-over-time debuff: for five seconds after Init it deals 2 R damage to its unit each second
/// and shows a damage particle on every tick. It stops ticking once the unit's hp is 0 or below.
/// </summary>
public class LookAtMeWeaponDebuf : UnitBuf
{
	private const float _remain = 5f;

	private const float _tickTime = 1f;

	private const float _dmg = 2f;

	private Timer tickTimer = new Timer();

	private RwbpType _dmgType = RwbpType.R;

	public LookAtMeWeaponDebuf()
	{
		// The timer starts at construction, not in Init.
		tickTimer.StartTimer(1f);
		duplicateType = BufDuplicateType.ONLY_ONE;
		type = UnitBufType.LOOKATME_WEAPON;
	}

	public override void Init(UnitModel model)
	{
		base.Init(model);
		remainTime = 5f;
	}

	public override void FixedUpdate()
	{
		base.FixedUpdate();
		if (!(model.hp <= 0f))
		{
			if (tickTimer.RunTimer())
			{
				model.TakeDamage(new DamageInfo(_dmgType, 2f));
				tickTimer.StartTimer(1f);
				DamageParticleEffect damageParticleEffect = DamageParticleEffect.Invoker(model, _dmgType, model.defense);
			}
		}
	}

	public override void OnUnitDie()
	{
		base.OnUnitDie();
		Destroy();
	}
}
