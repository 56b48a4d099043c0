/*
 * Toggles the stack effect objects on and off and forwards animation-event sounds and effects to
 * the creature unit and its OldLady script.
 */
using UnityEngine;

public class OldLadyAnim : CreatureAnimScript
{
	public CreatureUnit unit;

	public OldLady script;

	public GameObject[] stackEffect;

	public Transform mouth;

	public AudioSource effectSound;

	public AudioSource debufSound;

	public void Init(CreatureUnit model)
	{
		unit = model;
		DisableEffect();
		CreatureBase script = model.model.script;
		// script stays null when the unit's script is not an OldLady.
		this.script = (OldLady)(object)((script is OldLady) ? script : null);
	}

	public void SetEffect()
	{
		for (int i = 0; i < stackEffect.Length; i++)
		{
			stackEffect[i].SetActive(true);
		}
	}

	public void DisableEffect()
	{
		GameObject[] array = stackEffect;
		foreach (GameObject effect in array)
		{
			effect.gameObject.SetActive(false);
		}
	}

	public void SoundMake(string src)
	{
		unit.PlaySound(src);
	}

	public void EffectMake(string src)
	{
		// Effects are anchored at the mouth transform.
		script.MakingEffect(src, 8f, string.Empty, mouth, 0);
	}
}
