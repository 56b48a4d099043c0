/*
 * Drives a creature that has two Spine skeletons, a hero form and a villain form. Only one form is
 * active at a time, and the inherited animator field is switched to that form's Animator whenever
 * the form changes. Callers set animator parameters through the public On... and Transform...
 * methods. The clips call back through OnCalled with an integer code, which ends attacks and
 * skills, spawns gun, laser, teleport and damage effect prefabs, shows speech and plays sounds
 * looked up in the model's sound table. SetScript must run first. At most one looping sound and
 * one laser per form are kept, and each is stopped before a replacement starts, on form change, on
 * shooting end and on death.
 */
using UnityEngine;
using UnityEngine.Events;

public class MagicalGirlAnim : CreatureAnimEventCalled
{
    private const string _normalAttackHeroSrc = "Effect/Creature/MagicalGirl/MagicalGirlNormalAttack_Hero";
    private const string _laserHeroSrc_1st = "Effect/Creature/MagicalGirl/MagicalGirlLaser_Hero_1st";
    private const string _laserHeroSrc_2nd = "Effect/Creature/MagicalGirl/MagicalGirlLaser_Hero_2nd";
    private const string _bangHeroSrc = "Effect/Creature/MagicalGirl/MagicalGirlGun_Hero";

    private const string _laserVillainSrc_1st = "Effect/Creature/MagicalGirl/MagicalGirlLaser_Villain_1st";
    private const string _laserVillainSrc_2nd = "Effect/Creature/MagicalGirl/MagicalGirlLaser_Villain_2nd";
    private const string _laserVillainSrc_3rd = "Effect/Creature/MagicalGirl/MagicalGirlLaser_Villain_3rd";

    private const string _teleportSrc = "Effect/Creature/MagicalGirl/MagicalGirlTeleport";
    private const string _dmgEffectSrc = "Effect/Creature/MagicalGirl/MagicalGirlDamageEffect";

    private const string _sound_hero_kiss1 = "hero_kiss1";
    private const string _sound_hero_kiss2 = "hero_kiss2";
    private const string _sound_hero_atk = "hero_atk";
    private const string _sound_hero_portal = "hero_portal";
    private const string _sound_hero_gun_start = "gun_start";
    private const string _sound_hero_gun_shot = "hero_gun_shot";
    private const string _sound_hero_delay1 = "hero_delay1";
    private const string _sound_hero_delay2 = "hero_delay2";
    private const string _sound_hero_delay_loop1 = "hero_delay_loop1";
    private const string _sound_hero_delay_loop2 = "hero_delay_loop2";
    private const string _sound_hero_skill_start = "hero_skill_start";
    private const string _sound_hero_skill_portal1 = "hero_skill_portal1";
    private const string _sound_hero_skill_portal2 = "hero_skill_portal2";
    private const string _sound_hero_skill_castend = "hero_skill_castend";
    private const string _sound_hero_skill_loop = "hero_skill_loop";
    private const string _sound_hero_panic_down = "hero_panic_down";
    private const string _sound_hero_panic_loop = "hero_panic_loop";
    private const string _sound_hero_transform1 = "hero_transform1";
    private const string _sound_hero_transform2 = "hero_transform2";
    private const string _sound_hero_transform3 = "hero_transform3";
    private const string _sound_hero_transform4 = "hero_transform4";
    private const string _sound_hero_smile = "hero_smile";

    private const string _sound_villain_cast_start = "villain_cast_start";
    private const string _sound_villain_cast1 = "villain_cast1";
    private const string _sound_villain_cast2 = "villain_cast2";
    private const string _sound_villain_cast_loop = "villain_cast_loop";
    private const string _sound_villain_dead1 = "villain_dead1";
    private const string _sound_villain_dead2 = "villain_dead2";
    private const string _sound_villain_dead_boom = "villain_dead_boom";
    private const string _sound_villain_dead_end = "villain_dead_end";
    private const string _sound_villain_delay = "villain_delay";
    private const string _sound_villain_down = "villain_down";

    private const string _sound_teleport = "teleport";

    /// <summary>
    /// Every callback except GetSoundSrc dereferences this, so SetScript must run before the
    /// animator can fire any event.
    /// </summary>
    MagicalGirl script;

    public GameObject hero;
    public GameObject villain;
    public GameObject gun;
    public GameObject weapon;
    public GameObject circle;
    public GameObject mouth;

