/*
 * Relays animation events of the OutterGodDawn creature to its script and plays sounds looked up
 * in the creature's sound table. SetScript must run first, because it stores the script and builds
 * the Spine optimizer that Update ticks.
 */
using UnityEngine;

public class OutterGodDawnAnim : CreatureAnimEventCalled
{
	private OutterGodDawn script;

	public GameObject attackEffect;

	private const string _sound_walk = "walk";

	private const string _sound_dead = "dead";

	private const string _sound_boom = "boom";

	private SpineOptimizerModule _module;

	public void SetScript(OutterGodDawn script)
	{
		this.script = script;
		_module = new SpineOptimizerModule(((Component)animator).GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1f);
	}

	private void Update()
	{
		if (_module != null)
		{
			_module.Update();
		}
	}

	public override void AttackDamageTimeCalled()
	{
		base.AttackDamageTimeCalled();
		script.OnAttackDamageTimeCalled();
	}

	public override void OnCalled(int i)
	{
		base.OnCalled(i);
		switch (i)
		{
		case 0:
			Boom();
			break;
		case 1:
			BoomEnd();
			break;
		case 2:
			SetAttackEffect();
			break;
		case 10:
			MakeBoomSound();
			break;
		}
	}

	public void OnBoomStart()
	{
		// The Dead flag also serves as the boom marker that GonnaBoom reads.
		animator.SetBool("Dead", true);
	}

	public bool GonnaBoom()
	{
		return animator.GetBool("Dead");
	}

	private void Boom()
	{
		script.OnBoom();
	}

	private void BoomEnd()
	{
		script.OnBoomEnd();
	}

	public void OnSuppressed()
	{
		MakeSound("dead");
		((Component)this).gameObject.SetActive(false);
	}

	public override bool HasDeadMotion()
	{
		return true;
	}

	private void SetAttackEffect()
	{
		// Turning the effect off before turning it on restarts it even while it is still active.
		attackEffect.SetActive(false);
		attackEffect.SetActive(true);
		MakeSound("walk");
	}

	private void MakeBoomSound()
	{
		MakeSound("boom");
	}

	private string GetSoundSrc(string key)
	{
		string text = string.Empty;
		// A missing key leaves text null, which is then returned as an empty string.
		script.model.metaInfo.soundTable.TryGetValue(key, out text);
		return text ?? string.Empty;
	}

	private SoundEffectPlayer MakeSound(string src)
	{
		string soundSrc = GetSoundSrc(src);
		// An empty lookup plays nothing and returns null, so an unknown key yields no player.
		if (soundSrc == string.Empty)
		{
			return null;
		}
		return SoundEffectPlayer.PlayOnce(soundSrc, (Vector2)gameObject.transform.position);
	}
}
