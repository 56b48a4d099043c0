/*
 * Keeps the Fairy script, builds a Spine optimizer module in SetScript and updates it each frame,
 * and fires the Skill trigger on demand.
 */
using UnityEngine;


public class FairyAnim : CreatureAnimEventCalled
{
    Fairy script;

	SpineOptimizerModule _module;

	public void SetScript(Fairy script)
    {
        this.script = script;

		_module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model);
	}

	void Update()
	{
		if(_module != null) _module.Update();
	}

	public void OnSkill()
    {
        animator.SetTrigger("Skill");
    }
}
