/*
 * Connects the Little Witch monster's animator to LittleWitchMonster: methods set the Attack and
 * Dead triggers, and animation events call back to ready movement, end attacks, and apply weapon
 * damage with a hit sound. SetScript must run before any event, since Script is unset until then.
 */
using Spine.Unity;
using UnityEngine;

public class LittleWitchMonsterAnim : CreatureAnimEventCalled
{
    private LittleWitchMonster _script;

    private SpineOptimizerModule _module;

    public LittleWitchMonster Script
    {
        get
        {
            return _script;
        }
    }

    /// <summary>
    /// Random.Range with ints excludes the maximum, so each read gives 0 or 1, a fresh value every
    /// time.
    /// </summary>
    int _randAttackType
    {
        get
        {
            return Random.Range(0, 2);
        }
    }

    public void SetScript(LittleWitchMonster script)
    {
        _script = script;
        _module = new SpineOptimizerModule(
            animator.GetComponent<SkeletonRenderer>(),
            script.model,
            1f);
    }

    void Update()
    {
        if (_module != null)
        {
            _module.Update();
        }
    }

    public void OnReadyToMove()
    {
        Script.OnReadyToMove();
    }

    /// <summary>
    /// Only event 0 is handled; other numbers are ignored.
    /// </summary>
    public override void OnCalled(int i)
    {
        switch (i)
        {
            case 0:
                OnReadyToMove();
                break;
            default:
                break;
        }
    }

    public void OnSuppressed()
    {
        animator.SetTrigger("Dead");
    }

    /// <summary>
    /// AttackType is set in the same call as the trigger, so the animator sees both at its next
    /// evaluation.
    /// </summary>
    public void OnAttack(int type)
    {
        animator.SetTrigger("Attack");
        animator.SetInteger("AttackType", type);
    }

    public override void Attack()
    {
        Script.AnimscriptAttack();
    }

    public void OnAttackEnd()
    {
        Script.AttackEnd();
    }

    public override void AttackCalled(int i)
    {
        switch (i)
        {
            case 0:
                OnAttackEnd();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Runs at the damage frame of the attack: damage goes through ModelCasted, then the hit sound
    /// plays.
    /// </summary>
    public override void AttackDamageTimeCalled()
    {
        Script.ModelCasted.OnGiveDamageByWeapon();
        Script.MakeSound(LittleWitchMonster.HitSound);
    }
}
