/*
 * Connects a Scarecrow creature's logic to its Spine-based animator. SetScript stores the logic,
 * builds the optimizer module that Update ticks every frame, and clears every animator flag
 * through Init. The logic starts attacks, escapes, movement and the dead scene by setting flags.
 * Animation events return through OnCalled codes and AttackDamageTimeCalled to deal damage, heal,
 * end phases and play sounds. Sounds are resolved by key from the model's sound table and played
 * once at this object's position.
 */
using System;
using UnityEngine;
using Spine;
using Spine.Unity;

public class ScarecrowAnim : CreatureAnimEventCalled
{
    private const string _sound_dead = "dead";
    private const string _sound_heal = "heal";
    private const string _sound_dScene = "deadScene";
    private const string _sound_atk1 = "atk1";
    private const string _sound_atk2 = "atk2";
    private Scarecrow script;
    SpineOptimizerModule _module;

    public void SetScript(Scarecrow script)
    {
        this.script = script;
        this._module = new SpineOptimizerModule(animator.GetComponent<SkeletonRenderer>(), script.model);
        Init();
    }
    private void Update()
    {
        // The module exists only after SetScript, so any frame before that skips it.
        if(_module != null)
            _module.Update();
    }
    public void Init()
    {
        this.animator.SetBool("Escaped", false);
        this.animator.SetBool("Dead", false);
        this.animator.SetBool("Attack", false);
        this.animator.SetBool("Move", false);
        this.animator.SetBool("DeadScene", false);
    }
    public void OnEscape()
    {
        this.animator.SetBool("Escaped", true);
    }
    public override void OnCalled(int i)
    {
        base.OnCalled(i);
        switch (i)
        {
            // Code 0 ends an attack, 1 heals and 2 ends the dead scene. Codes 10 and 11 only play
            // sounds.
            case 0:
                AttackEnd();
                break;
            case 1:
                Heal();
                break;
            case 2:
                DeadSceneEnd();
                break;
            case 10:
                MakeDeadSceneSound();
                break;
            case 11:
                MakeDeadSound();
                break;
        }
    }

    public override void AttackDamageTimeCalled()
    {
        base.AttackDamageTimeCalled();
        // Damage is applied on the animation's damage-time event, and then one of the two attack
        // sounds plays.
        script.AttackDamage();
        MakeAttackSound();
    }

    public void OnAttackStart()
    {
        // Integer Random.Range excludes the upper bound, so AttackType is 0 or 1.
        this.animator.SetInteger("AttackType", UnityEngine.Random.Range(0, 2));
        this.animator.SetBool("Attack", true);
    }
    void AttackEnd()
    {
        script.OnAttackEnd();
        this.animator.SetBool("Attack", false);
    }
    public bool IsAttacking()
    {
        return this.animator.GetBool("Attack");
    }
    
    void Heal()
    {
        script.Heal();
        MakeSound(_sound_heal);
    }
    public void OnDeadSceneStart()
    {
        this.animator.SetBool("DeadScene", true);
        // Starting the dead scene also clears Attack, so an attack in progress does not carry on
        // into it.
        this.animator.SetBool("Attack", false);
    }
    void DeadSceneEnd()
    {
        script.OnDeadSceneEnd();
        this.animator.SetBool("DeadScene", false);
        // Clearing the trigger stops a DeadSceneEnd set by OnFinishDeadScene from lingering into
        // the next dead scene.
        this.animator.ResetTrigger("DeadSceneEnd");
    }
    public void OnFinishDeadScene()
    {
        this.animator.SetTrigger("DeadSceneEnd");
    }
    public bool IsInDeadScene()
    {
        return this.animator.GetBool("DeadScene");
    }
    public override bool HasDeadMotion()
    {
        return true;
    }
    public override void PlayDeadMotion()
    {
        this.animator.SetBool("Dead", true);
        this.animator.SetBool("Escaped", false);
    }
    public void OnMove()
    {
        this.animator.SetBool("Move", true);
    }
    public void OnStop()
    {
        this.animator.SetBool("Move", false);
    }

    void MakeAttackSound()
    {
        if (UnityEngine.Random.value < 0.5)
            MakeSound(_sound_atk1);
        else
            MakeSound(_sound_atk2);
    }
    void MakeDeadSound()
    {
        MakeSound(_sound_dead);
    }
    void MakeDeadSceneSound()
    {
        MakeSound(_sound_dScene);
    }

    /// <summary>
    /// 딕셔너리의 키로 사운드 소스 URL을 받아옵니다.
    /// </summary>
    string GetSoundSrc(string key)
    {
        string src = string.Empty;
        // When the key is missing, src holds whatever TryGetValue writes on failure (null for a
        // Dictionary). This is why MakeSound checks IsNullOrEmpty.
        if (script.model.metaInfo.soundTable.TryGetValue(key, out src))
        {
        }
        return src;
    }
    /// <summary>
    /// 키로 사운드를 재생합니다.
    /// </summary>
    /// <param name="src"></param>
    /// <returns></returns>
    SoundEffectPlayer MakeSound(string src)
    {
        string url = GetSoundSrc(src);
        if (string.IsNullOrEmpty(url))
            return null;

        SoundEffectPlayer ep = SoundEffectPlayer.PlayOnce(url, transform.gameObject.transform.position);
        return ep;
    }
}
