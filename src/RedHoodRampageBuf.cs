/*
 * When added, the buff restores the unit to full hp; it reports a movement scale of 1.0 and
 * returns 0.9 from OnTakeDamage for every hit, leaving callers to apply these values.
 */
using UnityEngine;

public class RedhoodRampageBuf : UnitBuf
{
    public RedHood redHood;

    private const float _movementScaleFactor = 1.0f;
    private const float _damageFactor = 0.9f;
    public RedhoodRampageBuf(RedHood redHood) {
        this.redHood = redHood;
        type = UnitBufType.REDHOOD_MAD;
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        model.hp = model.maxHp;
        return;
    }

    public override float MovementScale()
    {
        return _movementScaleFactor;
    }
    public override float OnTakeDamage(UnitModel attacker, DamageInfo damageInfo)
    {
        return _damageFactor;
    }
}
