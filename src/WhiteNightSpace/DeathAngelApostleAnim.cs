/*
 * Drives the animator and visuals shared by the death angel apostles. SetScript binds an apostle
 * and points the animator event handler at OnCalled, OnAttackEnd and OnGiveDamage. It also copies
 * the apostle's hair sprite and colour, clones its mask from the angel's mask list and loads an
 * eye effect chosen by stat type. Animation events then flow back into the apostle through those
 * callbacks, while the apostle's state changes (resurrect, escape, suppression, attack start) set
 * animator triggers and bools here. The eye effect and the advent light start hidden and are
 * toggled by these state methods, so SetScript must run before any of them.
 */
using UnityEngine;

namespace WhiteNightSpace
{
    public class DeathAngelApostleAnim : CreatureAnimEventCalled
    {
        // 눈 이펙트
        private const string effectSrc_Def = "Effect/Creature/DeathAngel/EyeEffect_Default";
        private const string effectSrc_Gur = "Effect/Creature/DeathAngel/EyeEffect_Guardian";

        /// <summary>
        /// Set only by SetScript; every callback reaches the apostle through it, so SetScript has
        /// to run before any animation event arrives.
        /// </summary>
        DeathAngelApostle _apostle;
        public DeathAngelApostle DeathAngelApostle { get { return _apostle; } }

        /// <summary>
        /// SetScript registers the anim, attack-end and damage callbacks on this handler.
        /// </summary>
        public AnimatorEventHandler _eventHandler;

        public Transform MaskTransform;
        public Transform EyeTransform;
        public SpriteRenderer HairRenderer;

        public GameObject AdventLight;

        /// <summary>
        /// Looping sounds are created lazily in OnCalled and kept until a subclass destroys and
        /// nulls them; the null checks there keep a repeated cast or wand event from starting a
        /// second loop.
        /// </summary>
        protected SoundEffectPlayer _castingLoop;
        protected SoundEffectPlayer _attackLoop;

        GameObject _eyeEffect;

