/*
 * Controls the piano and creature animators of the Piano creature and forwards animation events to
 * its script. SetScript builds the Spine optimizer that Update ticks and resets both flags through
 * Init.
 */
using UnityEngine;

public class PianoAnim : CreatureAnimEventCalled
{
	public Animator animator_piano;

	public Animator animator_creature;

	private Piano script;

	private SpineOptimizerModule _module;

	public void SetScript(Piano script)
	{
		this.script = script;
		_module = new SpineOptimizerModule(((Component)animator).GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1f);
		Init();
	}

	private void Update()
	{
		if (_module != null)
		{
			_module.Update();
		}
	}

	public void Init()
	{
		animator_piano.SetBool("Open", value: false);
		animator_creature.SetBool("Escape", value: false);
	}

	public bool IsPlaying()
	{
		bool result = false;
		// The piano's Open flag also serves as the playing state.
		result = animator_piano.GetBool("Open");
		return result;
	}

	public void OpenPiano()
	{
		animator_piano.SetBool("Open", value: true);
	}

	public void ClosePiano()
	{
		animator_piano.SetBool("Open", value: false);
	}

	public void OnEscape()
	{
		animator_creature.SetBool("Escape", value: true);
	}

	private void EscapeAnimEnd()
	{
		script.OnEscapeAnimEnd();
	}

	private void StartPlaying()
	{
		script.OnStartPlaying();
	}

	public override void OnCalled(int i)
	{
		base.OnCalled(i);
		// Event 0 reports that playing started and event 10 that the escape animation ended; other
		// events reach only the base handler.
		switch (i)
		{
		case 0:
			StartPlaying();
			break;
		case 10:
			EscapeAnimEnd();
			break;
		}
	}
}
