/*
 * Changes the core's animation phase by setting the Phase integer and firing PhaseShift.
 */
using UnityEngine;

public class TipherethCoreAnim : CreatureAnimEventCalled
{
    TipherethCoreScript script;

    public AnimationCurve effectCurve;

    public void SetScript(TipherethCoreScript script)
    {
        this.script = script;
    }

    public void OnPhaseChange(int val)
    {
        animator.SetInteger("Phase", val);
        animator.SetTrigger("PhaseShift");
    }
}
