/*
 * Animates the Machine Dawn ordeal creature: the event handler routes damage, attack-end, blood
 * and finish events here, and each goes on to MachineDawn, with a one-shot sound for blood and
 * finish. A default machine sound starts in Awake and follows the attack cycle: halted when an
 * attack begins, restarted when it ends, stopped for good on death.
 */
using Spine.Unity;
using UnityEngine;

public class MachineDawnAnim : CreatureAnimEventCalled
{
    private MachineDawn script;

    public MachineDawnAnimEventHandler animEventHandler;

    private SoundEffectPlayer _defaultSound;

    private SpineOptimizerModule _module;

    protected override void Awake()
    {
        // Handlers are registered in Awake, before SetScript, but they call script, so SetScript
        // must run before any of these events fire.
        base.Awake();

        animEventHandler.SetDamageEvent(AttackDamageTimeCalled);
        animEventHandler.SetAttackEndEvent(AttackEnd);
        animEventHandler.SetBloodEvent(Blood);
        animEventHandler.SetFinishEvent(Finish);

        _defaultSound = SoundEffectPlayer.Play("Ordeal/MachineDawn/Machine_Default", transform);
    }

    public void SetScript(MachineDawn script)
    {
        this.script = script;
        _module = new SpineOptimizerModule(
            animator.GetComponent<SkeletonRenderer>(),
            script.model,
            1f);
    }

    void Update()
    {
        if (this._module != null)
        {
            this._module.Update();
        }
    }

    public override void AttackDamageTimeCalled()
    {
        script.model.OnGiveDamageByWeapon();
    }

    public override void Attack()
    {
        animator.SetBool("Attack", true);

        if (_defaultSound != null)
        {
            _defaultSound.Halt();
        }
    }

    /// <summary>
    /// Clears Attack and fires AttackEnd, then ends the model's attack cycle and restarts the
    /// default sound halted in Attack.
    /// </summary>
    public void AttackEnd()
    {
        animator.SetBool("Attack", false);
        animator.SetTrigger("AttackEnd");
        script.model.OnEndAttackCycle();

        if (_defaultSound != null)
        {
            _defaultSound.ReStart();
        }
    }

    /// <summary>
    /// Ends the cycle like AttackEnd but plays Kill instead and leaves the default sound halted.
    /// </summary>
    public void KillMotion()
    {
        animator.SetBool("Attack", false);
        animator.SetTrigger("Kill");
        script.model.OnEndAttackCycle();
    }

    public void Blood()
    {
        script.BloodEffect();
        SoundEffectPlayer.PlayOnce("Ordeal/MachineDawn/Machine_Blood", transform.position);
    }

    public void Finish()
    {
        script.FinishEffect();
        SoundEffectPlayer.PlayOnce("Ordeal/MachineDawn/Machine_Finish", transform.position);
    }

    #region Death

    public override bool HasDeadMotion()
    {
        return true;
    }

    public override void PlayDeadMotion()
    {
        // 공격에 대한 이벤트 정지
        AttackEnd();
        // AttackEnd above also restarts the default sound, so it is then stopped and cleared
        // below, leaving nothing to resume.
        animator.SetBool("IsDead", true);

        if (_defaultSound != null)
        {
            _defaultSound.Stop();
            _defaultSound = null;
        }
    }

    #endregion
}
