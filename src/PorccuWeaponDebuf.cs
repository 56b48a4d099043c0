/*
 * Damage-over-time debuff that deals 2 W damage once per second while the unit is alive, and shows
 * a damage particle each tick. Its remainTime is set to 5 in Init, it is marked ONLY_ONE for
 * duplicate handling, and it destroys itself when the unit dies.
 */
using UnityEngine;

public class PorccuWeaponDebuf : UnitBuf
{

    private const float _remain = 5;
    private const float _tickTime = 1f;
    private const float _dmg = 2;

    private Timer tickTimer = new Timer();
    private RwbpType _dmgType = RwbpType.W;
       
    public PorccuWeaponDebuf()
    {
        // The timer starts at construction rather than in Init, so the first tick counts from when
        // the buff object is created.
        tickTimer.StartTimer(_tickTime);
        duplicateType = BufDuplicateType.ONLY_ONE;
        type = UnitBufType.PORCCU_WEAPON;
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        remainTime = _remain;
    }

    public override void FixedUpdate()
    {
       

        base.FixedUpdate();
        if (model.hp <= 0)
            return;
        
        if(tickTimer.RunTimer())
        {
            
            model.TakeDamage(new DamageInfo(_dmgType, _dmg));
            tickTimer.StartTimer(_tickTime);

            DamageParticleEffect p = DamageParticleEffect.Invoker(model, _dmgType, model.defense);
        }

    }

    public override void OnUnitDie()
    {
        base.OnUnitDie();
        Destroy();
    }


}
