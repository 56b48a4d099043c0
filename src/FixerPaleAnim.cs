/*
 * Connects the FixerPale script to its Animator. The script calls the On* methods to set the
 * Attack, Skill, Teleport and Move parameters. The animation's events come back through OnCalled,
 * which ends attacks and skills or plays sounds, and through AttackCalled, which forwards damage
 * timings. Starting an attack chooses which weapon object is visible, and a teleport hides both.
 * SetScript must run before sounds resolve or the Spine optimizer updates.
 */
using UnityEngine;

public class FixerPaleAnim : CreatureAnimEventCalled
{
    #region sound key
    private class SoundKey
    {
        public static string ATTACK = "atk";
        public static string BAG = "bag";
        public static string KNIFE = "knife";
        public static string KNIFE_END = "knife_end";
        public static string TELEPORT1 = "teleport1";
        public static string TELEPORT2 = "teleport2";
    }
    #endregion
    private FixerPale script;
    public GameObject pistol;
    public GameObject blade;
    private SpineOptimizerModule _module;
    #region init
    public void SetScript(FixerPale script)
    {
        this.script = script;
        _module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model);
    }

    private void Update()
    {
        if (_module != null)
        {
            _module.Update();
        }
    }
    #endregion
    #region anim event handler
    public void OnSkillStart()
    {
        animator.SetBool("Skill", true);
    }
    private void SkillEnd()
    {
        script.OnSkillEnd();
        animator.SetBool("Skill", false);
    }
    /// <summary>
    /// Near attacks show the blade and hide the pistol, and far attacks do the reverse. IsNear
    /// tells the animator which clip to play.
    /// </summary>
    public void OnAttackStart(bool isNear)
    {
        if (isNear)
        {
            blade.SetActive(true);
            pistol.SetActive(false);
        }
        else
        {
            blade.SetActive(false);
            pistol.SetActive(true);
        }


        animator.SetBool("IsNear", isNear);
        animator.SetBool("Attack", true);
    }
    /// <summary>
    /// AttackFarEnd only notifies the script and leaves Attack set; clearing it on that path falls
    /// to this public method, while the near path clears it in AttackNearEnd.
    /// </summary>
    public void SetAttackEnd()
    {
        animator.SetBool("Attack", false);
    }
    private void AttackFarEnd()
    {
        script.OnAttackFarEnd();
    }
    private void AttackNearEnd()
    {
        script.OnAttackEnd();
        SetAttackEnd();
    }
    /// <summary>
    /// Both weapons stay hidden until the next OnAttackStart shows one.
    /// </summary>
    public void OnTeleportStart()
    {
        blade.SetActive(false);
        pistol.SetActive(false);
        animator.SetBool("Teleport", true);
    }
    public void OnTeleport()
    {
        animator.SetBool("Teleport", false);
    }
    public void OnMove()
    {
        animator.SetBool("Move", true);
    }
    public void OnStop()
    {
        animator.SetBool("Move", false);
    }
    #endregion
    #region get status
    /// <summary>
    /// These getters read animator parameters, so they reflect the last value set, not the clip
    /// actually playing.
    /// </summary>
    public bool IsAttacking()
    {
        return animator.GetBool("Attack");
    }
    public bool IsInSkill()
    {
        return animator.GetBool("Skill");
    }
    public bool IsTeleporting()
    {
        return animator.GetBool("Teleport");
    }
    #endregion

    #region Dead Motion
    public override bool HasDeadMotion() { return true; }
    /// <summary>
    /// Dead is a trigger here, so only the base class and the animator react to death.
    /// </summary>
    public override void PlayDeadMotion()
    {
        base.PlayDeadMotion();

        // animation
        animator.SetTrigger("Dead");
    }
    #endregion

    #region Unity anim event handler
    /// <summary>
    /// IDs 0 to 2 end actions and 20 to 25 play sounds; other IDs get only the base class handling.
    /// </summary>
    public override void OnCalled(int i)
    {
        base.OnCalled(i);
        switch (i)
        {
            case 0: AttackFarEnd(); break;
            case 1: SkillEnd(); break;
            case 2: AttackNearEnd(); break;
            case 20: MakeSound(SoundKey.BAG); break;
            case 21: MakeSound(SoundKey.TELEPORT1); break;
            case 22: MakeSound(SoundKey.TELEPORT2); break;
            case 23: MakeSound(SoundKey.ATTACK); break;
            case 24: MakeSound(SoundKey.KNIFE); break;
            case 25: MakeSound(SoundKey.KNIFE_END); break;
        }
    }
    /// <summary>
    /// The raw event ID is passed on unchanged, so the script decides what each value means.
    /// </summary>
    public override void AttackCalled(int i)
    {
        base.AttackCalled(i);

        script.OnDamageCalled(i);
    }
    #endregion

    #region util
    /// <summary>
    /// A missing script or key yields an empty or null result, and MakeSound then logs and returns
    /// null.
    /// </summary>
    private string GetSoundSrc(string key)
    {
        string soundSrc = string.Empty;
        if (script == null) return soundSrc;
        script.model.metaInfo.soundTable.TryGetValue(key, out soundSrc);
        return soundSrc;
    }
    public SoundEffectPlayer MakeSound(string src, float vol = 1f)
    {
        Vector3 position = gameObject.transform.position;
        return MakeSound(src, position, vol);
    }
    public SoundEffectPlayer MakeSound(string src, Vector3 position, float vol = 1f)
    {
        string soundSrc = GetSoundSrc(src);
        if (string.IsNullOrEmpty(soundSrc))
        {
            Debug.LogError("cannot find sound src");
            return null;
        }
        return SoundEffectPlayer.PlayOnce(soundSrc, position, vol);
    }
    #endregion
}
