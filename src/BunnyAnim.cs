/*
 * Animates a Bunny that is a Spine skeleton while in its room and a separate Animator once it has
 * escaped; SetState chooses which of the two objects is active. SetScript runs Init, hooks the
 * Spine handlers and builds the optimizer module that Update ticks every frame. When the "Escape"
 * clip completes, the script is notified and the Animator takes over, and that Animator's numbered
 * events arrive through OnCalled. Sounds are looked up by key in the model's sound table, and
 * effects spawn at the creature's position.
 */
using UnityEngine;
using Spine;

public class BunnyAnim : CreatureAnimEventCalled
{
    private readonly string[] animString = { "Default", "Escape" };
    private const string _effectSrc = "Effect/Creature/Bunny/";
    private const string _effect_blood = "BunnyBloodEffect";
    private const string _effect_dust = "BunnyDustEffect";

    private const string _sound_escape = "escape";
    private const string _sound_attack = "attack";
    private const string _sound_dead = "dead";

    public SkeletonUIEvent animInRoom;
    public Animator animEscaped;
    public ParticleSystem gutParticle; //쓰러졌을 때 피를 쏟으면서 쓰러지는 파티클
    public ParticleSystem bloodParticle;

    private Bunny script;

    private SpineOptimizerModule _module;

    public void SetScript(Bunny script)
    {
        this.script = script;

        Init();

        AttachHandler();

        _module = new SpineOptimizerModule(
            animator.GetComponent<Spine.Unity.SkeletonRenderer>(),
            script.model
        );
    }

    private void Update()
    {
        if (_module != null)
            _module.Update();
    }

    /// <summary>
    /// SetState(false) comes first so the room skeleton is active before SetAnimation checks it.
    /// The dead particles start with emission off.
    /// </summary>
    public void Init()
    {
        SetState(false);
        SetAnimation(animString[0], true);
        SetDeadEffect();
    }

    public void OnEscape()
    {
        SetAnimation(animString[1], false);
    }

    public void OnAttackStart()
    {
        // While the bunny is still in its room the Animator is inactive, so these guarded calls do
        // nothing.
        if (!animEscaped.isActiveAndEnabled) return;
        animEscaped.SetBool("Attack", true);
    }

    private void AttackEnd()
    {
        if (!animEscaped.isActiveAndEnabled) return;
        animEscaped.SetBool("Attack", false);
        script.OnAttackEnd();
    }

    public override bool HasDeadMotion()
    {
        return true;
    }

    public override void PlayDeadMotion()
    {
        if (!animEscaped.isActiveAndEnabled) return;
        animEscaped.SetBool("Dead", true);
        MakeSound(_sound_dead);
    }

    /// <summary>
    /// Returns true while the Animator is inactive, so an in-room bunny always reports that it is
    /// attacking.
    /// </summary>
    public bool IsAttacking()
    {
        if (!animEscaped.isActiveAndEnabled) return true;
        return animEscaped.GetBool("Attack");
    }

    /// <summary>
    /// Codes: 0 ends an attack, 1 and 2 turn the dead particles on and off, 3 spawns blood, and 10
    /// spawns dust with the escape sound. Any other code only reaches the base class.
    /// </summary>
    public override void OnCalled(int i)
    {
        base.OnCalled(i);
        switch (i)
        {
            case 0:
                {
                    AttackEnd();
                    break;
                }

            case 1:
                {
                    SetDeadEffect(true);
                    break;
                }

            case 2:
                {
                    SetDeadEffect(false);
                    break;
                }

            case 3:
                {
                    MakeEffect(_effect_blood);
                    break;
                }

            case 10:
                {
                    MakeEffect(_effect_dust);
                    MakeSound(_sound_escape);
                    break;
                }
            default:
                break;
        }
    }

    public override void AttackDamageTimeCalled()
    {
        base.AttackDamageTimeCalled();
        script.OnAttackDamageTimeCalled();
        MakeSound(_sound_attack);
    }

    /// <summary>
    /// Does nothing unless the gut particle object is active in the hierarchy. Otherwise both
    /// emissions are set together.
    /// </summary>
    private void SetDeadEffect(bool active = false)
    {
        if (!gutParticle.gameObject.activeInHierarchy)
            return;

        ParticleSystem.EmissionModule gutE = gutParticle.emission;
        ParticleSystem.EmissionModule bloodE = bloodParticle.emission;
        gutE.enabled = active;
        bloodE.enabled = active;
    }

    private void MakeEffect(string src)
    {
        float currentScale = script.movable.currentScale;
        GameObject effect = Prefab.LoadPrefab(_effectSrc + src);
        effect.transform.position = transform.position;
        // Scaled by the movable's current scale so the effect matches the creature's size.
        effect.transform.localScale = Vector3.one * currentScale;
        effect.transform.localRotation = Quaternion.identity;
    }

    public void SetState(bool escaped = false)
    {
        animInRoom.gameObject.SetActive(!escaped);
        animEscaped.gameObject.SetActive(escaped);
    }

    #region Spine Animation
    private void AttachHandler()
    {
        animInRoom.graphic.AnimationState.Event += EventHandler;
        animInRoom.graphic.AnimationState.Complete += CompleteEvent;
    }

    private void EventHandler(TrackEntry entry, Spine.Event eventData)
    {
        string name = eventData.Data.Name;
        if (name == "Effect")
        {
            MakeEffect(_effect_dust);
            MakeSound(_sound_escape);
        }
    }

    /// <summary>
    /// The owner is notified before the room skeleton is hidden and the escaped Animator shown.
    /// </summary>
    public void CompleteEvent(TrackEntry entry)
    {
        string animName = entry.Animation.Name;
        if (animName == animString[1])
        {
            Debug.Log(animName + " complete");
            script.OnEscapeSuccess();
            SetState(true);
        }
    }

    private void SetAnimation(string state, bool loop = false)
    {
        if (!animInRoom.isActiveAndEnabled) return;
        animInRoom.UpdateAnimation(state, loop);
    }
    #endregion

    #region Sound
    /// <summary>
    /// A missing script and a missing key both return an empty string, which MakeSound takes as no
    /// sound and answers with null.
    /// </summary>
    private string GetSoundSrc(string key)
    {
        string src = string.Empty;
        if (script == null) return src;
        if (script.model.metaInfo.soundTable.TryGetValue(key, out src))
            return src;
        else
            return string.Empty;
    }

    private SoundEffectPlayer MakeSound(string src)
    {
        string soundSrc = GetSoundSrc(src);
        if(soundSrc == string.Empty)
        {
            return null;
        }
        return SoundEffectPlayer.PlayOnce(soundSrc, script.model.Unit.transform.position);
    }
    #endregion
}
