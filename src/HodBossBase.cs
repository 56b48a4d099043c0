/*
 * Hod's core suppression: every agent of the day is weakened (HodBossBuf: each stat lowered, none
 * below 10). The weakening starts at _firstReduce and grows by reducePerLevel with each rise of the
 * qliphoth overload level; it ends with the suppression.
 */
using System.Collections.Generic;

public class HodBossBase : SefiraBossBase
{
    public const float _firstReduce = 10f;
    public const float reducePerLevel = 5f;

    private List<HodBossBuf> _bufs = new List<HodBossBuf>();

    public HodBossBase() : base(SefiraEnum.HOD)
    {
    }

    private float ReduceValue
    {
        get { return _firstReduce + reducePerLevel * (QliphothOverloadLevel - 1); }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        foreach (AgentModel agent in AgentManager.instance.GetAgentList())
        {
            if (agent.IsDead() || agent.HasUnitBuf(UnitBufType.HODBOSS))
            {
                continue;
            }
            HodBossBuf buf = new HodBossBuf();
            agent.AddUnitBuf(buf);
            _bufs.Add(buf);
        }
        SetReduceValue();
    }

    public override void OnOverloadActivated(int currentLevel)
    {
        SetReduceValue();
    }

    private void SetReduceValue()
    {
        foreach (HodBossBuf buf in _bufs)
        {
            buf.SetReduceValue(ReduceValue);
        }
    }

    public override void OnStageRelease()
    {
        foreach (HodBossBuf buf in _bufs)
        {
            if (buf.model != null)
            {
                buf.model.RemoveUnitBuf(buf);
            }
        }
        _bufs.Clear();
        base.OnStageRelease();
    }
}
