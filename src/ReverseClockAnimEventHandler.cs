/*
 * Plays ReverseClock sounds for animation events: one-shots at the object's position, and a work
 * loop attached to the transform. The loop's player is kept so StopWorkLoopSound can stop it; the
 * stop does nothing while no loop has been started.
 */
using UnityEngine;

public class ReverseClockAnimEventHandler : AnimatorEventHandler
{
    #region Sounds
    private const string _SOUND_SRC = "creature/ReverseClock/WarpClock_";
    private SoundEffectPlayer _soundWorkLoop;

    public void PlayWorkStartSound()
	{
		SoundEffectPlayer.PlayOnce(_SOUND_SRC + "On", transform.position);
	}

	public void PlayWorkLoopSound()
    {
		_soundWorkLoop = SoundEffectPlayer.Play(_SOUND_SRC + "Work", transform);
	}

	public void StopWorkLoopSound()
    {
		if (_soundWorkLoop != null)
			_soundWorkLoop.Stop();
	}

	public void PlayPutSound()
    {
		SoundEffectPlayer.PlayOnce(_SOUND_SRC + "Put", transform.position);
    }

	public void PlaySkillStartSound()
    {
		SoundEffectPlayer.PlayOnce(_SOUND_SRC + "Skill_Start", transform.position);
	}
	#endregion
}
