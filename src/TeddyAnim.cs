/*
 * Turns the bear's animation events into kill steps on the script's last agent; SetScript must run
 * first, and every other interface member is empty.
 */
using UnityEngine;
using UnityEngine.Audio;

using Spine.Unity;

public class TeddyAnim : CreatureAnimScript, IAnimatorEventCalled
{
    #region private variable
    HappyTeddy script;
    #endregion

    #region public API
    public void SetScript(HappyTeddy script)
    {
        this.script = script;
    }
    #endregion

    #region interface IAnimatorEventCalled implementation
    public void AgentReset()
    {
    }

    public void AnimatorEventInit()
    {
    }

    public void AttackCalled(int i)
    {
    }

    public void AttackDamageTimeCalled()
    {
    }

    public void CreatureAnimCall(int i, CreatureBase script)
    {
    }

    public void OnCalled()
    {
    }

    
    public void OnCalled(int i)
    {
        // Without a script or a held agent the event is dropped.
        if (script == null)
            return;
        if (script.lastAgent == null)
            return;

        // Each event clears invincibility first; event 0 runs the kill moment, and event 1 kills
        // the agent and releases it so later events return early.
        script.lastAgent.invincible = false;
        switch (i)
        {
            case 0:
                script.KillMoment();
                break;
            case 1:
                script.lastAgent.Die();
                script.lastAgent = null;
                break;
        }
    }

    public void SimpleReset()
    {
    }

    public void SoundMake(string src)
    {
    }

    public void TakeDamageAnim(int isPhysical)
    {
    }

    #endregion

    void SpecialAttack()
    {
        animator.SetInteger("AttackType", 2);
    }
}