    /// <summary>
    /// The live laser of each form, kept so that a new shot, ShootingEnd or PlayDeadMotion can
    /// Disable it; null when there is none.
    /// </summary>
    MagicalGirlSkillEffect_Hero laser_Hero;
    MagicalGirlLaser_Villain laser_Villain;

    /// <summary>
    /// The single looping sound. MakeSoundLoop stops the old one before storing a new one, and
    /// RemoveLoopSound stops and clears it.
    /// </summary>
    SoundEffectPlayer loopSound;

    /// <summary>
    /// _module1 drives the hero skeleton and _module2 the villain skeleton; both stay null until
    /// SetScript, which is why Update checks them.
    /// </summary>
    SpineOptimizerModule _module1;
    SpineOptimizerModule _module2;

    /// <summary>
    /// Fetched with GetComponent on every access rather than cached; yields null when the form
    /// object is unassigned.
    /// </summary>
    Animator animator_Hero { get { return (hero != null) ? hero.GetComponent<Animator>() : null; } }
    Animator animator_Villain { get { return (villain != null) ? villain.GetComponent<Animator>() : null; } }

    /// <summary>
    /// Both hero and villain must be assigned here, because their SkeletonRenderer components are
    /// read without checks; Init then puts the creature back into hero form.
    /// </summary>
    public void SetScript(MagicalGirl script)
    {
        this.script = script;
        _module1 = new SpineOptimizerModule(hero.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1f);
        _module2 = new SpineOptimizerModule(villain.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1f);
        Init();
    }

    /// <summary>
    /// Ticks both optimizer modules every frame, whichever form is active, once SetScript has
    /// created them.
    /// </summary>
    private void Update()
    {
        if (_module1 != null)
            _module1.Update();
        if (_module2 != null)
            _module2.Update();
    }

    /// <summary>
    /// TransformToHero runs first so that the hero object is active when ChangeDefaultType runs,
    /// since that method returns early for an inactive hero. Phase and Escape are reset there, and
    /// the remaining flags of both animators are cleared here.
    /// </summary>
    public void Init()
    {
        TransformToHero();
        RemoveLoopSound();

        InitAnimator(animator_Hero);
        InitAnimator(animator_Villain);
        ChangeDefaultType();
    }

    /// <summary>
    /// Clears the state flags that IsAttacking, IsInSkill and IsInGroggy read, and sets AttackType
    /// back to 0.
    /// </summary>
    void InitAnimator(Animator anim)
    {
        anim.SetBool("Dead", false);
        anim.SetBool("Move", false);
        anim.SetBool("Attack", false);
        anim.SetBool("Skill", false);
        anim.SetBool("Groggy", false);

        anim.SetInteger("AttackType", 0);
    }

    /// <summary>
    /// The hero clip reports code 3 when it finishes, which routes to ChuEnd.
    /// </summary>
    public void ChuStart()
    {
        animator_Hero.SetTrigger("Chu");
    }

    /// <summary>
    /// Reached through OnCalled code 3. It notifies the script and then rolls a new idle variant.
    /// </summary>
    void ChuEnd()
    {
        script.Chu();
        ChangeDefaultType();
    }

    /// <summary>
    /// Does nothing in villain form; it only ever touches the hero animator.
    /// </summary>
    public void OnBeingAHero()
    {
        if (!hero.activeInHierarchy)
            return;

        animator_Hero.SetBool("Escape", true);
    }

    public void TransformToHero()
    {
        hero.SetActive(true);
        villain.SetActive(false);

        // Every On... method and query after this point targets the hero animator.
        animator = animator_Hero;
        RemoveLoopSound();

        // Phase 0 is the base hero phase, 1 is set by TransformToHysteric and 2 by
        // TransformToVillain.
        animator_Hero.SetInteger("Phase", 0);
        animator_Hero.SetBool("Escape", false);
    }

    public void TransformToHysteric()
    {
        // The guard makes this a no-op once the villain form is showing.
        if (!hero.activeInHierarchy)
            return;

        animator_Hero.SetInteger("Phase", 1);
        // 光線 시전이 끝나면 StartHysteric 함수를 호출함.
    }

    public void TransformToVillain()
    {
        // Transforming again after the switch is ignored, because the hero object is then
        // inactive.
        if (!hero.activeInHierarchy)
            return;

        animator_Hero.SetInteger("Phase", 2);
        // 애니메이션 마지막에 EndTransformToVillain 함수를 호출함.
    }

