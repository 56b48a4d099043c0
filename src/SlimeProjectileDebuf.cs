/*
 * A 10-second damage-over-time effect that deals 2 to 3 damage of type B every 2 seconds to the
 * unit carrying it. The damage is credited to the SlimeGirl model when a script is present. The
 * constructor spawns a visual effect on the worker, OnDestroy removes it, and the unit's death
 * ends the buff early.
 */
using System;
using UnityEngine;

public class SlimeProjectileDebuf : UnitBuf
{
    const float _remainTime = 10f;
    const float _dmgTickTime = 2f;
    const int _dmgMin = 2;
    const int _dmgMax = 3;
    const RwbpType _dmgType = RwbpType.B;
    SlimeGirl script;
    WorkerModel worker;
    GameObject effect;
    Timer dmgTickTimer = new Timer();

    public SlimeProjectileDebuf(WorkerModel worker, SlimeGirl script)
    {
        this.worker = worker;
        this.script = script;
        this.duplicateType = BufDuplicateType.ONLY_ONE;
        this.type = UnitBufType.SLIMEGIRL_PROJECTILE;
        dmgTickTimer.StartTimer(_dmgTickTime);
        if (worker != null)
        {
            effect = SlimeCreature.Effect.MakeEffect(SlimeCreature.Effect.PROJECTILE_DEBUF, worker.GetWorkerUnit().gameObject);
        }
    }

    static DamageInfo Dmg => new DamageInfo(_dmgType, _dmgMin, _dmgMax);

    public override void OnUnitDie()
    {
        base.OnUnitDie();
        Destroy();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (effect != null)
        {
            UnityEngine.Object.Destroy(effect);
            effect = null;
        }
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        // Init sets the 10-second lifetime, overriding whatever the base class assigned.
        remainTime = _remainTime;
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
		
		if (dmgTickTimer.RunTimer())
        {
            // Restarting the timer before dealing damage keeps the ticks at a steady 2-second
            // interval.
            dmgTickTimer.StartTimer(_dmgTickTime);
			if (script != null)
			{
				// With a script, the SlimeGirl model is passed as the damage source; without one,
				// no attacker is passed.
				model.TakeDamage(script.model, Dmg);
			}
			else
			{
				model.TakeDamage(Dmg);
			}
        }
    }
}
