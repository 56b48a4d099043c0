/*
 * Animates a creature that cries, moves and, during a sacrifice, picks up a worker and eats it.
 * StartSacrifice stores the worker, and animation events then arrive as OnCalled codes. Code 1
 * attaches the worker so that Update pins it to the pick point every frame; code 3 spawns the
 * victim effects; code 2 reports success and drops the worker; code 4 finishes eating. Update also
 * consumes the ToDef flag and tells the script once.
 */
using UnityEngine;

public class NamelessFetusAnim : CreatureAnimScript, IAnimatorEventCalled
{
    private NamelessFetus script;

    public GameObject pickPoint;

    /// <summary>
    /// Set by StartSacrifice and cleared by Eat; Pick, PosCalc and Disappear dereference it, so
    /// they must happen between those two calls.
    /// </summary>
    private WorkerUnit unit;

    private bool attached = false;

    public void SetScript(NamelessFetus fetus)
    {
        script = fetus;
    }

    public void StartCrying()
    {
        animator.SetBool("Cry", true);
    }

    public void forcelyStopCrying() // FetusState 전이 때문에 애니메이션을 강제로 멈춰야 할 때 사용
    {
        animator.SetBool("Cry", false);
    }

    public void StartSacrifice(WorkerUnit targetUnit)
    {
        animator.SetBool("Sacrifice", true);
        unit = targetUnit;
    }


    // Update is called once per frame
    void Update()
    {
        if (attached)
            PosCalc();
        if (animator.GetBool("ToDef"))
        {
            script.OnAnimReseted();
            // Clearing the flag right after the callback means OnAnimReseted runs once each time
            // ToDef becomes true.
            animator.SetBool("ToDef", false);
        }
    }

    //AnimEvent
    private void Pick()
    {
        attached = true;

        // Sets Arrived on the captured worker's own animator at the moment it is attached.
        unit.workerModel.workerAnimator.SetBool("Arrived", true);
    }

    private void Eat()
    {
        script.OnSacrificeSuccess();

        attached = false;

        unit = null;
    }

    private void PosCalc()
    {
        // Runs every frame while the worker is attached, writing the pick point's world position
        // into the worker's world position.
        unit.transform.position = pickPoint.transform.position; 
    }

    public override void Move()
    {
        animator.SetBool("Move", true);
    }

    public override void Stop()
    {
        animator.SetBool("Move", false);
    }

    private void Disappear()
    {
        script.MakeExplodeEffect(unit.workerModel, 1f);
        script.MakeEffectGlobalPos("Effect/Creature/NamelessFetus/FetusVictimEffect", unit.transform.position);
        script.OnPrevEat();
    }

    private void Kill()
    {
        animator.SetInteger("Kill", 1);
    }

    private void Attract()
    {
        animator.SetBool("Attract", true);
    }

    // Implementation of AnimatorEventCalled
    public void OnCalled()
    {
    }

    public void OnCalled(int i)
    {
        switch(i)
        {
            case 1:
                Pick();
                break;
            case 2:
                Eat();
                break;
            case 3:
                Disappear();
                break;
            case 4:
                // Also detaches the worker, so it stops following even when code 2 did not come
                // first.
                script.FinishEating();
                attached = false;
                break;
            default:
                break;
        }
    }

    public void AgentReset()
    {
    }

    public void SimpleReset()
    {
    }

    public void AnimatorEventInit()
    {
    }

    public void CreatureAnimCall(int i, CreatureBase script)
    {
    }

    public void AttackCalled(int i)
    {
    }

    public void AttackDamageTimeCalled()
    {
    }

    public void SoundMake(string src)
    {
    }
}
