/// <summary>
/// For 3 seconds after Init, returns a damage ratio of 1.5 for B-type hits on its unit and 1 for
/// every other type; only one copy is kept per unit.
/// </summary>
public class BigBirdWeaponDebuf : UnitBuf
{
    private const RwbpType _targetType = RwbpType.B;
    private const float _debufDmgRatio = 1.5f;
    private const float _remain_time = 3f;

    public BigBirdWeaponDebuf()
    {
        type = UnitBufType.BIGBIRD_WEAPON;
        duplicateType = BufDuplicateType.ONLY_ONE;
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        remainTime = _remain_time;
    }

    public override float OnTakeDamage(UnitModel attacker, DamageInfo damageInfo)
    {
        float ratio = 1f;
        if (damageInfo.type == _targetType)
        {
            ratio = _debufDmgRatio;
        }
        return ratio;
    }
}
