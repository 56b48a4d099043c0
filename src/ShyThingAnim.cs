/*
 * Connects a ShyThing creature's logic to its animator. SetScript stores the logic, builds the
 * optimizer module that Update ticks and has Init set FeelingState to 2. SetFaceType and
 * GetFaceType write and read that integer.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class ShyThingAnim : CreatureAnimScript
{
    private ShyThing script;

    SpineOptimizerModule _module;

    public void SetScript(ShyThing script)
    {
        this.script = script;
        this._module = new SpineOptimizerModule(animator.GetComponent<SkeletonRenderer>(), script.model, 2);
        Init();
    }
    private void Update()
    {
        if(_module != null)
            _module.Update();
    }
    public void Init()
    {
        SetFaceType(2);
    }
    public void SetFaceType(int feelingState)
    {
        this.animator.SetInteger("FeelingState", feelingState);
    }
    public int GetFaceType()
    {
        return this.animator.GetInteger("FeelingState");
    }
}
