/*
 * Maps Helper script requests onto animator parameters and routes animator events back to the
 * script. Integer events 0 and 1 choose between an occasional alternate idle and the wake-up-ended
 * notice. SoundMake plays a transform sound only when the animator's Transform value matches that
 * string's case, so a sound event from any other transform is ignored.
 */
using UnityEngine;

public class HelperAnim : CreatureAnimScript, IAnimatorEventCalled {
    private Helper script;

    public void SetScript(Helper script) {
        this.script = script;
    }

    public void SimpleReset() {
    }

    public override void Move() {
        animator.SetBool("Move", true);
    }

    public override void Stop() {
        animator.SetBool("Move", false);
    }

    void Kill() {
        animator.SetInteger("Kill", 1);
    }

    void Attract() {
        animator.SetBool("Attract", true);
    }

    public void PrepareAttack() {
        animator.SetBool("Attack", true);
    }

    public void AfterAttack() {
        animator.SetBool("AttackRun", true);
    }

    public void WakeUp() {
        animator.SetBool("WakeUp", true);
    }

    public void IdleAlterAnim() {
        animator.SetBool("IdleAlter", true);
    }

    public void SetSpinSpeed(float val) {
        // Spin takes its sign from Direction, so the facing set by SetDirection decides it. A
        // speed of 0.5 while facing left (Direction -1) gives -0.5.
        animator.SetFloat("Spin", val * animator.GetFloat("Direction"));
    }

    public void SetSpinSpeed() {
        // Same as SetSpinSpeed(0.1f).
        animator.SetFloat("Spin", 0.1f * animator.GetFloat("Direction"));
    }

    public void SetDirection(bool isRight) {
        float dir = isRight ? 1 : -1;
        animator.SetFloat("Direction", dir);
    }

    public void TransformState(int state) {
        // Sets both the flag and the target state index; IsTransform reads the flag back.
        animator.SetBool("IsTransform", true);
        animator.SetInteger("Transform", state);
    }

    public void OnCalled() {
        script.AfterDown();
    }

    public void OnCalled(int i) {
        // Any other value is ignored.
        switch (i) {
            case 0:
                CheckAlterIdle();
                break;
            case 1:
                script.OnWakeUpEnded();
                break;
        }
    }

    public void AgentReset() {

    }

    public void AnimatorEventInit() {

    }

    public void CreatureAnimCall(int i, CreatureBase script) {
    }

    public void AttackCalled(int i) {
        // The event integer is passed straight to GetTransformKey as the transform index.
        script.Unit.PlaySound(Helper.HelperSoundKey.GetTransformKey(i));
    }

    public void AttackDamageTimeCalled() {
    }

    public void SoundMake(string src) {
        // transTo1 and trans3To2 play only when Transform is 0, and trans1To2 and transTo3 only
        // when it is 2. Unknown strings do nothing.
        switch (src) {
            case "spark":
                script.MakeSparkSound();
                break;
            case "transTo1":
                if (animator.GetInteger("Transform") == 0) {
                    Debug.Log("Transform from 2 to 1");
                    script.Unit.PlaySound(Helper.HelperSoundKey.GetTransformKey(0));
                }
                break;
            case "trans3To2":
                if (animator.GetInteger("Transform") == 0) {
                    Debug.Log("Transform from 3 to 2");
                    script.Unit.PlaySound(Helper.HelperSoundKey.GetTransformKey(1));
                }
                break;
            case "trans1To2":
                if (animator.GetInteger("Transform") == 2) {
                    Debug.Log("Transform from 1 to 2");
                    script.Unit.PlaySound(Helper.HelperSoundKey.GetTransformKey(1));
                }
                break;
            case "transTo3":
                if (animator.GetInteger("Transform") == 2) {
                    Debug.Log("Transform from 2 to 3");
                    script.Unit.PlaySound(Helper.HelperSoundKey.GetTransformKey(2));
                }
                break;
        } 
    }

    public void CheckAlterIdle() {
        // The integer Range excludes its upper bound, giving 0, 1 or 2. The alternate idle
        // therefore fires on about one call in three.
        int res = Random.Range(0, 3);
        if (res == 0) {
            IdleAlterAnim();
        }
    }

    public bool IsTransform() {
        return animator.GetBool("IsTransform");
    }

    public bool IsReadyToAttack() {
        return animator.GetBool("ReadyToAttack");
    }

    public void SetReadyToAttackFalse() {
        animator.SetBool("ReadyToAttack", false);
    }

    public override void ResetAnimator() {
        animator.SetTrigger("Reset");
    }
}
