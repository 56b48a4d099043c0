/*
 * Plays Ppodae sound clips at the object's position and forwards a state-decision animation event
 * to one stored delegate. SetNextStateEvent replaces any earlier delegate, and DecideState does
 * nothing while none is set.
 */
using UnityEngine;

public class PpodaeAnimEventHandler : AnimatorEventHandler
{
    private const string _SOUND_SRC = "creature/Ppodae/Bbodae_";
    private AnimatorEventHandler.EventDelegate _nextStateEvent;

    public void SetNextStateEvent(AnimatorEventHandler.EventDelegate e)
    {
        _nextStateEvent = e;
    }

    public void PlayBarkSound()
    {
		SoundEffectPlayer.PlayOnce("creature/Ppodae/Bbodae_Bark", transform.position);
    }
    public void PlayAtkSound()
    {
		SoundEffectPlayer.PlayOnce("creature/Ppodae/Bbodae_Atk", transform.position);
    }
    public void PlayDeadSound()
    {
		SoundEffectPlayer.PlayOnce("creature/Ppodae/Bbodae_Dead", transform.position);
    }

    public void DecideState()
    {
        if(_nextStateEvent != null)
            _nextStateEvent();
    }
}
