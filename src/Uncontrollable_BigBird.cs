/*
 * Holds a worker lured by the BigBird or by its boss form. Both constructors take control away and
 * switch to the BigBird death animator with a unique face. The boss form also attaches an attract
 * effect to the worker. Each tick the worker is redirected toward the bird. On removal or death,
 * the animator, the creature's hold on the worker and the effect are released.
 */
using System;
using UnityEngine;

public class Uncontrollable_BigBird : UncontrollableAction
{
    private const float deadSceneRange = 2.5f;
    private WorkerModel model;
    private BigBird script;
    private BossBird bossScript;

    private GameObject bossEffect;

    public Uncontrollable_BigBird(WorkerModel model, BigBird script)
    {
        this.model = model;
        this.script = script;
        model.LoseControl();
        model.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.BigBirdAgentDead, false);
    }

    public Uncontrollable_BigBird(WorkerModel model, BossBird bossScript)
    {
        this.model = model;
        this.bossScript = bossScript;
        bossEffect = AttachBossEffect();
        model.LoseControl();
        model.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.BigBirdAgentDead, false);

    }

    public override void Execute()
    {
        if(script != null)
        {
            try
            {
                // Each tick cancels the current action and re-routes the worker to a point in
                // front of the bird, so the worker follows the bird as it moves. The distance
                // scales with the bird's scale: at 0.8 it is 2.5 * 0.8 = 2.
                UnitDirection dir = script.model.GetDirection();
                float salary = script.model.GetMovableNode().currentScale;
                model.StopAction();
                MovableObjectNode node = script.movable.GetSideMovableNode(dir, deadSceneRange * salary);
                if (node != null)
                {
                    model.MoveToMovable(node);
                }
                else
                {
                    // With no node at that side, the worker heads for the bird's own position.
                    model.MoveToMovable(script.movable);
                }
            }
            catch(Exception e)
            {
                Debug.LogError(e);
            }
        }
        else if(bossScript != null)
        {
            MapNode node = bossScript.model.GetCurrentNode();
            model.StopAction();
            if (node != null)
            {
                model.MoveToNode(node);
            }
            // Reaching the boss's passage wakes the worker.
            if(model.GetMovableNode().currentPassage == bossScript.currentPassage)
            {
                bossScript.WakeUpWorker(model);
            }
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // The default animator is restored only while the Dead flag is unset, so a death animation
        // stays on.
        if (!model.workerAnimator.GetBool("Dead"))
        {
            model.GetWorkerUnit().animChanger.ChangeAnimator();
        }
        if (bossEffect != null)
        {
            GameObject.Destroy(bossEffect);
            bossEffect = null;
        }
    }

    public override void OnDie()
    {
        if (script != null)
        {
            // The attract is cancelled only while the Dead flag is not yet set.
            if (!model.workerAnimator.GetBool("Dead"))
            {
                script.CancelAttract(model);
            }
        }
        if(bossScript != null)
        {
            bossScript.WakeUpWorker(model);
        }
        if(bossScript != null)
        {
            bossScript.OnWorkerWakeUp(model);
        }
        if (bossEffect != null)
        {
            GameObject.Destroy(bossEffect);
            bossEffect = null;
        }
    }

    private GameObject AttachBossEffect()
    {
        GameObject result = Prefab.LoadPrefab("Effect/Creature/BigBird/BigBirdAttractEffect_Small");
        // Parented to the worker's unit at zero offset, so the effect moves with the worker.
        result.transform.SetParent(model.GetWorkerUnit().transform);
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = Vector3.one;
        result.transform.localRotation = Quaternion.identity;
        return result;
    }
}
