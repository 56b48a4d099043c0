/*
 * Relays the strait jacket's transform animations: gameplay sets the Transform, Reverse or Return
 * bools, and animation events 0 and 1 report the end of the transform and of its reversal to the
 * script. At the attack's damage frame it deals weapon damage, spawns a hit effect at attackHitPos
 * and plays the hit sound.
 */
using UnityEngine;

public class StraitJacketAnim : CreatureAnimEventCalled
{
    private StraitJacket script;

    public GameObject attackHitPos;

    public void SetScript(StraitJacket script)
    {
        this.script = script;
    }

    public override void OnCalled(int i)
    {
        switch (i)
        {
            case 0:
                OnTransformEnd();
                break;
            case 1:
                OnTransformReturnEnd();
                break;
        }
    }

    public void StartTransform()
    {
        animator.SetBool("Transform", true);
    }

    public void StartReturnTransform()
    {
        animator.SetBool("Reverse", true);
    }

    public void OnSuppressed()
    {
        animator.SetBool("Return", true);
    }

    public void OnTransformEnd()
    {
        script.OnTransformEnd();
    }

    public void OnTransformReturnEnd()
    {
        script.OnTransformReturnEnd();
    }

    public override void AttackDamageTimeCalled()
    {
        script.model.OnGiveDamageByWeapon();
        GameObject hitObj = script.MakeEffectGlobalPos("Effect/Creature/StraitJacket/JacketHit", attackHitPos.transform.position);
        hitObj.transform.localScale = new Vector3(1f, 1f, 1f);
        // The hit effect gets unit scale and a fixed tilted rotation whatever the creature's
        // facing.
        hitObj.transform.localRotation = Quaternion.Euler(60, 180, 0);
        script.MakeSound("hit");
    }

    public override void SoundMake(string src)
    {
        script.MakeSound(src);
    }

}
