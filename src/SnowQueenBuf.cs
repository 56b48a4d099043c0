/*
 * Records an agent's base max HP and max mental in Init and writes them back in OnDestroy, undoing
 * any change made to those values while the buff is active. Init must run before OnDestroy.
 */
using UnityEngine;

public class SnowQueenBuf : UnitBuf
{
    private SnowQueen _snowQueen;
    private AgentModel _agentModel;
    private int defaultMaxHp;
    private int defaultMaxMental;
    private readonly int BUF_CONSTANT = 8;
    public SnowQueenBuf(SnowQueen sq)
    {
        _snowQueen = sq;
        this.type = UnitBufType.SNOWQUEEN_FIRSTKISS;
        this.duplicateType = BufDuplicateType.ONLY_ONE;
    }

    public override void FixedUpdate()
    {
   
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        // The model must be an AgentModel. Otherwise the cast yields null and the next line
        // throws.
        _agentModel = model as AgentModel;
        defaultMaxHp = _agentModel.baseMaxHp;
        defaultMaxMental = _agentModel.baseMaxMental;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        _agentModel.baseMaxHp = defaultMaxHp;
        _agentModel.baseMaxMental = defaultMaxMental;
    }
}
