/// <summary>
/// The dawn circus ordeal: two clowns on random nodes of the department rooms of each opened
/// department.
/// </summary>
public class CircusDawnOrdeal : CircusOrdeal
{
    private const int _spawnPerSefira = 2;

    public CircusDawnOrdeal()
    {
        _ordealName = "circus_dawn";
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
                    MakeOrdealCreature(level, node);
                }
            }
        }
    }
}
