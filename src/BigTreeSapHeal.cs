/*
 * Timed heal: on Init the holder is restored to full HP. For the next 60 seconds it then regains a
 * random 9 to 11 HP every second while alive. The tick timer is started in the constructor and
 * restarted in Heal after each tick.
 */
using UnityEngine;

/// <summary>
/// 악취를 머금은 나무수액에 의해 체력을 회복시키는 버프
/// </summary>
public class BigTreeSapHeal : UnitBuf
{
    private const float healTickTime = 1f;
    private const float _healTickValueMin = 9f;
    private const float _healTickValueMax = 11f;
    private const float _remainTime = 60f;
    private WorkerModel worker;
    private Timer healTickTimer = new Timer();

    public BigTreeSapHeal(WorkerModel worker)
    {
        type = UnitBufType.BIG_TREE_SAP_HEAL;
        duplicateType = BufDuplicateType.ONLY_ONE;
        healTickTimer.StartTimer(healTickTime);
        this.worker = worker;
    }

    private static float healTickValue =>
        Random.Range(_healTickValueMin, _healTickValueMax);

    public override void Init(UnitModel model)
    {
        base.Init(model);
        remainTime = _remainTime;
        // A worker passed to the constructor takes precedence over the model. A non-worker gets
        // its HP set directly and never receives ticks, since FixedUpdate returns early.
        if (worker == null)
            worker = model as WorkerModel;
        if (worker != null)
            worker.RecoverHP(worker.maxHp);
        else
            model.hp = model.maxHp;
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (worker == null)
            return;
        if (worker.IsDead())
            return;
        // Restarts a stopped timer so that ticks resume.
        if (!healTickTimer.started)
            healTickTimer.StartTimer(healTickTime);
        if (healTickTimer.RunTimer())
            Heal();
    }

    private void Heal()
    {
        if (worker == null)
        {
            return;
        }

        float healValue = healTickValue;
        healTickTimer.StartTimer(healTickTime);

        worker.RecoverHP(healValue);
    }
}
