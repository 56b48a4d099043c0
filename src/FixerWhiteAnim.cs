/*
 * Animates FixerWhite and spawns its laser and death effects. The script starts actions through
 * TryPray, OnBladeStart and OnCannonStart, which set animator parameters. Animation events come
 * back through OnCalled to end those actions, fire a timed laser or attach one to the weapon,
 * start the death effects and play sounds. The Pray, Blade and Cannon booleans serve as the state
 * the script reads back, and both the Spine optimizer and sound lookups need SetScript to have
 * run.
 */
using UnityEngine;

public class FixerWhiteAnim : CreatureAnimEventCalled
{
    const string _laserSrc = "Effect/Creature/FixerWhite/FixerWhiteLaser";
    const string _deadSmokeSrc = "Effect/Creature/FixerWhite/FixerWhiteDeadSmoke";
    const float _laserRemainTime = 0.5f;
    #region sound key
    private class SoundKey
    {
        public static string CAST1 = "cast1";
        public static string CAST2 = "cast2";
        public static string CIRCLE_ATTACK = "circle_attack";
        public static string CIRCLE_CAST = "circle_cast";
        public static string CIRCLE_CAST_END = "circle_cast_end";
        public static string DEAD = "dead";
        public static string LONG_ATTACK = "long_attack";
        public static string LONG_CAST = "long_cast";
        public static string REFLECT = "reflect";
    }
    #endregion
    private FixerWhite script;
    public GameObject weapon;
    /// <summary>
    /// Holds the weapon-attached laser from event 9 until event 11 removes it.
    /// </summary>
    private GameObject _laser;
    private SpineOptimizerModule _module;
    #region init
    public void SetScript(FixerWhite script)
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
    /// Only fires the trigger. Pray is set later by event 8 through OnPrayStart, so IsPraying stays
    /// false until the animation reaches that event.
    /// </summary>
    public void TryPray()
    {
        animator.SetTrigger("TryPray");
    }
    private void OnPrayStart()
    {
        animator.SetBool("Pray", true);
    }
    /// <summary>
    /// The script is notified while Pray is still true, and Pray is cleared afterwards.
    /// </summary>
    private void PrayEnd()
    {
        script.OnPrayEnd();
        animator.SetBool("Pray", false);
    }
    public void OnBladeStart()
    {
        animator.SetBool("Blade", true);
    }
    private void BladeEnd()
    {
        script.OnBladeEnd();
        animator.SetBool("Blade", false);
    }
    public void OnCannonStart()
    {
        animator.SetBool("Cannon", true);
    }
    private void CannonEnd()
    {
        script.OnCannonEnd();
        animator.SetBool("Cannon", false);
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
    public bool IsUsingBlade()
    {
        return animator.GetBool("Blade");
    }
    public bool IsShootingCannon()
    {
        return animator.GetBool("Cannon");
    }
    public bool IsPraying()
    {
        return animator.GetBool("Pray");
    }
    #endregion
    #region laser
    /// <summary>
    /// The laser component is optional here: a prefab without one is still placed at the weapon,
    /// just without the script reference.
    /// </summary>
    private GameObject MakeLaser()
    {
        GameObject laser = Prefab.LoadPrefab(_laserSrc);
        laser.transform.position = weapon.transform.position;
        FixerWhiteLaserScript laserScript = laser.GetComponent<FixerWhiteLaserScript>();
        if (laserScript != null)
        {
            laserScript.script = script;
        }
        return laser;
    }
    /// <summary>
    /// A positive localScale.x aims with a 270 degree Z rotation, otherwise 90. AutoDestroyer
    /// removes the unparented laser after _laserRemainTime.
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
    /// Identity rotation is applied before SetParent, which keeps world pose by default, so the
    /// laser starts level and then follows the weapon.
    /// </summary>
    private GameObject AttachLaser()
    {
        GameObject laser = MakeLaser();
        laser.transform.rotation = Quaternion.identity;
        laser.transform.SetParent(weapon.transform);
        return laser;
    }
    /// <summary>
    /// Deactivation comes first because Destroy only takes effect at the end of the frame; clearing
    /// _laser makes repeat calls do nothing.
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
        FixerWhiteLaserScript laserScript = laser.GetComponent<FixerWhiteLaserScript>();
        if (laserScript != null)
        {
            laserScript.SetActive(isActive);
        }
    }

    #endregion
    /// <summary>
    /// Local Z is rescaled by lossy X over lossy Z so the smoke's world Z matches its world X;
    /// lossyScale (1.5, 1.5, 0.5) gives a ratio of 3 and local Z 3.
    /// </summary>
    private void DeadSmokeEffect()
    {
        GameObject deadSmoke = Prefab.LoadPrefab(_deadSmokeSrc);
        deadSmoke.transform.SetParent(gameObject.transform);
        deadSmoke.transform.localPosition = Vector3.zero;
        deadSmoke.transform.localScale = Vector3.one;
        deadSmoke.transform.localRotation = Quaternion.identity;
        Vector3 lossyScale = deadSmoke.transform.lossyScale;
        Vector3 localScale = deadSmoke.transform.localScale;
        float ratio = lossyScale.x / lossyScale.z;
        localScale.z *= ratio;
        deadSmoke.transform.localScale = localScale;
    }
    /// <summary>
    /// Event 7 spawns the smoke first, then lets the script run its own death-scene handling.
    /// </summary>
    private void DeadSceneEffect()
    {
        DeadSmokeEffect();
        script.OnDeadSceneEffect();
    }

    #region Dead Motion
    public override bool HasDeadMotion() { return true; }
    /// <summary>
    /// Only raises the trigger; the smoke and script callback wait for the animation's event 7.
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
    /// IDs 0 to 3 and 7 to 11 drive actions and lasers, 20 to 25 play sounds, and unlisted IDs get
    /// only the base class handling.
    /// </summary>
    public override void OnCalled(int i)
    {
        base.OnCalled(i);
        switch (i)
        {
            case 0: CannonEnd(); break;
            case 1: BladeEnd(); break;
            case 2: PrayEnd(); break;
            case 3: ShootLaser(); break;
            case 7: DeadSceneEffect(); break;
            case 8: OnPrayStart(); break;
            case 9: _laser = AttachLaser(); SetActiveLaser(_laser, true); break;
            case 11: RemoveLaser(); break;
            case 20: MakeSound(SoundKey.LONG_CAST); break;
            case 21: MakeSound(SoundKey.LONG_ATTACK); break;
            case 22: MakeSound(SoundKey.CIRCLE_CAST); break;
            case 23: MakeSound(SoundKey.CIRCLE_CAST_END); break;
            case 24: MakeSound(SoundKey.CIRCLE_ATTACK); break;
            case 25: MakeSound(SoundKey.DEAD); break;
        }
    }
    #endregion

    /// <summary>
    /// Plays the reflect sound at the creature's position; no OnCalled event plays it, so only a
    /// direct call does.
    /// </summary>
    public SoundEffectPlayer MakeReflectSound(float vol = 1f)
    {
        return MakeSound(SoundKey.REFLECT, vol);
    }
    #region util
    /// <summary>
    /// A missing script or key yields empty or null, which MakeSound logs before returning null.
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
