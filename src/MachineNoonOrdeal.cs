/// <summary>
/// The noon machine ordeal: two machines on random nodes of the hallways and department rooms of
/// each opened department.
/// </summary>
public class MachineNoonOrdeal : MachineOrdeal
{
    private const int _spawnPerSefira = 2;

    public MachineNoonOrdeal()
    {
        _ordealName = "machine_noon";
        level = OrdealLevel.NOON;
        SetRiskLevel(RiskLevel.HE);
        OrdealColor = _color;
    }

    public override void OnOrdealStart()
    {
        base.OnOrdealStart();
        foreach (Sefira sefira in PlayerModel.instance.GetOpenedAreaList())
        {
            for (int i = 0; i < _spawnPerSefira; i++)
            {
                MapNode node = GetRandomNode(sefira, PassageType.HORIZONTAL, PassageType.DEPARTMENT);
                if (node != null)
                {
                    MakeOrdealCreature(level, node);
                }
            }
        }
    }
}
