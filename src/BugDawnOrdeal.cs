/// <summary>
/// The dawn bug ordeal: three bugs on random nodes of the department rooms of each opened
/// department.
/// </summary>
public class BugDawnOrdeal : BugOrdeal
{
    private const int _spawnPerSefira = 3;

    public BugDawnOrdeal()
    {
        _ordealName = "bug_dawn";
        level = OrdealLevel.DAWN;
        SetRiskLevel(RiskLevel.TETH);
    }

    public override void OnOrdealStart()
    {
        base.OnOrdealStart();
        foreach (Sefira sefira in PlayerModel.instance.GetOpenedAreaList())
        {
            for (int i = 0; i < _spawnPerSefira; i++)
            {
                MapNode node = GetRandomNode(sefira, PassageType.DEPARTMENT);
                if (node != null)
                {
                    MakeOrdealCreature(level, node, null, new UnitDirection[] { i % 2 == 0 ? UnitDirection.LEFT : UnitDirection.RIGHT });
                }
            }
        }
    }
}
