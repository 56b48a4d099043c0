/*
 * Holds the singing machine's animator, its Spine module and the event receiver, all bound to one
 * SingingMachine in Init.
 */
using UnityEngine;

public class MachineAnim : CreatureAnimScript
{

    SingingMachine script;

    public Transform NotePos;
    public Transform workingPos;

    public MachineAnimReciever reciever;

    private SpineOptimizerModule _module;

    public void Init(SingingMachine script)
    {
        this.script = script;
        this._module = new SpineOptimizerModule(
            animator.GetComponent<Spine.Unity.SkeletonRenderer>(),
            script.model,
            1f);
        // The receiver gets the same script, so events arriving through either object reach one
        // machine.
        reciever.Init(script);
    }

    void Update()
    {
        if (this._module != null)
        {
            this._module.Update();
        }
    }

    public void PlayOpenAnim()
    {
        animator.SetTrigger("Open");
    }

    /// <summary>
    /// Needs Init first; script is unset until then.
    /// </summary>
    public void PlayAttackEffect()
    {
        script.PlayAttackEffect();
    }

    void Attack()
    {

    }

    public override void Move()
    {
    }

    public void SimpleReset()
    {
    }
}
