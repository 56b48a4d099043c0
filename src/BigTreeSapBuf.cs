/*
 * Delayed explosion carried by a unit: 20 seconds after Init the holder bursts, killing a worker
 * holder and dealing 30 W damage to targetable units near it on the same passage. An agent holder
 * first plays a two-second invincible suicide animation timed by _explosionTimer, while other
 * holders explode at once. OnDestroy triggers a pending explosion early, so removing the buf
 * during the animation does not skip it.
 */
using UnityEngine;

public class BigTreeSapBuf : UnitBuf
{
    private float _remainExplodeTime;
    private const float _explodeDamage = 30f;
    /// <summary>
    /// Compared against MovableObjectNode.GetDistance between the holder and each entered target.
    /// </summary>
    private float _range = 20f;
    private Timer _explosionTimer = new Timer();

    public BigTreeSapBuf()
    {
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        // The countdown starts in Init, so it runs from the moment the buf is applied.
        _remainExplodeTime = 20f;
    }

    public override void FixedUpdate()
    {
        _remainExplodeTime -= Time.deltaTime;
        if (_explosionTimer.started)
        {
            if (_explosionTimer.RunTimer())
            {
                (model as AgentModel).SetInvincible(false);
                Explode();
            }
        }
        else if (_remainExplodeTime <= 0f)
        {
            // A huge value keeps this branch from firing again; for agents the timer branch
            // handles the following ticks.
            _remainExplodeTime = 100000;
            PrepareExplode();
        }
    }

    #region EXPLOSION

    private void PrepareExplode()
    {
        if (model is AgentModel agent)
        {
            _explosionTimer.StartTimer(2f);
            agent.LoseControl();
            agent.SetInvincible(true);
            agent.SetWorkerFaceType(WorkerSprite.WorkerFaceType.PANIC);
            agent.workerAnimator.SetBool("UniqueDead", true);
            agent.workerAnimator.SetBool("Panic", true);
            agent.workerAnimator.SetTrigger("Suicide");
        }	
        else
        {
            Explode();
        }
    }

    private void Explode()
    {
        PassageObjectModel passage = model.GetMovableNode().GetPassage();
        // Off any passage no one is killed or damaged, but the buf is still destroyed.
        if (passage != null)
        {
            WorkerModel worker = model as WorkerModel;
            if (worker != null)
            {
                worker.Die();
                MakeExplodeEffect(worker, 1f);
            }

            foreach (MovableObjectNode movableObjectNode in passage.GetEnteredTargetsAsArray())
            {
                UnitModel unit = movableObjectNode.GetUnit();
                if (unit == null)
                {
                    continue;
                }

                if (!unit.IsAttackTargetable())
                {
                    continue;
                }

                // Example: a target at distance 15 with _range 20 takes 30 W damage, while one at
                // distance 20 does not.
                if (MovableObjectNode.GetDistance(model.GetMovableNode(), movableObjectNode) < _range)
                    unit.TakeDamage(new DamageInfo(RwbpType.W, _explodeDamage));
            }
        }

        Destroy();
    }

    #endregion

    public override void OnStageRelease()
    {
        WorkerModel worker = model as WorkerModel;
        if (worker != null && !worker.IsDead())
            worker.Die();
        base.OnStageRelease();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (_explosionTimer.started)
        {
            _explosionTimer.StopTimer();
            (model as AgentModel).SetInvincible(false);
            Explode();
        }
    }

    public void MakeExplodeEffect(WorkerModel target, float size)
    {
        ExplodeGutEffect gut = null;

        WorkerUnit unit = target.GetWorkerUnit();
        if (unit == null)
        {
            return;
        }

        // Gore is spawned only if the manager supplies an effect; the unit's object is hidden
        // either way.
        if (ExplodeGutManager.instance.MakeEffects(unit.gameObject.transform.position, ref gut))
        {
            gut.particleCount = Random.Range(3, 9);
            gut.ground = target.GetMovableNode().GetCurrentViewPosition().y;
            float rangeTop = 0f;
            float rangeBot = 0f;
            gut.SetEffectSize(size);
            gut.Shoot(ExplodeGutEffect.Directional.CENTRAL, null);
            if (target.GetMovableNode().GetPassage() != null)
            {
                target.GetMovableNode().GetPassage().GetVerticalRange(ref rangeTop, ref rangeBot);
                gut.SetCurrentPassage(target.GetMovableNode().GetPassage());
            }
        }

        unit.gameObject.SetActive(false);
    }
}
