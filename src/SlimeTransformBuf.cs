/*
 * Turns a worker into a slime child. Construction kills the worker, swaps in the slime death
 * animator and hooks the worker's animation events. The animation then calls OnWorkerAnimCalled,
 * where one event plays the death sound and the other asks the SlimeGirl to spawn a child
 * creature, passing gonnaBeLover.
 */
using UnityEngine;

public class SlimeTransformBuf : UnitBuf
{
    WorkerModel worker;
    SlimeGirl script;
    bool gonnaBeLover;
    public SlimeTransformBuf(WorkerModel worker, SlimeGirl script, bool gonnaBeLover = false)
    {
        this.worker = worker;
        this.script = script;
        this.gonnaBeLover = gonnaBeLover;
        this.duplicateType = BufDuplicateType.ONLY_ONE;
        this.type = UnitBufType.SLIMEGIRL_TRANSFORM;

        // Agent died & change animation animator
        worker.SetInvincible(false);
        worker.Die();
        worker.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.SlimeGirlAgentDead, false);
        worker.GetWorkerUnit().animEventHandler.SetAnimEvent(OnWorkerAnimCalled);
        // An infinite lifetime keeps the buff, and with it the event hook, in place until it is
        // removed elsewhere.
        remainTime = float.PositiveInfinity;
    }

    public void OnWorkerAnimCalled(int i)
    {
        // Event ids other than these two are ignored.
        switch (i)
        {
            case 1000630:
                if (worker == null)
                {
                    return;
                }
                var pos = worker.GetCurrentViewPosition();
                script.SoundMake(SlimeCreature.SoundKey.AGENT_DEAD, pos, 1f);
                break;
            case 1000631:
                // gonnaBeLover is passed on to MakeChildCreature when the child is spawned.
                script.MakeChildCreature(worker, gonnaBeLover);
                break;
        }
    }
}
