/// <summary>
/// Timed stat buff that gives agents +10 attack speed; other unit kinds get the buff with no stat
/// change. Only one copy is kept per unit, Init resets the remaining time to REMAIN (5 seconds),
/// and the buff destroys itself when its unit dies.
/// </summary>
public class SingingMachineGiftBuf : UnitStatBuf
{
    private const int ATTACK_SPEED_BUF = 10;
    private static float REMAIN = 5f;
    private AgentModel agent;

    public SingingMachineGiftBuf() : base(REMAIN, UnitBufType.SINGING_MACHINE_GIFT_BUF)
    {
        duplicateType = BufDuplicateType.ONLY_ONE;
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        agent = model as AgentModel;
        if (agent != null)
        {
            attackSpeed = ATTACK_SPEED_BUF;
        }
        remainTime = REMAIN;
    }

    public override void OnUnitDie()
    {
        base.OnUnitDie();
        Destroy();
    }
}