    /// <summary>
    /// Reached through OnCalled code 4. It swaps which object is active and which animator is
    /// current before notifying the script, so anything the script calls next already drives the
    /// villain.
    /// </summary>
    void EndTransformToVillain()
    {
        villain.SetActive(true);
        hero.SetActive(false);
        RemoveLoopSound();

        animator = animator_Villain;
        script.OnEndTransformToVillain();
    }

    /// <summary>
    /// Acts on whichever form's animator is current.
    /// </summary>
    public void OnMove()
    {
        animator.SetBool("Move", true);
    }

    public void OnStop()
    {
        animator.SetBool("Move", false);
    }

    /// <summary>
    /// AttackType selects the variant. Attack stays true until the clip reports code 0, and
    /// IsAttacking reads that same flag.
    /// </summary>
    public void OnAttackStart(int attackType)
    {
        animator.SetInteger("AttackType", attackType);
        animator.SetBool("Attack", true);
    }

    // Attack 애니메이션의 마지막 frame에서 이 함수를 호출함.
    void AttackEnd()
    {
        // The script is notified before the flag is cleared, so IsAttacking still reports true
        // during OnAttackEnd.
        script.OnAttackEnd();

        animator.SetBool("Attack", false);
    }

    public void OnSkillStart(int attackType)
    {
        // A ShootingEnd trigger that an earlier skill left unconsumed would otherwise stay set
        // into this skill.
        animator.ResetTrigger("ShootingEnd");
        animator.SetInteger("AttackType", attackType);
        animator.SetBool("Skill", true);
    }

    // 캐스팅이 끝났을 때 필요한 처리들을 AnimEvent로 넘기고 난 후 이 함수가 필요하다.
    public void OnCastingEnd()
    {
        // Fires Shoot only in villain form; in hero form the call is ignored.
        if (!villain.activeInHierarchy)
            return;

        animator_Villain.SetTrigger("Shoot");
    }

    /// <summary>
    /// Disables whichever lasers exist and stops the current loop, such as one started by codes 43
    /// or 55, before triggering ShootingEnd on the current animator.
    /// </summary>
    public void ShootingEnd()
    {
        if (laser_Hero != null)
        {
            laser_Hero.Disable();
            laser_Hero = null;
        }

        if (laser_Villain != null)
        {
            laser_Villain.Disable();
            laser_Villain = null;
        }

        RemoveLoopSound();

        animator.SetTrigger("ShootingEnd");
    }

    /// <summary>
    /// Reached through codes 1 and 2, which pass 0 and 1. The value comes from the clip, not from
    /// the current AttackType, and the trigger is reset again so it cannot carry into the next
    /// skill.
    /// </summary>
    void SkillEnd(int attackType)
    {
        script.OnSkillEnd(attackType);

        animator.ResetTrigger("ShootingEnd");
        animator.SetBool("Skill", false);
    }

    public void OnGroggyStart()
    {
        // Groggy stays true from here until the clip reports code 11 after FinishGroggy.
        animator.SetBool("Groggy", true);
    }

    public void FinishGroggy()
    {
        // Only fires the trigger; the flag is cleared later in OnGroggyEnd.
        animator.SetTrigger("GroggyEnd");
    }

    void OnGroggyEnd()
    {
        // Reached through code 11; the script is told before IsInGroggy turns false.
        script.OnGroggyEnd();

        animator.SetBool("Groggy", false);
    }

    /// <summary>
    /// These queries read the current form's animator, so after a form switch they report the other
    /// animator's parameters.
    /// </summary>
    public bool IsAttacking()
    {
        return animator.GetBool("Attack");
    }

    public bool IsInSkill()
    {
        return animator.GetBool("Skill");
    }

    public bool IsInGroggy()
    {
        return animator.GetBool("Groggy");
    }

    public int CurrentAttackType()
    {
        return animator.GetInteger("AttackType");
    }

    public void ChangeDefaultType()
    {
        if (!hero.activeInHierarchy)
            return;

        // The int overload of Random.Range excludes its upper bound, so type is 0, 1 or 2.
        int type = Random.Range(0, 3);
        animator_Hero.SetInteger("DefaultType", type);
    }

    /// <summary>
    /// Reached through code 5, at the end of the death clip.
    /// </summary>
    void AfterDeadScene()
    {
        script.OnAfterDeadScene();
    }

