/*
 * Tiphereth's core suppression: the Tiphereth core stands in the department's centre, out of
 * reach, and with each rise of the qliphoth overload level it takes energyDrain of the energy
 * gathered so far and its phase grows (one phase every two levels, up to 3).
 */
using System.Collections.Generic;
using UnityEngine;

public class TipherethBossBase : SefiraBossBase
{
    public const float energyDrain = 0.1f;

    private TipherethCoreScript _core;

    public TipherethBossBase(SefiraEnum sefira) : base(sefira)
    {
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        Dictionary<string, DefenseInfo> defense = new Dictionary<string, DefenseInfo>();
        defense.Add("1", MakeDefense(0f));
        _core = MakeCore("TipherethCoreScript", "TipherethCore", 1000, 0f, defense, Sefira.sefiraPassage.centerNode).script as TipherethCoreScript;
        _core.bossBase = this;
        _core.OnStageStart();
    }

    public override void OnOverloadActivated(int currentLevel)
    {
        EnergyModel.instance.SubEnergy(EnergyModel.instance.GetEnergy() * energyDrain);
        _core.SetPhase(Mathf.Clamp((currentLevel - 1) / 2, 0, 3));
    }
}
