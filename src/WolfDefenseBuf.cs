/// <summary>
/// Defense buf marked ONLY_ONE that hands its stored factor, 1 by default, back from OnTakeDamage.
/// It lasts forever or for a given lifetime, and SetFactor changes the factor while the buf is
/// active.
/// </summary>
public class WolfDefenseBuf : UnitBuf
{
    float _defenseFactor = 1.0f;

    public WolfDefenseBuf(float defenseFactor)
    {
        type = UnitBufType.WOLF_DEFENSE;
        duplicateType = BufDuplicateType.ONLY_ONE;

        _defenseFactor = defenseFactor;

        remainTime = float.PositiveInfinity;
    }
    
    public WolfDefenseBuf(float defenseFactor, float lifeTime)
    {
        type = UnitBufType.WOLF_DEFENSE;
        duplicateType = BufDuplicateType.ONLY_ONE;

        _defenseFactor = defenseFactor;

        remainTime = lifeTime;
    }

    public override float OnTakeDamage(UnitModel attacker, DamageInfo damageInfo)
    {
        return _defenseFactor;
    }

    public void SetFactor(float factor)
    {
        _defenseFactor = factor;
    }
}
