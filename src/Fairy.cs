/// <summary>
/// After a work ends in GOOD or NORM feeling, plays the skill animation, gives the working agent a
/// FairyBuf tied to this creature and plays the sound stored under the "special" key; BAD and any
/// other state do nothing.
/// </summary>
public class Fairy : CreatureBase
{
    private FairyAnim _animScript;
    private const string _sound_special = "special";
    public FairyAnim animScript
    {
        get
        {
            // Cached on first access; the cast leaves it null when animTarget is not a FairyAnim.
            if (_animScript == null)
            {
                _animScript = Unit.animTarget as FairyAnim;
            }
            return _animScript;
        }
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript.SetScript(this);
    }

    public override void OnFinishWork(UseSkill skill)
    {
        base.OnFinishWork(skill);
        CreatureFeelingState state = skill.GetCurrentFeelingState();
        AgentModel target;
        switch (state)
        {
            case CreatureFeelingState.GOOD:
            case CreatureFeelingState.NORM:
                target = skill.agent;
                animScript.OnSkill();
                // The buff keeps this creature so it can place its head effect from this model.
                target.AddUnitBuf(new FairyBuf(this));
                MakeSound(_sound_special);
                break;
            case CreatureFeelingState.BAD:
                break;
            default:
                break;
        }
    }

    public string GetSoundSrc(string key)
    {
        string src = string.Empty;
        model.metaInfo.soundTable.TryGetValue(key, out src);

        return src;
    }

    /// <summary>
    /// Takes a sound-table key rather than a path, and returns null without playing when the key
    /// maps to an empty string.
    /// </summary>
    public override SoundEffectPlayer MakeSound(string src)
    {
        string scriptSoundSrc = GetSoundSrc(src);
        if (string.IsNullOrEmpty(scriptSoundSrc))
        {
            return null;
        }

        return SoundEffectPlayer.PlayOnce(scriptSoundSrc, model.Unit.transform.position);
    }
}
