/*
 * A worker put to sleep by Baku (Baku.SleepWorker): it lies where it fell and does nothing. A
 * click on it (OnClick) asks Baku to wake it; Baku marks it invincible while it wakes and lifts
 * that when the wake-up is over, and then the worker is itself again. A sleeper that Baku annoys
 * instead (OnAnnoyed) wakes in a panic, and the sleep ends with it.
 */
public class Uncontrollable_Baku : UncontrollableAction
{
    private WorkerModel model;
    private Baku baku;
    private bool waking;
    private bool annoyed;

    public Uncontrollable_Baku(WorkerModel model, Baku baku)
    {
        this.model = model;
        this.baku = baku;
    }

    public override void Execute()
    {
        if (waking && !model.invincible)
        {
            // Baku has finished waking it.
            model.SetUncontrollableAction(null);
            return;
        }
        if (annoyed && model.IsPanic())
        {
            model.SetUncontrollableAction(null);
            return;
        }
        if (model.GetMovableNode().IsMoving())
        {
            model.GetMovableNode().StopMoving();
        }
    }

    public override bool IsPreferredTouch()
    {
        return true;
    }

    public override void OnClick()
    {
        if (waking || annoyed || model.IsDead())
        {
            return;
        }
        baku.WakeWorker(model);
        waking = model.invincible;
    }

    /// <summary>
    /// Baku has annoyed the sleeper: it will wake in a panic.
    /// </summary>
    public void OnAnnoyed()
    {
        annoyed = true;
    }

    public override void OnStageEnd()
    {
        model.SetInvincible(false);
        model.GetControl();
    }
}
