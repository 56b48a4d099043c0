/*
 * The slow a plain hit of the Dango weapon lays on its target: three quarters of the speed for two
 * seconds. The stronger special slow, laid by the weapon's six-hit attack, takes its place.
 */
public class DangoCreatureWeaponSlow_Normal : UnitBuf
{
    private const float speedFactor = 0.75f;
    private const float lifeTime = 2f;

    public DangoCreatureWeaponSlow_Normal()
    {
        remainTime = lifeTime;
        duplicateType = BufDuplicateType.ONLY_ONE;
        type = UnitBufType.DANGO_CREATURE_WEAPON_SLOW_NORMAL;
    }

    public override float MovementScale()
    {
        return speedFactor;
    }

    public override void OnUnitDie()
    {
        base.OnUnitDie();
        Destroy();
    }
}
