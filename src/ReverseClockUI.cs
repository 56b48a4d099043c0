/*
 * Runs the roulette overlay. On Start it begins a flashing sprite loop and a looping sound
 * parented to the main camera; on destroy it plays an end sound and spawns a particle under that
 * camera. Parenting to the camera makes the sounds follow the camera rather than the clock. Number
 * reveals and hide requests arrive as calls and are forwarded to delegates set by the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 시간 되돌리기 시계의 idle 모션의 핵심 시 분 표시 UI
/// </summary>
public class ReverseClockUI : MonoBehaviour
{
	public delegate void DisplayNumberEvent(int i);
	public delegate void HideUIEvent();
	public GameObject root;
	public SpriteRenderer[] numSprites;
	public Animator anim;
	public Canvas canvas;
	public SpriteRenderer flashSprite;
	public GameObject destroyParticle;

    private DisplayNumberEvent _viewEvent;
	private HideUIEvent _hideEvent;

	private SoundEffectPlayer _soundRouletteStart;
    public void SetSprites(int idx, Sprite s)
    {
        numSprites[idx].sprite = s;
    }

	public void SetViewingEvent(DisplayNumberEvent e)
    {
		_viewEvent = e;
    }
	public void SetHidingEvent(HideUIEvent e)
	{
		_hideEvent = e;
	}
	public void PlaySkillFinishSound()
    {
		// Relies on Start having created the loop sound; the finish clip then takes its place.
		_soundRouletteStart.Stop();
		var player = SoundEffectPlayer.PlayOnce("creature/ReverseClock/WarpClock_Skill_Finish", Camera.main.transform.position);
		player.transform.SetParent(Camera.main.transform);
	}
	public void DisplayNumber(int i)
    {
        // With no viewing delegate set, the reveal sound is skipped along with the reveal.
        if (_viewEvent != null)
        {
			var player = SoundEffectPlayer.PlayOnce("creature/ReverseClock/WarpClock_On", Camera.main.transform.position);
			player.transform.SetParent(Camera.main.transform);
			_viewEvent(i);
        }
			
    }

	public void HideUI()
    {
		if(_hideEvent != null)
			_hideEvent();
    }

	private void Start()
	{
		StartCoroutine(Flash());
		var player = _soundRouletteStart = SoundEffectPlayer.Play("creature/ReverseClock/WarpClock_Skill_Loop", Camera.main.transform);
		player.transform.SetParent(Camera.main.transform);
	}

	private void OnDestroy()
	{
		var player = SoundEffectPlayer.PlayOnce("creature/ReverseClock/WarpClock_Skill_End", Camera.main.transform.position);
		player.transform.SetParent(Camera.main.transform);
		Instantiate(destroyParticle, Camera.main.transform);
	}

	/// <summary>
	/// Shows the flash for 0.05 seconds, then hides it for a random 0.5 to 1.5 seconds; Unity ends
	/// the loop when this object is destroyed.
	/// </summary>
	IEnumerator Flash()
    {
		while(true)
        {
			flashSprite.enabled = true;
			yield return new WaitForSeconds(0.05f);
			flashSprite.enabled = false;
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1.5f));
		}
    }
}
