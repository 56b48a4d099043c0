/// <summary>
/// Plays an effect sound by type, optionally at a given volume.
/// </summary>
public interface IEffectSoundPlayer
{
		void PlayEffectSound(EffectSoundType type);

		void PlayEffectSound(EffectSoundType type, float volume);
}
