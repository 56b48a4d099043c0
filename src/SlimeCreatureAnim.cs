/*
 * Connects a SlimeCreature's logic to its animator. Its methods are virtual and AttackEnd is
 * protected, so they are open to override. SetScript stores the logic and builds the Spine
 * optimizer module that Update ticks, without resetting animator parameters. Animation events
 * arrive as OnCalled codes and AttackDamageTimeCalled, which end attacks, play sounds and trigger
 * damage through the logic.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public class SlimeCreatureAnim : CreatureAnimEventCalled
{
    protected SlimeCreature _script;
    SpineOptimizerModule _module;

    public void SetScript(SlimeCreature _script)
    {
        this._script = _script;
        this._module = new SpineOptimizerModule(animator.GetComponent<SkeletonRenderer>(), _script.model);
    }
    private void Update()
    {
        if(_module != null)
            _module.Update();
    }
    public virtual void OnAttackStart()
    {
        // A coin flip picks AttackType 0 or 1 before Attack is set, so the attack transition sees
        // the chosen type.
        int rand = UnityEngine.Random.value < 0.5f ? 0 : 1;
        this.animator.SetInteger("AttackType", rand);
        this.animator.SetBool("Attack", true);

    }

    public virtual void OnMove()
    {
        this.animator.SetBool("Move", true);
    }

    public virtual void OnStop()
    {
        this.animator.SetBool("Move", false);
    }
    public virtual void OnDie()
    {
        this.animator.SetTrigger("Dead");
    }
    protected virtual void AttackEnd()
    {
        _script.OnAttackEnd();
        this.animator.SetBool("Attack", false);
    }
    public override void OnCalled(int i)
    {
        base.OnCalled(i);
        // Code 0 ends the attack. Codes 10 and 11 play the BABY_DEAD and BABY_ATK sounds, each
        // passing 1 as the second argument.
        switch (i)
        {
            case 0:
                AttackEnd();
                break;

            case 10:
                _script.SoundMake(SlimeCreature.SoundKey.BABY_DEAD, 1);
                break;
            case 11:
                _script.SoundMake(SlimeCreature.SoundKey.BABY_ATK, 1);
                break;
        }
    }

    public override void AttackDamageTimeCalled()
    {
        base.AttackDamageTimeCalled();
        _script.OnAttackDamageTimeCalled();
    }

    public virtual bool IsAttacking()
    {
        bool result = false;
        result = this.animator.GetBool("Attack");
        return result;
    }
}