    /// <summary>
    /// Reached through code 6. It spawns the effect at the weapon, scaled by the passage's
    /// scaleFactor, and aims it horizontally at one of the two values GetVerticalRange writes. A
    /// positive localScale.x selects rightTarget with dir 1; any other value selects leftTarget
    /// with dir -1. For example, values of -10 and 10 with localScale.x = -1 give a target of (-10,
    /// weapon y, weapon z). Outside a passage nothing is spawned.
    /// </summary>
    public void NormalAttack_Hero()
    {
        if (script.currentPassage == null)
            return;

        PassageObjectModel passage = script.currentPassage;
        float scaleFactor = passage.scaleFactor;
        float leftTarget = 0;
        float rightTarget = 0;
        float targetPosX = 0;
        float dir = 1;
        Vector3 scale = Vector3.one * scaleFactor;

        passage.GetVerticalRange(ref leftTarget, ref rightTarget);

        GameObject obj = Prefab.LoadPrefab(_normalAttackHeroSrc);
        MagicalGirlNormalAttackEffect_Hero effect = obj.GetComponent<MagicalGirlNormalAttackEffect_Hero>();

        if (effect != null)
        {
            effect.script = script;

            Vector3 dirVec = gameObject.transform.localScale;
            if (dirVec.x > 0)
            {
                dir = 1;
                effect.dir = dir;
                targetPosX = rightTarget;
            }
            else
            {
                dir = -1;
                effect.dir = dir;
                targetPosX = leftTarget;
            }

            obj.transform.position = weapon.transform.position;
            obj.transform.localScale = scale;
            effect.target = new Vector3(targetPosX, obj.transform.position.y, obj.transform.position.z);
        }
    }

    /// <summary>
    /// Reached through code 7. The flash is parented to the gun at its origin and, when
    /// localScale.x is not positive, turned 180 degrees about Y so it faces the other way; the
    /// script is then notified.
    /// </summary>
    void Bang()
    {
        GameObject bang = Prefab.LoadPrefab(_bangHeroSrc);
        Vector3 scale = Vector3.one;
        bang.transform.SetParent(gun.transform);
        bang.transform.localPosition = Vector3.zero;
        bang.transform.localRotation = Quaternion.identity;

        Vector3 vec = gameObject.transform.localScale;
        if (vec.x > 0)
        {
            
        }
        else
        {
            bang.transform.localRotation = Quaternion.Euler(0, 180, 0);
        }

        bang.transform.localScale = scale;

        script.OnBang();
    }

    /// <summary>
    /// Any previous hero laser is disabled first. Phase 1 uses the first prefab and notifies the
    /// script; phase 2 uses the second prefab without notifying; any other phase uses the first
    /// prefab silently. The laser is rotated to 270 degrees on Z when localScale.x is positive and
    /// to 90 otherwise, and it starts at the circle.
    /// </summary>
    public void ShootLaser_Hero(int phase)
    {
        if (laser_Hero != null)
        {
            laser_Hero.Disable();
            laser_Hero = null;
        }

        string src = _laserHeroSrc_1st;
        if (phase == 1)
            script.OnShootLaser_Hero();
        else if (phase == 2)
            src = _laserHeroSrc_2nd;

        GameObject laserObj = Prefab.LoadPrefab(src);
        MagicalGirlSkillEffect_Hero laser = laserObj.GetComponent<MagicalGirlSkillEffect_Hero>();
        if (laser != null)
        {
            laser_Hero = laser;
            laser_Hero.script = script;
        }
        Vector3 vec = gameObject.transform.localScale;

        if (vec.x > 0)
        {
            laserObj.transform.rotation = Quaternion.Euler(0, 0, 270);
        }    
        else
        {
            laserObj.transform.rotation = Quaternion.Euler(0, 0, 90);
        }
        laserObj.transform.position = circle.transform.position;
        
    }

