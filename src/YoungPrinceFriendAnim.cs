/*
 * Forwards the friend's animation events to its script and drives the Attack, AttackType and Move
 * parameters.
 */
using UnityEngine;

public class YoungPrinceFriendAnim : CreatureAnimEventCalled
{
    public YoungPrinceFriend script;
    public GameObject Center;

    public void SetScript(YoungPrinceFriend script)
    {
        this.script = script;
        // The center object is enlarged to 1.8 in x and y whenever a script is attached.
        Center.transform.localScale = new Vector3(1.8f, 1.8f, 1f);
    }

    public override void OnCalled(int i)
    {
        base.OnCalled(i);
        // Index 0 ends the attack and index 1 triggers smash damage; any other index runs only the
        // base handling.
        switch (i)
        {
            case 0:
                AttackEnd();
                break;
            case 1:
                SmashDamageTimeCalled();
                break;
        }
    }
    
    public override void AttackDamageTimeCalled()
    {
        base.AttackDamageTimeCalled();
        script.OnAttackDamageTimeCalled();
    }

    private void SmashDamageTimeCalled()
    {
        script.OnSmashDamageTimeCalled();
    }

    public void OnAttackStart(int attackType)
    {
        animator.SetInteger("AttackType", attackType);
        animator.SetBool("Attack", true);
    }

    private void AttackEnd()
    {
        // The script learns of the end before the Attack bool clears, so IsAttacking still reads
        // true inside that callback.
        script.OnAttackEnd();
        animator.SetBool("Attack", false);
    }


    public bool IsAttacking()
    {
        return animator.GetBool("Attack");
    }

    public void OnMove()
    {
        animator.SetBool("Move", true);
    }

    public void OnStop()
    {
        animator.SetBool("Move", false);
    }
}
