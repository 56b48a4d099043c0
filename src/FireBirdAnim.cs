/*
 * Animates a creature with two bodies, burnt and burning, each with its own Animator and
 * SpineOptimizerModule. It starts on the burnt body, switches to the burning one on OnEscape, and
 * starts a looping sound there. Public On* methods set animator booleans for the FireBird script,
 * while animation events arrive through OnCalled as integer codes and are routed back to the
 * script or to sound playback. Sound keys are resolved through the model's sound table, so a
 * missing key plays nothing.
 */
using UnityEngine;

public class FireBirdAnim : CreatureAnimEventCalled {

    private const string _sound_heal = "heal";
    private const string _sound_atk = "atk";
    private const string _sound_shout = "shout";
    private const string _sound_atkEnd = "atkEnd";
    private const string _sound_dead = "dead"; 
    private const string _sound_loop = "loop";
    private const string _sound_hit = "hit";
    private SoundEffectPlayer loop;

    private FireBird script;
    public GameObject burnt;
    public GameObject burning;

    /// <summary>
    /// Looked up with GetComponent on every access rather than cached, and null when burnt is
    /// unassigned.
    /// </summary>
    private Animator animator_burnt {
        get {
            return (burnt != null) ? burnt.GetComponent<Animator>() : null;
        }
    }

    private Animator animator_burning {
        get {
            return (burning != null) ? burning.GetComponent<Animator>() : null;
        }
    }

    private SpineOptimizerModule _module1;
    private SpineOptimizerModule _module2;

    public void SetScript(FireBird script) {
        this.script = script;
        _module1 = new SpineOptimizerModule(burnt.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1);
        _module2 = new SpineOptimizerModule(burning.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1);
        // Init runs only after both modules are built. It resets both animators' flags and
        // visibility, so SetScript also returns the creature to its burnt starting state.
        Init();
    }
    void Update() {
        if (_module1 != null) {
            _module1.Update();
        }
        if (_module2 != null) {
            _module2.Update();
        }
    }
    public void Init() {
        animator_burnt.SetBool("Heal", false);
        animator_burning.SetBool("Attack", false);
        animator_burning.SetBool("Dead", false);
        burnt.SetActive(true);
        burning.SetActive(false);
        // Stops any loop left from a previous escape, so re-initialising does not leave the
        // burning loop playing.
        RemoveLoop();
    }

    void RemoveLoop() {
        if (loop != null) {
            loop.Stop();
            loop = null;
        }
    }

	public void OnEscape() {
        animator_burnt.SetBool("Heal", false);
        burning.SetActive(true);
        burnt.SetActive(false);
        // MakeLoop returns null if the loop key is missing from the sound table, and RemoveLoop
        // tolerates that.
        loop = MakeLoop(_sound_loop);
    }
    public void OnMove() {
        animator_burning.SetBool("Move", true);
    }

    public void OnStop() {
        animator_burning.SetBool("Move", false);
    }

    public void OnHealStart() {
        animator_burnt.SetBool("Heal", true);
    }

    void Heal() {
        script.OnHeal();
    }
    void OnHealEnd() {
        animator_burnt.SetBool("Heal", false);
        script.OnHealEnd();
    }
    public void OnAttackStart() {
        animator_burning.SetBool("Attack", true);
    }
    void CastEnd() {
        script.OnCastEnd();
    }
    public void OnAttackEnd() {
        animator_burning.SetBool("Attack", false);
    }
    void DelayEnd() {
        script.OnDelayEnd();
    }

    public override bool HasDeadMotion() {
        return true;
    }

    public override void PlayDeadMotion() {
        base.PlayDeadMotion();
        animator_burning.SetBool("Dead", true);
        
    }

    /// <summary>
    /// Returns an empty string when there is no script yet or the key is absent, and callers treat
    /// an empty string as no sound.
    /// </summary>
    string GetSoundSrc(string key) {
        string src = string.Empty;
        if (script == null) {
            return src;
        }
        if (!script.model.metaInfo.soundTable.TryGetValue(key, out src)) {
            src = string.Empty;
        }
        return src;
    }
    public void MakeHitSound() {
        MakeSound(_sound_hit, 1f);
    }
    public SoundEffectPlayer MakeSound(string src, float vol = 1f) {
        string ssrc = GetSoundSrc(src);
        if (ssrc == string.Empty) {
            return null;
        }
        return SoundEffectPlayer.PlayOnce(ssrc, gameObject.transform.position, vol);
    }

    public SoundEffectPlayer MakeLoop(string src, float vol = 1f) {
        string ssrc = GetSoundSrc(src);
        if (ssrc == string.Empty) {
            return null;
        }
        return SoundEffectPlayer.Play(ssrc, gameObject.transform, vol);
    }

	/// <summary>
	/// Codes are grouped by tens: 0 and 1 forward cast and delay ends, 10 and 11 drive healing, 20
	/// to 24 play one-shot sounds, and 30 stops the burning loop. Unknown codes are ignored.
	/// </summary>
	public override void OnCalled (int i)
	{
		base.OnCalled (i);
		switch (i) 
		{
			case 0:
                CastEnd();
				break;
			case 1:
                DelayEnd();
				break;
            case 10:
                Heal();
                break;
            case 11:
                OnHealEnd();
                break;
            case 20:
                MakeSound(_sound_heal);
                break;
            case 21:
                MakeSound(_sound_atk);
                break;
            case 22:
                MakeSound(_sound_shout);
                break;
            case 23:
                MakeSound(_sound_atkEnd);
                break;
            case 24:
                MakeSound(_sound_dead);
                break;
            case 30:
                RemoveLoop();
                break;
			default:
				break;
		}
	}
}
