/// <summary>
/// When the wave starts, makes its one unit at the centre node of the main corridor of the
/// department named Yesod, at ALEPH risk.
/// </summary>
public class MachineMidnightOrdeal : MachineOrdeal
{
	protected OrdealCreatureModel _ordealCreature;

	public MachineMidnightOrdeal() {
		_ordealName = "machine_midnight";
		level = OrdealLevel.MIDNIGHT;
		SetRiskLevel(global::RiskLevel.ALEPH);
		OrdealColor = _color;
	}

	public override void OnOrdealStart()
	{
		base.OnOrdealStart();
		// select spawn point
		Sefira sefira = SefiraManager.instance.GetSefira("Yesod");
		this.MakeOrdealCreature(level, sefira.sefiraPassage.centerNode);
	}
}
