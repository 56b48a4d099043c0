/*
 * Runs a SpineOptimizerModule for the monster's skeleton once SetModel supplies the model, and
 * starts the death scene through the DeadScene flag.
 */
using UnityEngine;

public class ArmorCreatureAnim : CreatureAnimEventCalled
{
	SpineOptimizerModule _module;
	CreatureModel model;

	public void SetModel(CreatureModel model){
		this.model = model;
		this._module = new SpineOptimizerModule (animator.GetComponent<Spine.Unity.SkeletonRenderer> (), model);
    }

	public void KillMotion()
	{
		animator.SetBool("DeadScene", true);
	}

	void Update(){
		// The module exists only after SetModel, so updates are skipped until then.
		if (this._module != null) {
			this._module.Update ();
		}
	}
}
