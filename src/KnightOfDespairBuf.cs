/*
 * The blessing of the KnightOfDespair on the worker of a good work: the worker takes half damage
 * while it lasts. When the blessed worker is endangered (hp down to endangeredRate of its maximum)
 * or dies, the knight hears of it (OnBlessedWorkerEndangered) and the blessing ends.
 */
public class KnightOfDespairBuf : UnitBuf
{
    private const float damageFactor = 0.5f;
    private const float endangeredRate = 0.3f;

    private KnightOfDespair knight;
    private bool reported;

    public KnightOfDespairBuf(KnightOfDespair knight)
    {
        this.knight = knight;
        type = UnitBufType.KNIGHTOFDESPAIR_BLESS;
        duplicateType = BufDuplicateType.ONLY_ONE;
        remainTime = float.PositiveInfinity;
    }

    public override void FixedUpdate()
    {
        if (model.hp <= model.maxHp * endangeredRate)
        {
            Endangered();
        }
    }

    public override float OnTakeDamage(UnitModel attacker, DamageInfo damageInfo)
    {
        return damageFactor;
    }

    public override void OnUnitDie()
    {
        base.OnUnitDie();
        Endangered();
    }

    private void Endangered()
    {
        if (reported)
        {
            return;
        }
        reported = true;
        knight.OnBlessedWorkerEndangered();
        Destroy();
    }
}
