/*
 * Drives the look and animator of one apostle enemy whose behavior object arrives through
 * SetScript. That call must run before Start or any attack, event or sound method, because they
 * all read apostleScript. Behavior code calls the Ready and End methods to set animator
 * parameters. Animation events come back through OnCalled(int), which sends each code to the
 * behavior or to a local helper. Update keeps a grabbed worker pinned to meleePick and plays a
 * random standing sound each time the whisper timer runs out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Legacy
{
    public class DeathAngelApostleAnim : CreatureAnimScript, IAnimatorEventCalled
    {
        /// <summary>
        /// LoadMaskSprite appends the one-based apostle number and a part suffix to this path, so
        /// index 2 loads "apostle_3_1", "apostle_3_2" and "apostle_3_3".
        /// </summary>
        public const string defaultSrc = "Sprites/CreatureSprite/DeathAngel/DeathAngelApostle/Mask/apostle_";

        public Uncontrollable_DeathApostle apostleScript;

        /// <summary>
        /// Bounds in seconds for the random gap between whispers; the float Random.Range used with
        /// them can return any value from 10 to 30.
        /// </summary>
        public const float WhisperSoundMaxInterval = 30;
        public const float WhisperSoundMinInterval = 10;

        [Header("스프라이트")]
        public SpriteRenderer mask1; // 얼굴 가면 세개 색넣기
        public SpriteRenderer mask2;
        public SpriteRenderer mask3;
        public SpriteRenderer hair;
        public SpriteRenderer melee;
        public SpriteRenderer charge;
        public SpriteRenderer ranged;
        public GameObject eyelight;
        public GameObject headBack;

        [Header("해골중")]
        public Transform meleePick;
        public Transform body;

        [Header("디버그용")]
        public Text currentAttackTarget;

        public Timer whisperTimer = new Timer();

        /// <summary>
        /// Worker held by a melee grab. MeleePick sets it and only HeadCut clears it; while it is
        /// set, Update moves the worker onto meleePick every frame.
        /// </summary>
        WorkerUnit attached;

        private bool isAttached
        {
            get
            {
                return attached != null;
            }
        }
        /// <summary>
        /// Exclusive upper bound for the attack variant. Each read of attackRange draws a new value
        /// in [0, _attackRange), so with 4 Attack sends 1 to 4; before SetScript it is 0,
        /// Random.Range(0,0) returns 0, and Attack always sends 1.
        /// </summary>
        int _attackRange;
        int attackRange
        {
            get
            {
                return UnityEngine.Random.Range(0, _attackRange);
            }
        }

        /// <summary>
        /// Each branch turns on only the sprite object that matches the behavior subclass and
        /// enables its renderer. A script of none of the three kinds leaves the three objects as
        /// they were, but it still gets the hair and masks.
        /// </summary>
        public void SetScript(Uncontrollable_DeathApostle script)
        {
            apostleScript = script;

            if (script is Uncontrollable_DeathApostleCharge)
            {
                charge.gameObject.SetActive(true);
                melee.gameObject.SetActive(false);
                ranged.gameObject.SetActive(false);
                charge.enabled = true;
            }
            else if (script is Uncontrollable_DeathApostleMelee)
            {
                charge.gameObject.SetActive(false);
                melee.gameObject.SetActive(true);
                ranged.gameObject.SetActive(false);
                melee.enabled = true;
            }
            else if (script is Uncontrollable_DeathApostleRanged)
            {
                charge.gameObject.SetActive(false);
                melee.gameObject.SetActive(false);
                ranged.gameObject.SetActive(true);
                ranged.enabled = true;
            }
            _attackRange = 4;
            eyelight.SetActive(true);
            hair.sprite = script.hairSprite;
            LoadMaskSprite(script.apostleNumber);
        }

        /// <summary>
        /// Base Awake is not invoked here; this only hides the debug target label.
        /// </summary>
        protected override void Awake()
        {
            currentAttackTarget.gameObject.SetActive(false);
        }

        private void Start()
        {
            // Arms the first random whisper delay and plays one standing sound at once; SoundMake
            // reads apostleScript.Model, so SetScript has to come first.
            whisperTimer.StartTimer(UnityEngine.Random.Range(WhisperSoundMinInterval, WhisperSoundMaxInterval));
            SoundMake(DeathAngelApostle.standingSound[UnityEngine.Random.Range(0, DeathAngelApostle.standingSound.Length)]);
        }

        /// <summary>
        /// index is zero-based and the resource names are one-based. If Resources.Load finds no
        /// sprite it returns null and that mask renderer shows nothing.
        /// </summary>
        private void LoadMaskSprite(int index)
        {
            int apostleNumber = index + 1;
            Sprite mask1 = Resources.Load<Sprite>(defaultSrc + apostleNumber + "_1");
            Sprite mask2 = Resources.Load<Sprite>(defaultSrc + apostleNumber + "_2");
            Sprite mask3 = Resources.Load<Sprite>(defaultSrc + apostleNumber + "_3");
            this.mask1.sprite = mask1;
            this.mask2.sprite = mask2;
            this.mask3.sprite = mask3;
        }

        // 돌진공격 시작
        public void ReadyCharge()
        {
            animator.SetInteger("Charge", 1);
        }

        /// <summary>
        /// Charge goes to 3 when a worker is attached and to 2 when not, after ReadyCharge set it
        /// to 1. animTrans stays true until animation event code 1 clears it.
        /// </summary>
        public void EndCharge(bool hasAttach)
        {
            if (hasAttach)
            {
                animator.SetInteger("Charge", 3);
            }
            else
            {
                animator.SetInteger("Charge", 2);
            }
            apostleScript.animTrans = true;
        }

        public void OnRealDie()
        {
            DieAnimSet();
        }

        // 원거리 공격 시작
        public void ReadyRange()
        {
            animator.SetInteger("Range", 1);
            SoundMake("creature/deathangel/Lucifer_Apostle_laserCharge");
        }

        public void EndRange()
        {
            animator.SetInteger("Range", 2);
            apostleScript.animTrans = true;
        }

        /// <summary>
        /// Sets Die and turns the eye light off; OnResurrect sets Resurrect and turns it back on.
        /// </summary>
        public void OnSuppressed()
        {
            animator.SetBool("Die", true);
            eyelight.SetActive(false);
        }

        public void OnResurrect()
        {
            animator.SetBool("Resurrect", true);
            eyelight.SetActive(true);
        }
        public void ReadyMelee()
        {
            Debug.Log("REady");
            animator.SetBool("Melee", true);
            apostleScript.animTrans = true;
        }

        /// <summary>
        /// Movement is allowed only while the animator reports its OnDefault bool as true.
        /// </summary>
        public bool CanMove()
        {
            return animator.GetBool("OnDefault");
        }

        public override void Move()
        {
            animator.SetBool("Move", true);

        }

        public override void Stop()
        {
            animator.SetBool("Move", false);
        }
        void Kill()
        {
            animator.SetInteger("Kill", 1);
        }
        void Attract()
        {
            animator.SetBool("Attract", true);
        }
        public void Attack()
        {
            animator.SetInteger("Attack", attackRange + 1);
        }

        public void OnCalled()
        {
        }
        /// <summary>
        /// The effect is placed at the body's world position with unit scale and no rotation, so it
        /// does not depend on the apostle's own transform.
        /// </summary>
        public void EffectMakeInCurrentPosGlobal(string src)
        {
            GameObject explode = Prefab.LoadPrefab(src);
            Vector3 selfPos = body.position;
            explode.transform.localScale = Vector3.one;
            explode.transform.localRotation = Quaternion.identity;
            explode.transform.position = selfPos;
        }
        /// <summary>
        /// Codes -1, 0 and 1 serve every kind of apostle. The 100s are melee, the 200s ranged and
        /// the 300s charge, and each of those first checks the behavior subclass, so a mismatched
        /// code does nothing. Unlisted codes are ignored.
        /// </summary>
        public void OnCalled(int i)
        {
            switch (i)
            {
                case -1:
                    EffectMakeInCurrentPosGlobal("Effect/Creature/DeathAngel/ApostleExplode");
                    break;
                case 0:
                    this.apostleScript.OnTransformAnimEnd();
                    break;
                case 1:
                    this.apostleScript.animTrans = false;
                    break;
                case 101:
                    {
                        Debug.Log("서울구경 함 하까");
                        if (apostleScript is Uncontrollable_DeathApostleMelee)
                        {
                            (apostleScript as Uncontrollable_DeathApostleMelee).Killing();
                        }
                        break;
                    }
                case 102:
                    {
                        Debug.Log("마미루");
                        HeadCut();
                        break;
                    }
                case 103:
                    {
                        Debug.Log("놓는다");
                        MeleeRelease();
                        break;
                    }
                case 301:
                    {
                        if (apostleScript is Uncontrollable_DeathApostleCharge)
                        {
                            (apostleScript as Uncontrollable_DeathApostleCharge).Charge();
                        }
                        break;
                    }
                case 302:
                    {
                        if (apostleScript is Uncontrollable_DeathApostleCharge)
                        {
                            (apostleScript as Uncontrollable_DeathApostleCharge).DecoupleAttached();
                        }
                        break;
                    }
                case 201:
                    {
                        // The shot fires only when animator.speed is exactly 1, so a slowed or
                        // paused animator skips this event.
                        if (apostleScript is Uncontrollable_DeathApostleRanged && animator.speed == 1)
                        {
                            (apostleScript as Uncontrollable_DeathApostleRanged).CallAttack();
                        }
                        break;
                    }
            }
        }

        public void AgentReset()
        {
        }

        public void SimpleReset()
        {
        }

        public void AnimatorEventInit()
        {
        }

        public void CreatureAnimCall(int i, CreatureBase script)
        {
        }
            
        public void AttackCalled(int i)
        {
        }

        /// <summary>
        /// Damage is dealt only if the model's current command is a pursue command; any other
        /// command makes this event do nothing.
        /// </summary>
        public void AttackDamageTimeCalled()
        {
            WorkerCommand command = apostleScript.Model.GetCurrentCommand();
            if (command is UnconPursueWorkerCommand)
            {
                (command as UnconPursueWorkerCommand).GiveDamage();
            }
        }

        /// <summary>
        /// Every sound is played once at the model's current view position rather than at this
        /// transform.
        /// </summary>
        public void SoundMake(string src)
        {
            SoundEffectPlayer.PlayOnce(src, apostleScript.Model.GetCurrentViewPosition());
        }

        // 그다음 원하는 타겟에 붙는다
        public void MeleePick(WorkerUnit unit)
        {
            attached = unit;
            if (unit is AgentUnit)
            {
                (unit as AgentUnit).blockMoving = true;
            }
            else if (unit is OfficerUnit)
            {
                (unit as OfficerUnit).blockMoving = true;
            }
        }

        // 그다음 공격대상을 놓는다
        public void MeleeRelease()
        {
            if (apostleScript is Uncontrollable_DeathApostleMelee)
            {
                (apostleScript as Uncontrollable_DeathApostleMelee).AfterKill();
            }
        }

        // 머리털 날림
        public void HeadCut()
        {
            if (apostleScript is Uncontrollable_DeathApostleMelee)
            {
                (apostleScript as Uncontrollable_DeathApostleMelee).OnHeadCut();
            }
            attached = null;
        }
        /// <summary>
        /// The grabbed worker is repositioned before the whisper check each frame. That check
        /// restarts the timer with a fresh 10 to 30 second delay each time it reports done.
        /// </summary>
        void Update()
        {
            if (isAttached)
            {
                attached.transform.position = meleePick.position;
            }
            if (whisperTimer.started && whisperTimer.RunTimer())
            {
                whisperTimer.StartTimer(UnityEngine.Random.Range(WhisperSoundMinInterval, WhisperSoundMaxInterval));
                SoundMake(DeathAngelApostle.standingSound[UnityEngine.Random.Range(0, DeathAngelApostle.standingSound.Length)]);
            }
        }

        /// <summary>
        /// Every parameter goes back to its controller default, and triggers are cleared through
        /// SetBool just like bools. Reset and Suicide are set after the loop so the loop cannot
        /// wipe them.
        /// </summary>
        public void DieAnimSet()
        {
            foreach (AnimatorControllerParameter parameter in animator.parameters)
            {
                switch (parameter.type)
                {
                    case AnimatorControllerParameterType.Bool:
                        animator.SetBool(parameter.name, parameter.defaultBool);
                        break;
                    case AnimatorControllerParameterType.Float:
                        animator.SetFloat(parameter.name, parameter.defaultFloat);
                        break;
                    case AnimatorControllerParameterType.Int:
                        animator.SetInteger(parameter.name, parameter.defaultInt);
                        break;
                    case AnimatorControllerParameterType.Trigger:
                        animator.SetBool(parameter.name, parameter.defaultBool);
                        break;
                }
            }
            animator.SetTrigger("Reset");
            animator.SetBool("Suicide", true);

        }

    }
}
