/*
 * Spore infection from a YoungPrince: for 10 seconds a worker takes 1 to 3 W damage every 2
 * seconds outside elevators and carries a spore particle on its hair. If the worker panics while
 * the prince is in its DEFAULT phase, the prince attracts the worker and the buf ends early.
 * Destroy, used on panic and on death, removes the particle before the base cleanup.
 */
using UnityEngine;

public class YoungPrinceSporeBuf : UnitBuf
{
    private const float tickTime = 2f;
    private const float defaultRemain = 10f;

    private const int _tickDamageMax = 3;
    private const int _tickDamageMin = 1;

    private YoungPrince prince;
    private WorkerModel worker;

    private Timer damageTickTimer = new Timer();

    private GameObject spore;

    public YoungPrinceSporeBuf(YoungPrince yp)
    {
        prince = yp;
        type = UnitBufType.YOUNGPRINCE_SPORE;
        duplicateType = BufDuplicateType.ONLY_ONE;
        damageTickTimer.StartTimer(tickTime);
    }

    /// <summary>
    /// The upper bound of int Random.Range is exclusive, so the +1 is needed for 3 to be possible.
    /// </summary>
    private static int tickDamage =>
        Random.Range(_tickDamageMin, _tickDamageMax + 1);

    public override void Init(UnitModel model)
    {
        base.Init(model);

        remainTime = defaultRemain;

        worker = model as WorkerModel;
        if (worker == null)
            return;

        // Prevents a second particle from being attached if Init runs again on the same buf.
        if (spore == null)
            AttachEffect(worker.GetWorkerUnit().GetHairTransform());
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (worker.IsDead())
            return;
        // Damage is skipped while the holder is in an elevator, and the timer is restarted only
        // after a hit.
        if (damageTickTimer.RunTimer() && !model.GetMovableNode().InElevator())
        {
            model.TakeDamage(new DamageInfo(RwbpType.W, tickDamage));
            damageTickTimer.StartTimer(tickTime);
        }
    }
    public override void OnUnitPanic()
    {
        if (!model.GetMovableNode().InElevator() && !worker.IsDead() && prince.GetPhase() == YoungPrince.YoungPricePhase.DEFAULT)
        {
            prince.Attract(worker);
            Destroy();
        }
    }

    public void AttachEffect(Transform head)
    {
        GameObject newObj = Prefab.LoadPrefab("Effect/Creature/YoungPrince/SporeParticle");

        newObj.transform.SetParent(head);
        newObj.transform.localPosition = Vector3.zero;
        newObj.transform.localScale = Vector3.one;
        newObj.transform.localRotation = Quaternion.identity;

        spore = newObj;
    }

    public override void Destroy()
    {
        // Any failure while removing the particle is swallowed, so base.Destroy always runs.
        try
        {
            RemoveSpore();
        }
        catch (System.Exception)
        {
        }
        base.Destroy();
    }

    public override void OnUnitDie()
    {
        Destroy();
    }

    public void RemoveSpore()
    {
        if (spore != null)
            Object.Destroy(spore);
    }
}
