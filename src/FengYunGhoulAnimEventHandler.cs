/*
 * Receives ghoul animation events. EndHowl and EndEat invoke callbacks registered by the owner,
 * and the Play methods play one-shot sounds at the current position. The running sound is a single
 * looped player kept in _soundRunLoop and parented to this object so it follows the creature.
 */
using UnityEngine;

public class FengYunGhoulAnimEventHandler : AnimatorEventHandler {

    private EventDelegate _howlEndEvent; 
    private EventDelegate _eatEndEvent;

    private SoundEffectPlayer _soundRunLoop;


    private const string _SOUND_ATTACK = "creature/FengYUn/Templer_Atk";
    private const string _SOUND_HOWL = "creature/FengYUn/Templer_Howl";
    private const string _SOUND_CAST = "creature/FengYUn/Templer_Cast";
    private const string _SOUND_GROGGY = "creature/FengYUn/Templer_Groggy";
    private const string _SOUND_RUN = "creature/FengYUn/Templer_Run";
    private const string _SOUND_RUNFIRE = "creature/FengYUn/Templer_Run_Fire";
    private const string _SOUND_EAT = "creature/FengYUn/Templer_Eat";
    private const string _SOUND_EATGROGGY = "creature/FengYUn/Templer_EatGroggy";

    /// <summary>
    /// Called by FengYunAnim.Awake, and a later call replaces the previous callback.
    /// </summary>
    public void SetHowlEndEvent(EventDelegate e) {
        _howlEndEvent = e;
    }
    public void SetEatEndEvent(EventDelegate e) {
        _eatEndEvent = e;
    }

    public void EndHowl() {
        // Callbacks are optional, and when none is registered the event is ignored.
        if (_howlEndEvent != null) {
            _howlEndEvent();
        }
    }
    public void EndEat() {
        if (_eatEndEvent != null) {
            _eatEndEvent();
        }
    }
    public void PlayAtkSound() {
        SoundEffectPlayer.PlayOnce(_SOUND_ATTACK, transform.position);
    }

    public void PlayCastSound() {
        SoundEffectPlayer.PlayOnce(_SOUND_CAST, transform.position);
    }

    public void PlayHowlSound() {
        SoundEffectPlayer.PlayOnce(_SOUND_HOWL, transform.position);
    }

    public void PlayEatSound() {
        SoundEffectPlayer.PlayOnce(_SOUND_EAT, transform.position);
    }

    public void PlayEatGroggySound() {
        SoundEffectPlayer.PlayOnce(_SOUND_EATGROGGY, transform.position);
    }

    public void PlayGroggySound() {
        SoundEffectPlayer.PlayOnce(_SOUND_GROGGY, transform.position);
    }

    public void PlayRunLoopSound() {
        // The null check keeps repeated animation events from stacking several run loops.
        if (_soundRunLoop == null) {
            _soundRunLoop = SoundEffectPlayer.Play(_SOUND_RUN, transform);
            _soundRunLoop.transform.SetParent(transform);
        }
    }

    public void PlayRunFireSound() {
        SoundEffectPlayer.PlayOnce(_SOUND_RUNFIRE, transform.position);
    }

    public void StopRunLoopSound() {
        if (_soundRunLoop != null) {
            _soundRunLoop.Stop();
        }
    }
    
}
