/*
 * Animates a CensoredChild through Animator flags and passes attack damage, attack end and birth
 * events on to its script. SetScript gives each child a random size and builds the optimizer
 * module that Update ticks.
 */
using UnityEngine;

public class CensoredChildAnim : CreatureAnimEventCalled
{
    public GameObject center;

    private CensoredChild script;

    private SpineOptimizerModule _module;

    public void SetScript(CensoredChild script)
    {
        this.script = script;
        // A uniform scale is drawn once per call from 0.5 to 0.7, so the children differ in size.
        center.transform.localScale = Vector3.one * Random.Range(0.5f, 0.7f);

        _module = new SpineOptimizerModule(
            animator.GetComponent<Spine.Unity.SkeletonRenderer>(),
            script.model
        );
    }

    private void Update()
    {
        if (_module != null)
            _module.Update();
    }

    public bool IsMovable()
    {
        if (animator.GetBool("Attack"))
            return false;
        return true;
    }

    public void OnAttackStart()
    {
        animator.SetBool("Attack", true);
    }

    public void OnMove()
    {
        animator.SetBool("Move", true);
    }

    public void OnStop()
    {
        animator.SetBool("Move", false);
    }

    public override void AttackDamageTimeCalled()
    {
        base.AttackDamageTimeCalled();
        script.OnAttackDamageTimeCalled();
    }

    public override void OnCalled(int i)
    {
        base.OnCalled(i);
        // Code 0 ends an attack and code 1 reports the birth. Other codes only reach the base
        // class.
        switch (i)
        {
            case 0:
                {
                    AttackEnd();
                    break;
                }

            case 1:
                {
                    Born();
                    break;
                }
        }
    }

    private void AttackEnd()
    {
        script.OnAttackEnd();
    }

    private void Born()
    {
        script.OnBorn();
    }

}
