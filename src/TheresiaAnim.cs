/*
 * Toggles the cast animation and, once SetModel has built the optimizer module for its skeleton,
 * updates that module every frame.
 */
using UnityEngine;

public class TheresiaAnim : CreatureAnimScript
{
    private SpineOptimizerModule _module;

    public void SetModel(UnitModel model)
    {
        _module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), model);
    }

    void Update()
    {
        if(_module != null)
        {
            _module.Update();
        }
    }

    public void Cast()
    {
        animator.SetBool("Cast", true);   
    }

    public void CancelCast()
    {
        animator.SetBool("Cast", false);
    }
}