    /// <summary>
    /// Same pattern as the hero version, with three prefabs and a start point at the mouth. Only
    /// phase 1 notifies the script, and rotation and placement are applied only when the laser
    /// component is found.
    /// </summary>
    public void ShootLaser_Villain(int phase)
    {
        if (laser_Villain != null)
        {
            laser_Villain.Disable();
            laser_Villain = null;
        }

        string src = _laserVillainSrc_1st;
        if (phase == 1)
            script.OnShootLaser_Villain();
        else if (phase == 2)
            src = _laserVillainSrc_2nd;
        else if (phase == 3)
            src = _laserVillainSrc_3rd;


        GameObject laserObj = Prefab.LoadPrefab(src);
        MagicalGirlLaser_Villain laser = laserObj.GetComponent<MagicalGirlLaser_Villain>();
        if (laser != null)
        {
            laser.script = script;
            laser_Villain = laser;

            Vector3 vec = gameObject.transform.localScale;

            if (vec.x > 0)
                laser.transform.rotation = Quaternion.Euler(0, 0, 270);
            else
                laser.transform.rotation = Quaternion.Euler(0, 0, 90);

            laserObj.transform.position = mouth.transform.position;
            laserObj.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Reached through code 10, when the hysteric casting finishes.
    /// </summary>
    void StartHysteric()
    {
        script.OnStartHysteric();
    }

    /// <summary>
    /// Builds the path from suffixes; for example, Hero with isAppear true gives _teleportSrc
    /// followed by _Hero_Appear. A prefab that fails to load skips both the effect and the sound,
    /// and the sound plays at the given position rather than at the creature.
    /// </summary>
    public void TeleportEffect(MagicalGirl.Camp camp, Vector3 position, bool isAppear)
    {
        string src = _teleportSrc;
        if (camp == MagicalGirl.Camp.Hero)
            src += "_Hero";
        else
            src += "_Villain";

        if (isAppear)
            src += "_Appear";
        else
            src += "_Disappear";
        
        GameObject obj = Prefab.LoadPrefab(src);

        if (obj == null)
            return;

        obj.transform.position = position;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;

        MakeSound(_sound_teleport, position);
    }

    /// <summary>
    /// Builds the path the same way, with a _Hero or _Villain suffix; it plays no sound.
    /// </summary>
    public void OnMakeDamageEffect(MagicalGirl.Camp camp, Vector3 position)
    {
        string src = _dmgEffectSrc;
        if (camp == MagicalGirl.Camp.Hero)
            src += "_Hero";
        else
            src += "_Villain";

        GameObject obj = Prefab.LoadPrefab(src);

        if (obj == null)
            return;

        obj.transform.position = position;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;
    }

    public override bool HasDeadMotion()
    {
        return true;
    }

    public override void PlayDeadMotion()
    {
        // Lasers and the loop sound are torn down before Dead is set, so no effect keeps running
        // through the death clip, which later reports code 5.
        base.PlayDeadMotion();

        if (laser_Hero != null)
        {
            laser_Hero.Disable();
            laser_Hero = null;
        }

        if (laser_Villain != null)
        {
            laser_Villain.Disable();
            laser_Villain = null;
        }

        RemoveLoopSound();

        animator.SetBool("Dead", true);
    }

    /// <summary>
    /// The base class sees every code first. Codes 0 to 18 drive gameplay, effects and speech, and
    /// codes 30 to 61 play sounds; any other code, including 45, does nothing here.
    /// </summary>
    public override void OnCalled(int i)
    {
        base.OnCalled(i);
        switch (i)
        {
            case 0:
                AttackEnd();
                break;
            case 1:
                SkillEnd(0);
                break;
            case 2:
                SkillEnd(1);
                break;
            case 3:
                ChuEnd();
                break;
            case 4:
                EndTransformToVillain();
                break;
            case 5:
                AfterDeadScene();
                break;
            case 6:
                NormalAttack_Hero();
                break;
            case 7:
                Bang();
                break;
            case 8:
                ShootLaser_Hero(1);
                break;
            case 9:
                ChangeDefaultType();
                break;
            case 10:
                StartHysteric();
                break;
            case 11:
                OnGroggyEnd();
                break;
            case 12:
                // Codes 12 to 17 show the six HERO_SKILL_2 speech lines, in order from 0 to 5.
                script.ShowSpeech(MagicalGirl.SpeechKey.HERO_SKILL_2_0);
                break;
            case 13:
                script.ShowSpeech(MagicalGirl.SpeechKey.HERO_SKILL_2_1);
                break;
            case 14:
                script.ShowSpeech(MagicalGirl.SpeechKey.HERO_SKILL_2_2);
                break;
            case 15:
                script.ShowSpeech(MagicalGirl.SpeechKey.HERO_SKILL_2_3);
                break;
            case 16:
                script.ShowSpeech(MagicalGirl.SpeechKey.HERO_SKILL_2_4);
                break;
            case 17:
                script.ShowSpeech(MagicalGirl.SpeechKey.HERO_SKILL_2_5);
                break;
            case 18:
                ShootLaser_Villain(1);
                break;
            // Sound
            // Hero
            case 30:
                MakeSound(_sound_hero_kiss1);
                break;
            case 31:
                MakeSound(_sound_hero_kiss2);
                break;
            case 32:
                MakeSound(_sound_hero_smile);
                break;
            case 33:
                MakeSound(_sound_hero_atk);
                break;
            case 34:
                MakeSound(_sound_hero_gun_start);
                break;
            case 35:
                MakeSound(_sound_hero_portal);
                break;
            case 36:
                MakeSound(_sound_hero_gun_shot);
                break;
            case 37:
                MakeSound(_sound_hero_delay1);
                break;
            case 38:
                MakeSound(_sound_hero_delay2);
                break;
            case 39:
                MakeSound(_sound_hero_skill_start);
                break;
            case 40:
                MakeSound(_sound_hero_skill_portal1);
                break;
            case 41:
                MakeSound(_sound_hero_skill_portal2);
                break;
            case 42:
                MakeSound(_sound_hero_skill_castend);
                break;
            case 43:
                // Codes 43, 47 and 55 start loops, and each replaces whatever loop was playing.
                MakeSoundLoop(_sound_hero_skill_loop);
                break;
            case 44:
                // Random.value lies in the range 0 to 1, so either clip has an even chance; it
                // plays once, not as a loop.
                string delay_loop_src = _sound_hero_delay_loop1;
                if (Random.value < 0.5f)
                    delay_loop_src = _sound_hero_delay_loop2;
                MakeSound(delay_loop_src);
                break;
            case 45:
                break;
            case 46:
                MakeSound(_sound_hero_panic_down);
                break;
            case 47:
                MakeSoundLoop(_sound_hero_panic_loop);
                break;
            case 48:
                MakeSound(_sound_hero_transform3);
                break;
            case 49:
                MakeSound(_sound_hero_transform4);
                break;
            case 50:
                MakeSound(_sound_hero_transform1);
                break;
            case 51:
                MakeSound(_sound_hero_transform2);
                break;
            // Villain
            case 52:
                MakeSound(_sound_villain_cast_start);
                break;
            case 53:
                MakeSound(_sound_villain_cast1);
                break;
            case 54:
                MakeSound(_sound_villain_cast2);
                break;
            case 55:
                MakeSoundLoop(_sound_villain_cast_loop);
                break;
            case 56:
                MakeSound(_sound_villain_down);
                break;
            case 57:
                MakeSound(_sound_villain_delay);
                break;
            case 58:
                MakeSound(_sound_villain_dead1);
                break;
            case 59:
                MakeSound(_sound_villain_dead2);
                break;
            case 60:
                MakeSound(_sound_villain_dead_boom);
                break;
            case 61:
                MakeSound(_sound_villain_dead_end);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Maps a sound key such as hero_atk to the path stored in the model's soundTable. Without a
    /// script it returns string.Empty, which the MakeSound methods treat as nothing to play.
    /// </summary>
    string GetSoundSrc(string key)
    {
        string src = string.Empty;

        if (script == null)
            return src;

        if (!script.model.metaInfo.soundTable.TryGetValue(key, out src))
        {
            src = string.Empty;
        }

        return src;
    }

    SoundEffectPlayer MakeSound(string src)
    {
        // Sounds are only played while the game state is PLAY. This overload plays once at the
        // unit's current position.
        if (GameManager.currentGameManager.state != GameState.PLAY)
            return null;

        string path = GetSoundSrc(src);

        if (path == string.Empty)
            return null;

        return SoundEffectPlayer.PlayOnce(path, script.model.Unit.transform.position);
    }

    /// <summary>
    /// Same as the overload above but plays at a given position; TeleportEffect uses this one.
    /// </summary>
    SoundEffectPlayer MakeSound(string src, Vector3 position)
    {
        if (GameManager.currentGameManager.state != GameState.PLAY)
            return null;

        string path = GetSoundSrc(src);

        if (path == string.Empty)
            return null;

        return SoundEffectPlayer.PlayOnce(path, position);
    }

    /// <summary>
    /// The old loop is stopped only after a path is found, so a key with no path leaves the current
    /// loop running. The new loop is given the unit's transform rather than a fixed position.
    /// </summary>
    SoundEffectPlayer MakeSoundLoop(string src)
    {
        if (GameManager.currentGameManager.state != GameState.PLAY)
            return null;

        string path = GetSoundSrc(src);

        if (path == string.Empty)
            return null;

        RemoveLoopSound();

        loopSound = SoundEffectPlayer.Play(path, script.model.Unit.transform);

        return loopSound;
    }

    /// <summary>
    /// Does nothing when no loop is stored, so callers may invoke it repeatedly.
    /// </summary>
    void RemoveLoopSound()
    {
        if (loopSound != null)
        {
            loopSound.Stop();
            loopSound = null;
        }
    }
}
