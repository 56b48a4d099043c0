/// <summary>
/// The dawn ordeal from outside: two creatures on random nodes of the department rooms of each
/// opened department.
/// </summary>
public class OutterGodDawnOrdeal : OutterGodOrdeal
{
    private const int _spawnPerSefira = 2;

    public OutterGodDawnOrdeal()
    {
        _ordealName = "outtergod_dawn";
        level = OrdealLevel.DAWN;
        SetRiskLevel(RiskLevel.TETH);
        SetColor();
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
