/*
 * Triggers the snake's work and work-end animations and lets callers sample two inspector curves
 * for scale and alpha by progress rate. SetScript builds the optimizer module that Update advances
 * each frame.
 */
using UnityEngine;

public class ViscusSnakeAnim : CreatureAnimEventCalled
{
    ViscusSnake script;

    public AnimationCurve scaleCurve;
    public AnimationCurve alphaCurve;

    SpineOptimizerModule _module;

    public void SetScript(ViscusSnake script)
    {
        this.script = script;
        _module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model);
    }

    // Update is called once per frame
    void Update()
    {
        if(_module != null)
        {
            _module.Update();
        }
    }

    public void StartWork()
    {
        animator.SetTrigger("Work");
    }

    public void EndWork()
    {
        animator.SetTrigger("WorkEnd");
    }

    public float GetCurve(float rate)
    {
        // The rate goes straight into the curve; values outside its keys follow the curve's wrap
        // settings.
        return scaleCurve.Evaluate(rate);
    }

    public float GetAlpha(float rate)
    {
        return alphaCurve.Evaluate(rate);
    }

}
