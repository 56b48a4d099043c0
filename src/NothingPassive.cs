/*
 * A buff that never expires and, from FixedUpdate, calls the linked Nothing script's Heal once
 * every healFreq seconds, restarting its timer after each firing.
 */
using UnityEngine;
using UnityEngine.UI;

public class NothingPassive : UnitBuf
{
    private const float healFreq = 1;

    private Nothing script;

    private Timer healTimer = new Timer();

    public NothingPassive(Nothing script)
    {
        this.script = script;
        type = UnitBufType.NOTHING_PASSIVE;
        duplicateType = BufDuplicateType.ONLY_ONE;
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        // Set after base.Init so this infinite value is the one that stays, keeping the buff from
        // running out.
        remainTime = float.PositiveInfinity;
        healTimer.StartTimer(healFreq);
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (healTimer.RunTimer())
        {
            Heal();
        }
    }

    private void Heal()
    {
        healTimer.StartTimer(healFreq);
        script.Heal();
    }
}
