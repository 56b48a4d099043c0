/// <summary>
/// A buff that lowers each of an agent's four primary stats by up to _reduceVal without pushing any
/// below 10, where each stat's total counts the base stat, the title bonus and the agent's primary
/// stat buff. The reductions are computed on the first FixedUpdate after Init or SetReduceValue,
/// and the agent UI is then refreshed; a model that is not an agent gets no reduction. For example,
/// with a reduction of 10, a total of 25 loses 10, a total of 14 loses 4 to land on 10, and a total
/// of 9 loses nothing.
/// </summary>
public class HodBossBuf : UnitStatBuf
{
    private const float R_min = 10;
    private const float W_min = 10;
    private const float B_min = 10;
    private const float P_min = 10;
    private float _reduceVal = 10;
    private bool lateInit = false;
    private AgentModel agent;
    private float W_buf => _reduceVal;
    private float R_buf => _reduceVal;
    private float B_buf => _reduceVal;
    private float P_buf => _reduceVal;
    public HodBossBuf() : base(0, UnitBufType.HODBOSS) { }
    public override void Init(UnitModel model)
    {
        base.Init(model);
        if (model is AgentModel)
        {
            agent = model as AgentModel;
        }
        // The reduction starts from HodBossBase._firstReduce, and this call also schedules the
        // calculation.
        SetReduceValue(HodBossBase._firstReduce);
    }

    public override void FixedUpdate()
    {
        if (!lateInit) 
        {
            LateInit();
            lateInit = true;
        }
    }

    private void LateInit() 
    {
        if (agent == null) 
        {
            return;
        }
        // Zeroing first means each recalculation starts from no reduction, and a stat at or below
        // its minimum ends at 0.
        primaryStat.hp = 
        primaryStat.mental = 
        primaryStat.work = 
        primaryStat.battle = 0;
        var default_stat = agent.GetPrimaryStatBuf();
        var R_stat = agent.primaryStat.hp + agent.titleBonus.hp + default_stat.hp;
        var W_stat = agent.primaryStat.mental + agent.titleBonus.mental + default_stat.mental;
        var B_stat = agent.primaryStat.work + agent.titleBonus.work + default_stat.work;
        var P_stat = agent.primaryStat.battle + agent.titleBonus.battle + default_stat.battle;
        if (R_stat > R_min)
        {
            if ((R_stat - R_min) > R_buf)
            {
                // The (int) cast truncates a fractional reduction, so 7.5 becomes 7.
                primaryStat.hp = -(int)R_buf;
            }
            else 
            {
                primaryStat.hp = -(int)(R_stat - R_min);
            }
        }
        if (W_stat > W_min)
        {
            if ((W_stat - W_min) > W_buf)
            {
                primaryStat.mental = -(int)W_buf;
            }
            else
            {
                primaryStat.mental = -(int)(W_stat - W_min);
            }
        }
        if (B_stat > B_min)
        {
            if ((B_stat - B_min) > B_buf)
            {
                primaryStat.work = -(int)B_buf;
            }
            else
            {
                primaryStat.work = -(int)(B_stat - B_min);
            }
        }
        if (P_stat > P_min)
        {
            if ((P_stat - P_min) > P_buf)
            {
                primaryStat.battle = -(int)P_buf;
            }
            else 
            {
                primaryStat.battle = -(int)(P_stat - P_min);
            }
        }
        agent.GetUnit().agentUI.Init(agent);
    }
    public void SetReduceValue(float val) 
    {
        _reduceVal = val;
        // Clearing the flag makes the next FixedUpdate recompute the reductions with the new
        // value.
        lateInit = false;
    }
}