        public virtual void SetScript(DeathAngelApostle apostle)
        {
            _apostle = apostle;
            _eventHandler.SetAnimEvent(OnCalled);
            _eventHandler.SetAttackEndEvent(OnAttackEnd);
            _eventHandler.SetDamageEvent(OnGiveDamage);

            // hair
            HairRenderer.sprite = WorkerSprite.WorkerSpriteManager.instance.LoadBasicData(WorkerSprite.BasicSpriteRegion.HAIR_FRONT, apostle.data.hairData);
            WorkerSprite.WorkerSpriteSaveData.ColorData hairColor = apostle.data.hairColor;
            HairRenderer.color = new Color(hairColor.r, hairColor.g, hairColor.b, hairColor.a);

            // mask
            GameObject mask = apostle.Angel.AnimScript.Masks[apostle.Index];
            GameObject maskCopy = Instantiate(mask);
            maskCopy.transform.SetParent(MaskTransform);
            maskCopy.transform.localScale = Vector3.one;
            maskCopy.transform.localPosition = Vector3.zero;
            maskCopy.transform.localScale = Vector3.one;

            // eye
            _eyeEffect = Prefab.LoadPrefab(apostle.statType != ApostleStatType.GUARDIAN ? effectSrc_Def : effectSrc_Gur);
            _eyeEffect.transform.SetParent(EyeTransform);
            _eyeEffect.transform.localPosition = Vector3.zero;
            _eyeEffect.gameObject.SetActive(false);

            // The advent light stays hidden until OnEscape or TurnOnAdventLight shows it.
            AdventLight.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns true unconditionally, so apostles always report a death motion.
        /// </summary>
        public override bool HasDeadMotion()
        {
            return true;
        }

        /// <summary>
        /// Animator damage event; subclasses give GiveDamage their own meaning, where the scythe
        /// deals its hit and the spear starts its charge.
        /// </summary>
        public virtual void OnGiveDamage()
        {
            this.DeathAngelApostle.GiveDamage();
        }

        public void OnAttackEnd()
        {
            this.DeathAngelApostle.OnAttackEnd();
        }

        public void Resurrect()
        {
            _eyeEffect.gameObject.SetActive(true);

            animator.SetTrigger("Resurrect");
        }

        /// <summary>
        /// Acts only when WhiteNightDead is set, which OnDeathAngelSuppressed does. It clears the
        /// flag, fires Restart and shows the advent light; with the flag clear, escaping changes
        /// nothing here.
        /// </summary>
        public void OnEscape()
        {
            if (animator.GetBool("WhiteNightDead"))
            {
                animator.SetBool("WhiteNightDead", false);
                animator.SetTrigger("Restart");
                AdventLight.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Uses the same Suppressed trigger as OnDeathAngelSuppressed; only the WhiteNightDead
        /// value differs (false here, true there), and OnEscape later reads that value.
        /// </summary>
        public virtual void OnSuppressed()
        {
            animator.SetBool("WhiteNightDead", false);
            animator.SetTrigger("Suppressed");

            _eyeEffect.gameObject.SetActive(false);
        }

        public void OnDeathAngelSuppressed()
        {
            animator.SetBool("WhiteNightDead", true);
            animator.SetTrigger("Suppressed");

            _eyeEffect.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reached from animation event 0: it hides the light and shows the eye, still fires the
        /// light animator's Run trigger, then tells the apostle the advent is over.
        /// </summary>
        public void OnAdevntEnd()
        {
            AdventLight.gameObject.SetActive(false);
            _eyeEffect.gameObject.SetActive(true);
            AdventLight.GetComponent<Animator>().SetTrigger("Run");

            this.DeathAngelApostle.OnAdventEnd();
        }

        public void TurnOnAdventLight()
        {
            AdventLight.gameObject.SetActive(true);
            AdventLight.GetComponent<Animator>().SetTrigger("Run");
        }

        /// <summary>
        /// Maps animation-event ids to sounds or actions. Subclasses call this first and then run
        /// their own switch, so an id handled here (such as 2004) also reaches the subclass.
        /// </summary>
        public override void OnCalled(int i)
        {
            switch (i)
            {
                case 1001: // Spear_Castin_start
                case 2001: // AllApostle_Cast_Start
                    {
                        // The cast loop is started only once; casting event 1001 and 2001 share
                        // it.
                        if (_castingLoop == null)
                        {
                            _castingLoop = this.DeathAngelApostle.MakeSoundLoop("creature/WhiteNight/Apostle_Cast");
                        }
                    }
                    break;

                case 2002: // AllApostle_Attack1_Start
                    this.DeathAngelApostle.MakeSound("creature/WhiteNight/Apostle_Spear_Delay");
                    break;

                case 2003: // AllApostle_Attack2_Start
                    this.DeathAngelApostle.MakeSound("creature/WhiteNight/Apostle_Spear_Dash");
                    break;

                case 1002: // Spear_Attack
                    this.DeathAngelApostle.MakeSound("creature/WhiteNight/Apostle_Wand_Start");

                    break;

                case 1003:
                    if (_attackLoop == null)
                    {
                        _attackLoop = this.DeathAngelApostle.MakeSoundLoop("creature/WhiteNight/Apostle_Wand_Loop");
                    }
                    break;

                case 3001:
                    this.DeathAngelApostle.MakeSound("creature/WhiteNight/Apostle_Scythe");
                    break;

                case 100: // WhiteNight_Real_Death
                    this.DeathAngelApostle.MakeSound("creature/WhiteNight/Apostle_RealDead");
                    break;

                case 101: // Lucifer_Grogy_0
                    this.DeathAngelApostle.MakeSound("creature/deathangel/Lucifer_Apostle_Grogy0");
                    break;

                // Event 0 marks the end of the advent light animation.
                case 0: // Advent_Light_End
                    OnAdevntEnd();
                    break;

                case 2005: // AllApostle_Death
                    break;
                case 2004:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// An attackType of 0 leaves the AttackType integer untouched, so the spear, which calls
        /// with no argument, only fires Attack, while the scythe passes 1, 2 or 3.
        /// </summary>
        public virtual void OnStartAttack(int attackType = 0)
        {
            if (attackType != 0)
            {
                animator.SetInteger("AttackType", attackType);
            }
            animator.SetTrigger("Attack");
        }

        /// <summary>
        /// Each trigger is reset only if the controller defines it, since apostle animators of
        /// different types carry different parameter sets.
        /// </summary>
        public virtual void ResetParam()
        {
            if (AnimatorUtil.HasParameter(animator, "Attack"))
            {
                animator.ResetTrigger("Attack");
            }

            if (AnimatorUtil.HasParameter(animator, "CastingEnd"))
            {
                animator.ResetTrigger("CastingEnd");
            }

            if (AnimatorUtil.HasParameter(animator, "AttackEnd"))
            {
                animator.ResetTrigger("AttackEnd");
            }
        }

        public override void Stop()
        {
            base.Stop();
        }
    }
}
