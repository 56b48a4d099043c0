/*
 * Runs FixerRed's animations and the effects tied to them. Gameplay code sets Attack, Skill,
 * IsNear and Move through the On* methods. Animation events arrive through OnCalled, which ends
 * attacks and skills, spawns effect prefabs and fires or attaches lasers, and through
 * AttackCalled, which passes damage timings to the script. Lasers come in two modes: a loose one
 * destroyed after _laserRemainTime, and one parented to the weapon and kept in _laser until event
 * 6. SetScript must run first, because lasers, gun fire and sounds read the script.
 */
using UnityEngine;

public class FixerRedAnim : CreatureAnimEventCalled
{
    const string _laserSrc = "Effect/Creature/FixerRed/FixerRedLaser";
    const string _eyeTrailSrc = "Effect/Creature/FixerRed/FixerRedEyeTrail";
    const string _bladeTrailSrc = "Effect/Creature/FixerRed/FixerRedBladeTrail";
    const string _GunFireSrc = "Effect/Creature/FixerRed/FixerRedGunFire";
    const string _deadSparkSrc = "Effect/Creature/FixerRed/FixerRedDeadSpark";
    const string _deadBoomSrc = "Effect/Creature/FixerRed/FixerRedDeadBoom";
    /// <summary>
    /// Used as the AutoDestroyer destroyTime for shot lasers only; attached lasers last until
    /// RemoveLaser.
    /// </summary>
    const float _laserRemainTime = 0.5f;
    #region sound key
    private class SoundKey
    {
        public static string ATTACK = "atk";
        public static string DEAD = "dead";
        public static string GUN_ATTACK = "gun_atk";
        public static string GUN_CAST = "gun_cast";
    }
    #endregion
    private FixerRed script;
    public GameObject weapon;
    public GameObject eye;
    /// <summary>
    /// The attached laser created by event 4, cleared by RemoveLaser.
    /// </summary>
    private GameObject _laser;
    private SpineOptimizerModule _module;

