/*
 * Damage-over-time debuff that lasts 5 seconds. Each second it deals 2 R damage to its unit and
 * shows a damage particle, and only one copy is kept per unit.
 */
using UnityEngine;

public class BigBadWolfWeaponDebuf : UnitBuf
{
    private const float _remainTime = 5f;
    private const float _tickTime = 1f;
    private const int _dmgMin = 2;
    private const int _dmgMax = 2;
    private const RwbpType dmgType = RwbpType.R;

    private Timer tickTimer = new Timer();

    public BigBadWolfWeaponDebuf()
    {
        // The timer starts when the debuff is constructed, so the first tick lands one second
        // after the debuff is created.
        tickTimer.StartTimer(_tickTime);
        duplicateType = BufDuplicateType.ONLY_ONE;
        type = UnitBufType.BIGBADWOLF_WEAPON;
    }

    private static int dmg
    {
        get
        {
            // Random.Range on ints excludes its upper bound, so Range(2, 3) always yields 2.
            return Random.Range(_dmgMin, _dmgMax + 1);
        }
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        remainTime = _remainTime;
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (tickTimer.RunTimer())
        {
            tickTimer.StartTimer(_tickTime);
            model.TakeDamage(new DamageInfo(dmgType, dmg));
            DamageParticleEffect.Invoker(model, dmgType, model.defense);
        }
    }
}
