/*
 * Animates a single-Animator creature. Public methods set the Move, Attack, AttackType and Skill
 * parameters for the FixerBlack script, and animation events come back through OnCalled and
 * AttackDamageTimeCalled. Event codes end attacks or skills, report damage timings, spawn weapon,
 * blood or smoke effect prefabs, and play sounds resolved from the model's sound table. Looped
 * sounds are tracked per key in loopSounds so they can be stopped one at a time or all at once on
 * death.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixerBlackAnim : CreatureAnimEventCalled {

    /// <summary>
    /// These are keys into the model's sound table, not resource paths.
    /// </summary>
    private class SoundKey {
        public static string ATTACK1 = "atk1";
        public static string ATTACK2 = "atk2";
        public static string CAST_ATTACK = "cast_atk";
        public static string CAST_LOOP = "cast_loop";
        public static string CAST_START = "cast_start";
        public static string DEAD = "dead";
        public static string SWING = "swing";
    }

    private const string _weaponEffectSrc = "Effect/Creature/FixerBlack/FixerBlackWeaponEffect";
    private const string _smokeEffectSrc = "Effect/Creature/FixerBlack/FixerBlackSmokeEffect";
    private const string _bloodEffectSrc = "Effect/Creature/FixerBlack/FixerBlackBloodEffect";

    private FixerBlack script;
    public GameObject weapon;

    private SpineOptimizerModule _module;

    public void SetScript(FixerBlack script) {
        this.script = script;
        _module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1);
    }
    void Update() {
        if (_module != null) {
            _module.Update();
        }
    }

    /// <summary>
    /// Maps a sound key to its playing loop, with at most one loop per key, and an entry is removed
    /// when its loop is stopped.
    /// </summary>
    private Dictionary<string, SoundEffectPlayer> loopSounds = new Dictionary<string, SoundEffectPlayer>();

    public void OnMove() {
        animator.SetBool("Move", true);
    }

    public void OnStop() {
        animator.SetBool("Move", false);
    }

	public void OnAttackStart (int atkType)
	{
		animator.SetInteger("AttackType", atkType);
        animator.SetBool("Attack", true);
    }

    public void OnSkillStart() {
        animator.SetBool("Skill", true);
    }
    /// <summary>
    /// Attack and Skill stay true from their start until the matching end event clears them, so
    /// these report whether that animation is still under way.
    /// </summary>
    public bool IsAttacking() {
        return animator.GetBool("Attack");
    }
    public bool IsInSkill() {
        return animator.GetBool("Skill");
    }
    /// <summary>
    /// The script is notified before the flag is cleared, so IsAttacking still returns true during
    /// OnAttackEnd.
    /// </summary>
    void AttackEnd() {
        script.OnAttackEnd();
        animator.SetBool("Attack", false);
    }

    void SkillEnd() {
        script.OnSkillEnd();
        animator.SetBool("Skill", false);
    }
    void SpecialDamageTimeCalled(int type) {
        script.OnSpecialDamageTimeCalled(type);
    }
    void SkillDamage() {
        script.OnSkillDamage();
    }

    void DeadSceneEffect() {
        script.OnDeadSceneEffect();
    }

    /// <summary>
    /// Placed at the weapon's origin with identity rotation and scaled uniformly by the creature's
    /// currentScale, for example 0.8 on every axis when currentScale is 0.8.
    /// </summary>
    void MakeWeaponEffect() {
        var weaponObj = Prefab.LoadPrefab(_weaponEffectSrc);    
        var scale = Vector3.one * script.movable.currentScale;

        //본에 종속 되야 하는 놈. 
        weaponObj.transform.SetParent(weapon.transform);
        weaponObj.transform.localPosition = Vector3.zero;
        weaponObj.transform.localScale = scale;
        weaponObj.transform.localRotation = Quaternion.identity;

    }
    void MakeSmokeEffect() {
        var smokeObj = Prefab.LoadPrefab(_smokeEffectSrc);
        var scale = Vector3.one * script.movable.currentScale;

        // Unlike the weapon effect, smoke and blood attach to the creature's own transform.
        smokeObj.transform.SetParent(gameObject.transform);
        smokeObj.transform.localPosition = Vector3.zero;
        smokeObj.transform.localScale = scale;
        smokeObj.transform.localRotation = Quaternion.identity;
    }

    void MakeBloodEffect() {
        var bloodObj = Prefab.LoadPrefab(_bloodEffectSrc);
        var scale = Vector3.one * script.movable.currentScale;

        bloodObj.transform.SetParent(gameObject.transform);
        bloodObj.transform.localPosition = Vector3.zero;
        bloodObj.transform.localScale = scale;
        bloodObj.transform.localRotation = Quaternion.identity;
    }

    public override bool HasDeadMotion() {
        return true;
    }

    public override void PlayDeadMotion() {
        base.PlayDeadMotion();
        // Loops are stopped before the dead trigger so that a cast loop cannot outlive the
        // creature.
        RemoveLoopSound();
        animator.SetTrigger("Dead");
    }

	public override void AttackDamageTimeCalled ()
	{
		base.AttackDamageTimeCalled ();
		script.OnAttackDamageTimeCalled ();
	}

	/// <summary>
	/// Codes 0 to 8 handle gameplay timing and effects, with 2, 3 and 4 reporting special damage
	/// types 0, 1 and 2. Codes 20 to 27 handle sound, with 23 starting the cast loop and 26
	/// stopping it. Other codes do nothing.
	/// </summary>
	public override void OnCalled (int i)
	{
		base.OnCalled (i);
		switch (i) 
		{
			case 0:
				AttackEnd();
				break;
		case 1:
				SkillEnd();
				break;
		case 2:
				SpecialDamageTimeCalled(0);
				MakeWeaponEffect();
				break;

		case 3:
				SpecialDamageTimeCalled(1);
				break;
		case 4:
				SpecialDamageTimeCalled(2);
				break;
		case 5:
				SkillDamage();
				MakeWeaponEffect();
				break;
		case 6:
				MakeBloodEffect();
				MakeWeaponEffect();
				break;
		case 7:
				MakeSmokeEffect();
				break;
		case 8:
				MakeWeaponEffect();
				DeadSceneEffect();
				break;
		case 20:
				MakeSound(SoundKey.ATTACK1);
				break;
		case 21:
				MakeSound(SoundKey.SWING); 
				break;
		case 22:
				MakeSound(SoundKey.ATTACK2);    
				break;
		case 23:
				MakeSoundLoop(SoundKey.CAST_LOOP); 
				break;
		case 24:
				MakeSound(SoundKey.CAST_START); 
				break;
		case 25:
				MakeSound(SoundKey.CAST_ATTACK);
				break;
		case 26:
				RemoveLoopSound(SoundKey.CAST_LOOP);
				break;
		case 27:
				MakeSound(SoundKey.DEAD); 
				break;
			default:
				break;
		}
	}
    /// <summary>
    /// If TryGetValue leaves src null, the ?? turns it into an empty string, which callers read as
    /// not found, and a missing script also gives an empty string.
    /// </summary>
    string GetSoundSrc(string key) {
        string src = string.Empty;
        if (script == null) {
            return src;
        }
        script.model.metaInfo.soundTable.TryGetValue(key, out src);
        return src ?? string.Empty;
    }

    public SoundEffectPlayer MakeSound(string src, float vol = 1f) {
        var pos = gameObject.transform.position;
        return MakeSound(src, pos, vol);
    }
	public SoundEffectPlayer MakeSound(string src, Vector3 position, float vol = 1f)
	{
		string ssrc = GetSoundSrc(src);
		if (ssrc == string.Empty) {
			Debug.LogError ("cannot find sound src");
			return null;
		}
		return SoundEffectPlayer.PlayOnce (ssrc, position, vol);
	}

    public SoundEffectPlayer MakeSoundLoop(string src, float vol = 1f) {
        var trans = gameObject.transform;
        return MakeSoundLoop(src, trans, vol);
    }
    /// <summary>
    /// If the key is already present, its existing player is returned unchanged and transform and
    /// vol are ignored, so repeated start events do not stack loops. A key with no sound source
    /// logs an error, returns null and is not recorded.
    /// </summary>
    public SoundEffectPlayer MakeSoundLoop(string src, Transform transform, float vol = 1f) {

        SoundEffectPlayer player = null;
        if (loopSounds.TryGetValue(src, out player)) {            
           
        }
        else {           
            string ssrc = GetSoundSrc(src);
            if (ssrc == string.Empty) {
                Debug.LogError("cannot find sound src");
                return null;
            }
            player = SoundEffectPlayer.Play(ssrc, transform, vol); 
            loopSounds.Add(src, player);            
        }
        return player;
    }

    /// <summary>
    /// Stops every tracked loop and empties the map, so the same keys can start fresh later.
    /// </summary>
    void RemoveLoopSound() {
        foreach (var elem in loopSounds.Values) {
            elem.Stop();
        }
        loopSounds.Clear();
    }

    /// <summary>
    /// Missing keys are ignored, so a stop event without a prior start does nothing.
    /// </summary>
    void RemoveLoopSound(string key) {
        SoundEffectPlayer player = null;
        if (loopSounds.TryGetValue(key, out player)) {
            player.Stop();
            loopSounds.Remove(key);
        }
    }

}