    #region init
    public void SetScript(FixerRed script)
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
    /// <summary>
    /// A near skill spawns an eye trail parented to the eye with its local transform reset, so it
    /// follows the eye. A far skill spawns nothing here.
    /// </summary>
    public void OnSkillStart(bool isNear)
    {
        if (isNear)
        {
            GameObject eyeTrail = Prefab.LoadPrefab(_eyeTrailSrc);
            eyeTrail.transform.SetParent(eye.transform);
            eyeTrail.transform.localPosition = Vector3.zero;
            eyeTrail.transform.localScale = Vector3.one;
            eyeTrail.transform.localRotation = Quaternion.identity;
        }
        animator.SetBool("IsNear", isNear);
        animator.SetBool("Skill", true);
    }
    /// <summary>
    /// OnCalled events 1 and 2 choose the near and far variants passed on to the script.
    /// </summary>
    private void SkillEnd(bool isNear)
    {
        script.OnSkillEnd(isNear);
        animator.SetBool("Skill", false);
    }
    public void OnAttackStart(bool isNear)
    {
        animator.SetBool("IsNear", isNear);
        animator.SetBool("Attack", true);
    }
    private void AttackEnd()
    {
        script.OnAttackEnd();
        animator.SetBool("Attack", false);
    }
    private void DamageCalled(int i)
    {
        script.OnDamageTimeCalled(i);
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
    public bool IsAttacking()
    {
        return animator.GetBool("Attack");
    }
    public bool IsInSkill()
    {
        return animator.GetBool("Skill");
    }
    public bool IsNear()
    {
        return animator.GetBool("IsNear");
    }
    #endregion
    #region laser
    /// <summary>
    /// Places the laser at the weapon's world position and gives it the script reference so the
    /// laser can report to it.
    /// </summary>
    private GameObject MakeLaser()
    {
        GameObject laser = Prefab.LoadPrefab(_laserSrc);
        laser.transform.position = weapon.transform.position;
        FixerRedLaser laserScript = laser.GetComponent<FixerRedLaser>();
        laserScript.script = script;
        return laser;
    }
    /// <summary>
    /// Facing comes from the sign of localScale.x: positive aims with a 270 degree Z rotation, zero
    /// or negative with 90. The laser is not parented, so it stays where it was fired.
    /// </summary>
    private void ShootLaser()
    {
        GameObject laser = MakeLaser();
        if (gameObject.transform.localScale.x > 0f)
        {
            laser.transform.rotation = Quaternion.Euler(0f, 0f, 270f);
        }
        else
        {
            laser.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        }
        SetActiveLaser(laser, true);
        AutoDestroyer destroyer = laser.AddComponent<AutoDestroyer>();
        destroyer.destroyTime = _laserRemainTime;
    }
    /// <summary>
    /// Rotation is set to identity before parenting. SetParent keeps world pose by default, so the
    /// laser starts unrotated in world space and then follows the weapon.
    /// </summary>
    private GameObject AttachLaser()
    {
        GameObject laser = MakeLaser();
        laser.transform.rotation = Quaternion.identity;
        laser.transform.SetParent(weapon.transform);
        return laser;
    }
    /// <summary>
    /// The laser is deactivated before Destroy because Unity defers destruction to the end of the
    /// frame. Nulling _laser makes a repeat call do nothing.
    /// </summary>
    private void RemoveLaser()
    {
        if (_laser != null)
        {
            SetActiveLaser(_laser, false);
            Destroy(_laser);
            _laser = null;
        }
    }
    private void SetActiveLaser(GameObject laser, bool isActive)
    {
        FixerRedLaser laserScript = laser.GetComponent<FixerRedLaser>();
        if (laserScript != null)
        {
            laserScript.SetActive(isActive);
        }
    }
    #endregion

    private void BladeEffect()
    {
        GameObject bladeEffect = Prefab.LoadPrefab(_bladeTrailSrc);
        bladeEffect.transform.SetParent(weapon.transform);
        bladeEffect.transform.localPosition = Vector3.zero;
        bladeEffect.transform.localScale = Vector3.one;
        bladeEffect.transform.localRotation = Quaternion.identity;
    }
    /// <summary>
    /// Parented to the effect layer, not the weapon, so the flash stays where it spawned. Scale
    /// follows the creature's current movable scale; a currentScale of 0.8 gives (0.8, 0.8, 0.8).
    /// Facing left is shown by a 180 degree Y rotation instead of a negative scale.
    /// </summary>
    private void GunFire()
    {
        GameObject gunFire = Prefab.LoadPrefab(_GunFireSrc);
        Vector3 scale = Vector3.one * script.movable.currentScale;
        gunFire.transform.SetParent(EffectLayer.currentLayer.transform);
        gunFire.transform.position = weapon.transform.position;
        gunFire.transform.localScale = scale;
        if (gameObject.transform.localScale.x > 0f)
        {
            gunFire.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        }
        else
        {
            gunFire.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        }
    }
    /// <summary>
    /// After the local transform is reset, local Z is rescaled so world Z matches world X. For a
    /// lossyScale of (2, 2, 1) the ratio is 2 and local Z becomes 2.
    /// </summary>
    private void DeadSparkEffect()
    {
        GameObject deadSpark = Prefab.LoadPrefab(_deadSparkSrc);
        deadSpark.transform.SetParent(gameObject.transform);
        deadSpark.transform.localPosition = Vector3.zero;
        deadSpark.transform.localScale = Vector3.one;
        deadSpark.transform.localRotation = Quaternion.identity;
        Vector3 lossyScale = deadSpark.transform.lossyScale;
        Vector3 localScale = deadSpark.transform.localScale;
        float ratio = lossyScale.x / lossyScale.z;
        localScale.z *= ratio;
        deadSpark.transform.localScale = localScale;
    }
    /// <summary>
    /// Same Z correction as the spark, but parented to the eye and started by OnCalled event 5
    /// rather than by PlayDeadMotion.
    /// </summary>
    private void DeadBoomEffect()
    {
        GameObject deadBoom = Prefab.LoadPrefab(_deadBoomSrc);
        deadBoom.transform.SetParent(eye.transform);
        deadBoom.transform.localPosition = Vector3.zero;
        deadBoom.transform.localScale = Vector3.one;
        deadBoom.transform.localRotation = Quaternion.identity;
        Vector3 lossyScale = deadBoom.transform.lossyScale;
        Vector3 localScale = deadBoom.transform.localScale;
        float ratio = lossyScale.x / lossyScale.z;
        localScale.z *= ratio;
        deadBoom.transform.localScale = localScale;
    }
    #region Dead Motion
    public override bool HasDeadMotion() { return true; }
    /// <summary>
    /// The spark starts together with the Dead trigger; the boom comes later, from the animation's
    /// event 5.
    /// </summary>
    public override void PlayDeadMotion()
    {
        base.PlayDeadMotion();

        // animation
        animator.SetTrigger("Dead");
        // effects for dead animation
        DeadSparkEffect();
    }
    #endregion

    #region Unity anim event handler
    public override void OnCalled(int i)
    {
        base.OnCalled(i);
        switch (i)
        {
            case 0: AttackEnd(); break;
            case 1: SkillEnd(true); break;
            case 2: SkillEnd(false); break;
            case 3: ShootLaser(); break;
            // The attached laser is stored so that event 6 can find and remove it.
            case 4: _laser = AttachLaser(); SetActiveLaser(_laser, true); break;
            case 5: DeadBoomEffect(); break;
            case 6: RemoveLaser(); break;
            case 7: BladeEffect(); break;
            case 8: GunFire(); break;
            case 20: MakeSound(SoundKey.GUN_CAST); break;
            case 21: MakeSound(SoundKey.GUN_ATTACK); break;
            case 22: MakeSound(SoundKey.ATTACK); break;
            case 23: MakeSound(SoundKey.DEAD); break;
        }
    }
    /// <summary>
    /// The event ID is forwarded unchanged to the script's OnDamageTimeCalled.
    /// </summary>
    public override void AttackCalled(int i)
    {
        base.AttackCalled(i);
        DamageCalled(i);
    }
    #endregion

    #region util
    /// <summary>
    /// A missing script or key gives an empty or null result, which MakeSound logs before returning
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
