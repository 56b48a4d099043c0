/*
 * A shield against one kind of damage: for its time it takes up to value of the hits of that kind
 * the unit receives, and ends when used up. A new barrier replaces the one the unit holds.
 */
public class BarrierBuf : UnitBuf
{
    private RwbpType _type;
    private float _remain;

    public BarrierBuf(RwbpType type, float value, float time)
    {
        _type = type;
        _remain = value;
        remainTime = time;
        duplicateType = BufDuplicateType.ONLY_ONE;
    }

    /// <summary>
    /// Takes what it can of a hit of its kind (at the hit's mean amount) and lets the rest through.
    /// </summary>
    public override float OnTakeDamage(UnitModel attacker, DamageInfo damageInfo)
    {
        if (damageInfo == null || damageInfo.type != _type || _remain <= 0f)
        {
            return 1f;
        }
        float amount = (damageInfo.min + damageInfo.max) / 2f;
        if (amount <= 0f)
        {
            return 1f;
        }
        float taken = System.Math.Min(_remain, amount);
        _remain -= taken;
        if (_remain <= 0f)
        {
            Destroy();
        }
        return (amount - taken) / amount;
    }
}
