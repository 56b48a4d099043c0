/*
 * Connects an Animator-driven Butterfly to its script. The Start methods set Animator parameters,
 * and numbered animation events in OnCalled report attack end, shooting start and skill end back
 * to the script. Update shows the coffin shadow only while idle and ticks the optimizer module
 * that SetScript builds.
 */
using UnityEngine;

public class ButterflyAnim : CreatureAnimScript, IAnimatorEventCalled
{
    public GameObject coffinShadow;

    private Butterfly script;

    private SpineOptimizerModule _module;

    private void Update()
    {
        coffinShadow.SetActive(InDefault());

        if (_module != null)
            _module.Update();
    }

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
        GiveDamage();
    }

    public void CreatureAnimCall(int i, CreatureBase script)
    {
    }

    public void OnCalled()
    {
    }

    /// <summary>
    /// Codes 0 and 2 both end in script.AttackEnd, so an attack and a skill finish the same way.
    /// Other codes do nothing.
    /// </summary>
    public void OnCalled(int i)
    {
        switch (i)
        {
            case 0:
                {
                    AttackEnd();
                    break;
                }

            case 1:
                {
                    StartShooting();
                    break;
                }

            case 2:
                {
                    EndSkill();
                    break;
                }
        }
    }

    public void SetScript(Butterfly script)
    {
        this.script = script;

        _module = new SpineOptimizerModule(
            animator.GetComponent<Spine.Unity.SkeletonRenderer>(),
            script.model
        );
    }

    public void SimpleReset()
    {
    }

    public void SoundMake(string src)
    {
    }

    public void StartSkill()
    {
        animator.SetBool("Skill", true);
    }

    private void EndSkill()
    {
        script.AttackEnd();
    }

    public override bool HasDeadMotion()
    {
        return true;
    }

    public override void PlayDeadMotion()
    {
        animator.SetBool("Dead", true);
    }

    public void StartAttack()
    {
        // The integer Random.Range excludes its upper bound, so Pattern is 0 or 1.
        animator.SetInteger("Pattern", Random.Range(0, 2));
        animator.SetBool("Attack", true);
    }
    private void AttackEnd()
    {
        script.AttackEnd();
    }

    private void GiveDamage()
    {
        script.AttackDamage();
    }

    private void StartShooting()
    {
        script.StartShooting();
    }

    /// <summary>
    /// Idle means none of the Dead, Move, Attack or Skill flags is set.
    /// </summary>
    private bool InDefault()
    {
        return
            !animator.GetBool("Dead") &&
            !animator.GetBool("Move") &&
            !animator.GetBool("Attack") &&
            !animator.GetBool("Skill");
    }
}
