/*
 * Animates the White Night creature and owns its advent clock UI, attack effect, suppress animator
 * and Spine optimizer module. SetScript must run first: it routes the event handler's animation
 * calls into OnCalled, builds the UI, resets the animator and effects through InitParam, and hands
 * references to the attack collider and camera helper. Update also drives the DeathAngel script's
 * own Update each frame. OnEscape moves the animator to the outside state and InitParam brings it
 * back. PlayDeadMotion either plays the suppressed animation or hides the creature behind an
 * explosion.
 */
using System.Collections.Generic;
using CreatureCameraUtil;
using UnityEngine;

namespace WhiteNightSpace
{
    public class DeathAngelAnim : CreatureAnimEventCalled
    {
        private const string explodeEffect = "Effect/Creature/DeathAngel/WhiteNightExplode";

        // Script
        private DeathAngel _script;

        // UI
        private AdventClockUI _adventUI;
        public AdventClockUI AdventClockUI { get { return _adventUI; } }

        public AnimatorEventHandler _eventHandler;
        public Vector2 _mouseEventSize;

        private DeathAngelVoidAction _workEndSkill;

        // 회피 스킬 시 공격 이펙트
        public GameObject _attackEffect;
        public DeathAngelAttackCollider _attackCollider;

        public Animator SuppressAnimator;

        [Header ("Mask")]
        public GameObject[] Masks;

        public CreatureCameraUtil_Inspector _escapeSenseInspector;

        SpineOptimizerModule _module;

        public DeathAngel Script
        {
            get { return _script; }
        }

        public void SetScript(DeathAngel deathAngel)
        {
            _script = deathAngel;
            _eventHandler.SetAnimEvent(OnCalled);

            _adventUI = EffectLayer.currentLayer.GenAdventUI();
            InitApostleNames(Script.GetApostleNames());
            // InitParam sets the Return trigger, and it is reset right after, so setup leaves no
            // pending Return transition.
            InitParam();

            // 혹시 모를 예외 처리.
            animator.ResetTrigger("Return");

            _attackEffect.SetActive(false);
            _attackCollider._deathAngel = deathAngel;

            SuppressAnimator.gameObject.SetActive(false);

            Script.SetCameraUtil(_escapeSenseInspector);

            _module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), _script.model);
        }

        private void Start()
        {
            // Resizes the unit's mouse target collider only when a target exists; the target is
            // expected to carry a BoxCollider2D.
            if(Script.Unit._unitMouseEventTarget != null)
            {
                BoxCollider2D _boxColider = Script.Unit._unitMouseEventTarget.GetComponent<BoxCollider2D>();
                _boxColider.size = _mouseEventSize;
            }
        }
        
        private void Update()
        {
            // The script's per-frame logic runs only while this object is active, so hiding it in
            // PlayDeadMotion also stops those calls.
            Script.Update();
            if(_module != null) _module.Update();
        }

        public void StartWorkSkill(DeathAngelVoidAction deathAngelVoidAction)
        {
            _workEndSkill = deathAngelVoidAction;
			ActivateSkill();
        }

        public override void OnCalled(int i)
        {
            switch (i)
            {
                // 공격 체크 시작
                case (int)DeathAngelAnimationEvent.SpecialPatternStart:
					break;

                case (int)DeathAngelAnimationEvent.AttackEnd:
                    // The stored work-end callback runs once and is cleared, so later AttackEnd
                    // events do nothing until StartWorkSkill stores another.
                    if(_workEndSkill != null)
                    {
                        _workEndSkill();
                    }
                    _workEndSkill = null;
                    break;
            

                case (int)DeathAngelAnimationEvent.AttackStart:
                    // The attack effect is shown and restarted only once the creature is outside.
                    if (animator.GetBool("Outside"))
                    {
                        _attackEffect.gameObject.SetActive(true);
                        _attackEffect.GetComponent<Animator>().SetTrigger("Reset");
                    }
                    break;

                case (int)DeathAngelAnimationEvent.PatternAttack:
                    Script.MakeSound("creature/WhiteNight/WhiteNight_Atk");
                    break;
                case (int)DeathAngelAnimationEvent.CorpseHand:
                    Script.MakeSound("creature/WhiteNight/WhiteNight_Dead1");
                    break;
                case (int)DeathAngelAnimationEvent.CorpseJump:
                    Script.MakeSound("creature/WhiteNight/WhiteNight_Dead2");
                    break;
                case (int)DeathAngelAnimationEvent.CorpseExplode:
                    Script.MakeSound("creature/WhiteNight/WhiteNight_Dead3");
                    break;
            }
        }

        public void SetLessMovement(bool state)
        {
            animator.SetBool("LessMovement", state);
        }

        public void ActivateSkill()
        {
            animator.SetTrigger("Special");
        }

        public override bool HasDeadMotion()
        {
            return true;
        }

        public override void PlayDeadMotion()
        {
            if(Script.IsKilledByConfess())
            {
                animator.SetTrigger("Suppressed");
            }
            else
            {
                Script.MakeSound("creature/deathangel/Lucifer_yaduafinish_poof");
                gameObject.SetActive(false);
                GameObject particle = Prefab.LoadPrefab(explodeEffect);
                Vector3 position = Script.movable.GetCurrentViewPosition();
                // Raised by 3 scaled units, so currentScale 0.5 puts the effect 1.5 above the view
                // position.
                position.y += 3 * Script.movable.currentScale;
                particle.transform.position = position;
                particle.transform.localScale = Vector3.one;
            }
        }

        public void OnEscape()
        {
            animator.SetBool("Outside", true);
            _attackEffect.SetActive(true);
        }

        public void InitParam()
        {
            // Reactivates the object, undoing the hiding done by PlayDeadMotion.
            gameObject.SetActive(true);
            SetLessMovement(false);
            animator.SetBool("Outside", false);
            animator.SetTrigger("Return");

            _attackEffect.SetActive(false);
            SuppressAnimator.gameObject.SetActive(false);
        }

        public void InitApostleNames(List<string> names)
        {
            for (int i = 0; i < names.Count; ++i)
            {
                // Names go to clock slots by list index, from 0 up to the list's count.
                AdventClockUI.SetName(i, names[i], false);
            }
        }

        public void SetAdventDesc(string desc)
        {
            AdventClockUI.Desc.text = desc;
        }

        public void SetTransform(Vector3 pos, Vector3 scale)
        {
            animator.transform.localPosition = pos;
            animator.transform.localScale = scale;
        }

        public void OnSetSuppressEffect(bool state)
        {
            // False leaves the object active and only sets isActive to false.
            if(state == true)
            {
                SuppressAnimator.gameObject.SetActive(true);
            }
            SuppressAnimator.SetBool("isActive", state);
        }
    }
}
