/*
 * Links the animation event handler to the PromiseAndFaith script. Awake registers the result,
 * exit and sound delegates, so animation events decide the reinforcement result, end the process
 * and play clips. SetScript must run before those events fire, since they call into the stored
 * script.
 */
using UnityEngine;

public class PromiseAndFaithAnim : CreatureAnimScript
{

	private readonly string[] SOUNDS = new string[] {
		"creature/PromiseAndFaith/Promise_Marble",
		"creature/PromiseAndFaith/Promise_Doing",
		"creature/PromiseAndFaith/Promise_Result",
		"creature/PromiseAndFaith/Promise_Fail",
		"creature/PromiseAndFaith/Promise_Success",
	};

	public PromiseAndFaithAnimEventHandler _animEventHandler;
	private PromiseAndFaith _script;
	private SpineOptimizerModule _module;
	public void SetScript(PromiseAndFaith s)
	{
		_script = s;
		_module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), _script.model, 1f);
	}

	private void Update()
    {
		if(_module != null)
			_module.Update();
    }
    protected override void Awake()
	{
		_animEventHandler.SetReinforcementResultEvent(SetResult);
		_animEventHandler.SetExitEvent(ExitWork);
		_animEventHandler.SetSoundEvent(Sound);
	}

	void Sound(int idx)
    {
		// idx picks from SOUNDS in order, 0 for Marble through 4 for Success; any other value
		// throws IndexOutOfRangeException.
		SoundEffectPlayer.PlayOnce(SOUNDS[idx], transform.position);
    }
	private void SetResult()
    {
		_script.DetermineReinforcement();
    }
	private void ExitWork()
    {
		_script.ExitReinforcementProcess();
    }
}
