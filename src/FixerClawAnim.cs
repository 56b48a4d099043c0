/*
 * Drives the FixerClaw creature's Animator from two directions. Gameplay code in the FixerClaw
 * script calls the public On* methods to set animator parameters. Animation events come back as
 * integer IDs through AttackCalled and OnCalled, which dispatch to private handlers that notify
 * the script, toggle particle emission and trail objects, or play sounds. The animator's Attack,
 * Skill and CapsuleType parameters double as the creature's state, read back by IsAttacking,
 * IsInSkill and GetSkillType. SetScript must run first. Looping sounds are kept by key in
 * loopSounds so groggy and death can stop them all at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FixerClawAnim : CreatureAnimEventCalled
{
    #region sound key
    /// <summary>
    /// Keys looked up in the model's metaInfo.soundTable; each names a table entry, not an asset
    /// path.
    /// </summary>
    public class SoundKey
    {
        public static string BLUE_ATK = "blue_atk";
        public static string BLUE_CAST1 = "blue_cast1";
        public static string BLUE_CAST2 = "blue_cast2";
        public static string BLUE_END = "blue_end";
        public static string DEAD1 = "dead1";
        public static string DEAD2 = "dead2";
        public static string INJECTION = "injection";
        public static string NOISE1 = "noise1";
        public static string NOISE2 = "noise2";
        public static string NORMAL = "normal";
        public static string RED_CAST = "red_cast";
        public static string RED_END = "red_end";
        public static string RED_MOVE1 = "red_move1";
        public static string RED_MOVE2 = "red_move2";
        public static string STRONG1 = "strong1";
        public static string STRONG2 = "strong2";
        public static string ULTI_ATK = "ulti_atk";
        public static string ULTI_CAST_END = "ulti_cast_end";
        public static string ULTI_END = "ulti_end";
        public static string ULTI_MOVE = "ulti_move";
        public static string HEAL = "heal";
        public static string HEAL_END = "heal_end";
    }
    #endregion

    /// <summary>
    /// Null until SetScript runs, and every path that reports to the script or resolves a sound
    /// reads it.
    /// </summary>
    private FixerClaw script;
    /// <summary>
    /// Sparks are toggled through their emission module rather than by deactivating the object, so
    /// particles already emitted finish their lifetime.
    /// </summary>
    public ParticleSystem[] orangeSparks;
    public ParticleSystem[] strongSparks;
    public GameObject[] ultimateTrails;
    public GameObject[] claws;
    private SpineOptimizerModule _module;
    /// <summary>
    /// Holds at most one player per SoundKey, so repeated start events reuse the running loop
    /// instead of stacking copies.
    /// </summary>
    private Dictionary<string, SoundEffectPlayer> loopSounds = new Dictionary<string, SoundEffectPlayer>();
    #region init
    /// <summary>
    /// Stores the owner and builds the SpineOptimizerModule from the animator's SkeletonRenderer
    /// and the script's model; Update drives that module every frame afterwards.
    /// </summary>
    public void SetScript(FixerClaw script)
    {
        this.script = script;
        _module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model);
    }

    private void Update()
    {
        // _module is null before SetScript, so frames before initialization do nothing.
        if (_module != null)
        {
            _module.Update();
        }
    }
    #endregion
    #region anim event handlers
    public void OnMove()
    {
        animator.SetBool("Move", true);
    }
    public void OnStop()
    {
        animator.SetBool("Move", false);
    }
    /// <summary>
    /// Clears any leftover AttackNext trigger and AttackLast flag before raising Attack, so a combo
    /// step queued during an earlier attack cannot carry into this one.
    /// </summary>
    public void OnAttackStart(int atkType)
    {
        animator.SetInteger("AttackType", atkType);
        animator.ResetTrigger("AttackNext");
        animator.SetBool("AttackLast", false);
        animator.SetBool("Attack", true);
    }
    /// <summary>
    /// Reached through OnCalled event 2. The script is notified before Attack is cleared, so
    /// IsAttacking still reports true inside the script's OnAttackEnd.
    /// </summary>
    private void AttackEnd()
    {
        script.OnAttackEnd();
        animator.SetBool("Attack", false);
    }
    /// <summary>
    /// The enum's integer value goes into CapsuleType, and GetSkillType casts it back later.
    /// </summary>
    public void OnSkillStart(FixerClaw.Capsule capsule)
    {
        int type = (int)capsule;
        animator.SetInteger("CapsuleType", type);
        animator.ResetTrigger("AttackNext");
        animator.SetBool("AttackLast", false);
        animator.SetBool("Skill", true);
    }
    /// <summary>
    /// Event 0. CapsuleType returns to 0, so after this GetSkillType yields the Capsule whose value
    /// is 0.
    /// </summary>
    private void SkillEnd()
    {
        int NONE = 0;
        script.OnSkillEnd();
        animator.SetBool("Skill", false);
        animator.SetInteger("CapsuleType", NONE);
    }
    /// <summary>
    /// Event 1. Unlike SkillEnd, Skill stays set and CapsuleType moves to 3, so the animator
    /// continues in the skill and GetSkillType returns the Capsule of value 3.
    /// </summary>
    private void UltimateSkillEnd()
    {
        int ULTIMATE = 3;
        script.OnUltimateSkillEnd();
        animator.SetBool("AttackLast", false);
        animator.SetInteger("CapsuleType", ULTIMATE);
    }
    public void OnAttackNext()
    {
        animator.SetTrigger("AttackNext");
    }
    public void OnAttackLast()
    {
        animator.SetBool("AttackLast", true);
    }
    /// <summary>
    /// Interrupts whatever is running: clears attack and skill state, stops orange and strong spark
    /// emission, hides the ultimate trails and stops every looping sound, so no effect started by
    /// an animation event outlives the interrupted clip.
    /// </summary>
    public void OnGroggyStart()
    {
        animator.ResetTrigger("AttackNext");
        animator.SetBool("AttackLast", false);
        animator.SetBool("Groggy", true);
        animator.SetBool("Attack", false);
        animator.SetBool("Skill", false);
        SetOrangeSparks(false);
        SetUltimateTrail(false);
        SetStrongEffect(false);
        RemoveLoopSound();
    }
    /// <summary>
    /// Only clears Groggy. The script hears about the end later, when the animation fires OnCalled
    /// event 3.
    /// </summary>
    public void OnGroggyTimerEnd()
    {
        animator.SetBool("Groggy", false);
    }
    private void GroggyEnd()
    {
        script.OnGroggyEnd();
    }
    private void SetUltimateTrail(bool isActive)
    {
        foreach (GameObject trail in ultimateTrails)
        {
            trail.SetActive(isActive);
        }
    }
    private void SetStrongEffect(bool isActive)
    {
        foreach (ParticleSystem spark in strongSparks)
        {
            var emission = spark.emission;
            emission.enabled = isActive;
        }
    }
    #endregion
    #region get status
    public bool IsAttacking()
    {
        return animator.GetBool("Attack");
    }
    public bool IsInSkill()
    {
        return animator.GetBool("Skill");
    }
    /// <summary>
    /// The stored integer is cast directly, so the result mirrors whatever was last written, for
    /// example 0 after SkillEnd or 3 after UltimateSkillEnd.
    /// </summary>
    public FixerClaw.Capsule GetSkillType()
    {
        int type = animator.GetInteger("CapsuleType");
        FixerClaw.Capsule capsule = (FixerClaw.Capsule)type;
        return capsule;
    }
    #endregion

    #region anim event called
    private void SetOrangeSparks(bool isActive)
    {
        foreach (ParticleSystem spark in orangeSparks)
        {
            var emission = spark.emission;
            emission.enabled = isActive;
        }
    }
    private void BlueAttackEnd()
    {
        script.OnBlueAttackEnd();
    }
    /// <summary>
    /// Attack event 11 turns on the sparks; attack event 10 turns them off again.
    /// </summary>
    private void OrangeRunStart()
    {
        SetOrangeSparks(true);
        script.OnOrangeRunStart();
    }
    /// <summary>
    /// Clearing AttackLast here ends any queued final step together with the run.
    /// </summary>
    private void OrangeRunEnd()
    {
        SetOrangeSparks(false);
        animator.SetBool("AttackLast", false);
    }
    private void BlueAttackStart()
    {
        script.OnBlueAttackStart();
    }
    /// <summary>
    /// The trails shown here are not hidden by UltimateAttackEnd; OnCalled event 4, groggy or death
    /// hides them.
    /// </summary>
    private void UltimateAttackStart()
    {
        SetUltimateTrail(true);
        script.OnUltimateAttackStart();
    }
    private void StrongAttack(bool isFirst)
    {
        script.OnStrongAttack(isFirst);
    }
    private void UltimateAttackEnd()
    {
        script.OnUltimateAttackEnd();
    }
    private void StartHealing()
    {
        script.OnStartHealing();
    }
    #endregion
    #region Unity anim event handler
    /// <summary>
    /// Attack-event IDs are grouped in tens by move family. IDs not listed get only the base class
    /// handling.
    /// </summary>
    public override void AttackCalled(int i)
    {
        base.AttackCalled(i);
        switch (i)
        {
            // blue
            case 0: BlueAttackEnd(); break;
            case 1: BlueAttackStart(); break;
            // orange
            case 10: OrangeRunEnd(); break;
            case 11: OrangeRunStart(); break;
            // ultimate
            case 30: UltimateAttackEnd(); break;
            case 31: UltimateAttackStart(); break;
            // strong attack
            case 40: StrongAttack(true); SetStrongEffect(false); break;
            case 41: StrongAttack(false); break;
        }
    }

    /// <summary>
    /// This ID space is separate from AttackCalled's, so 30 here plays a sound while 30 there ends
    /// the ultimate attack.
    /// </summary>
    public override void OnCalled(int i)
    {
        base.OnCalled(i);
        switch (i)
        {
            // states
            case 0: SkillEnd(); break;
            case 1: UltimateSkillEnd(); break;
            case 2: AttackEnd(); break;
            case 3: GroggyEnd(); break;
            case 4: SetUltimateTrail(false); break;
            case 5: SetStrongEffect(true); break;
            // healing
            case 10: StartHealing(); break;
            // sounds
            case 20: MakeSound(SoundKey.NORMAL); break;
            case 21: MakeSound(SoundKey.STRONG1); break;
            case 22: MakeSound(SoundKey.STRONG2); break;
            case 23: MakeSound(SoundKey.INJECTION); break;
            case 24: MakeSound(SoundKey.BLUE_CAST1); break;
            case 25: MakeSound(SoundKey.BLUE_CAST2); break;
            case 26: MakeSound(SoundKey.BLUE_ATK); break;
            case 27: MakeSound(SoundKey.BLUE_END); break;
            // The heal loop keeps playing until event 29, groggy or death stops it.
            case 28: MakeSoundLoop(SoundKey.HEAL); break;
            case 29: RemoveLoopSound(SoundKey.HEAL); break;
            case 30: MakeSound(SoundKey.RED_CAST); break;
            // Both move layers start and stop together. A second start event while they play
            // returns the existing players.
            case 31: MakeSoundLoop(SoundKey.RED_MOVE1); MakeSoundLoop(SoundKey.RED_MOVE2); break;
            case 32: RemoveLoopSound(SoundKey.RED_MOVE1); RemoveLoopSound(SoundKey.RED_MOVE2); break;
            case 33: MakeSound(SoundKey.RED_END); break;
            case 34: MakeSound(SoundKey.INJECTION); break;
            case 35: MakeSound(SoundKey.ULTI_CAST_END); break;
            case 36: MakeSound(SoundKey.ULTI_ATK); break;
            case 37: MakeSound(SoundKey.ULTI_MOVE); break;
            case 38: MakeSound(SoundKey.ULTI_END); break;
            case 39: MakeSound(SoundKey.DEAD1); break;
            case 40: MakeNoise(); break;
            case 41: MakeSound(SoundKey.DEAD2); break;
            case 42: MakeSound(SoundKey.HEAL_END); break;
        }
    }

    public override void AttackDamageTimeCalled()
    {
        base.AttackDamageTimeCalled();
        script.OnAttackDamageTimeCalled();
    }

    #endregion

    #region Dead Motion
    public override bool HasDeadMotion() { return true; }
    /// <summary>
    /// Effects and every loop are stopped before Dead is raised, so nothing started by an
    /// interrupted clip keeps running after death.
    /// </summary>
    public override void PlayDeadMotion()
    {
        base.PlayDeadMotion();

        // effects
        SetOrangeSparks(false);
        SetUltimateTrail(false);
        SetStrongEffect(false);
        RemoveLoopSound();
        // animation
        animator.SetBool("Dead", true);
    }
    #endregion

    #region util
    /// <summary>
    /// Returns empty when no script is set. When the key is absent, TryGetValue leaves soundSrc at
    /// null. Callers treat both the same through IsNullOrEmpty.
    /// </summary>
    private string GetSoundSrc(string key)
    {
        string soundSrc = string.Empty;
        if (script == null) return soundSrc;
        script.model.metaInfo.soundTable.TryGetValue(key, out soundSrc);
        return soundSrc;
    }
    public SoundEffectPlayer MakeNoise(float vol = 1f)
    {
        // Random.value lies in [0, 1], so values below 0.5 pick NOISE1 and the rest NOISE2,
        // roughly an even split.
        float random = UnityEngine.Random.value;
        string noise = random < 0.5f ? SoundKey.NOISE1 : SoundKey.NOISE2;
        return MakeSound(noise, vol);

    }
    public SoundEffectPlayer MakeSound(string src, float vol = 1f)
    {
        Vector3 position = gameObject.transform.position;
        return MakeSound(src, position, vol);
    }
    /// <summary>
    /// Logs and returns null when the key resolves to nothing, so callers must allow a null player.
    /// Otherwise the resolved source goes to SoundEffectPlayer.PlayOnce at the given position.
    /// </summary>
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
    public SoundEffectPlayer MakeSoundLoop(string src, float vol = 1f)
    {
        Transform transform = gameObject.transform;
        return MakeSoundLoop(src, transform, vol);
    }
    /// <summary>
    /// The loop is keyed by the SoundKey string, not by the resolved source, and it is played
    /// against a Transform rather than a fixed position.
    /// </summary>
    public SoundEffectPlayer MakeSoundLoop(string src, Transform transform, float vol = 1f)
    {
        SoundEffectPlayer player = null;
        if (loopSounds.TryGetValue(src, out player))
        {
            return player; // you don't need to add more sound, they should be removed by bool event
        }
        else
        {
            // A failed lookup adds nothing to loopSounds, so a later start event tries the lookup
            // again.
            string soundSrc = GetSoundSrc(src);
            if (string.IsNullOrEmpty(soundSrc))
            {
                Debug.LogError("cannot find sound src");
                return null;
            }
            player = SoundEffectPlayer.Play(soundSrc, transform, vol);
            loopSounds.Add(src, player);
        }
        return player;
    }
    /// <summary>
    /// Clear runs after the loop because a Dictionary cannot be modified while it is being
    /// enumerated.
    /// </summary>
    private void RemoveLoopSound()
    {
        foreach (SoundEffectPlayer player in loopSounds.Values)
        {
            player.Stop();
        }
        loopSounds.Clear();
    }
    /// <summary>
    /// A stop event whose key was never started, or already stopped, does nothing.
    /// </summary>
    private void RemoveLoopSound(string key)
    {
        SoundEffectPlayer player = null;
        if (loopSounds.TryGetValue(key, out player))
        {
            player.Stop();
            loopSounds.Remove(key);
        }
    }
    #endregion
}
