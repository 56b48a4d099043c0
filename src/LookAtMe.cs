/*
 * Drives a creature whose behaviour depends on whether its camera check passes, using one camera
 * helper before escape and another after. During work, each 5 seconds of being visible lowers the
 * counter, and activating the counter makes it escape and transform. Once escaped, it acts only
 * while visible. It picks the nearest attackable worker within 4.5 scaled units, then either casts
 * its skill or turns and attacks. Animation callbacks deal the damage and start a 1-second delay
 * before it roams or looks for a target again. While visible it also blocks work success and
 * switches its defense id.
 */
using System;
using UnityEngine;
public class LookAtMe : CreatureBase
{
    #region Constraints
    private const int _qliphothCounterMax = 2;
    private const float _subQliphothTime = 5f; 
    private const float _attackDelayTime = 1f; 
    private const float _skillRemainTime = 4f; 
    private const int _atkDmgMin = 5; 
    private const int _atkDmgMax = 7; 
    private const int _sklDmgMin = 2; 
    private const int _sklDmgMax = 3; 
    private const int _skillProb = 30; 
    /// <summary>
    /// All three ranges are horizontal distances, multiplied by the current passage's scaleFactor
    /// in IsInRange. The attack hits within 6.5 units but only picks targets within 4.5, so a
    /// target that has stepped slightly away can still be struck.
    /// </summary>
    private const float _attackRange = 4.5f;
    private const float _atkDmgRange = 6.5f;
    private const float _skillDmgRange = 4.5f;
    public const string sound_Attack = "Attack";
    public const string sound_Blood = "Blood";
    public const string sound_Dead1 = "Dead1";
    public const string sound_Dead2 = "Attack";
    public const string sound_Skill = "Skill";
    public const string sound_SkillStart = "SkillStart";
    public const string sound_SkillEnd = "SkillEnd";
    public const string sound_Transform = "Transform";

    private const float effectSizeFix = 1.5f;
    #endregion

    #region Properties

    #region QliphotnCounter
    /// <summary>
    /// The upper bounds get +1 because integer Random.Range excludes its maximum: attacks deal 5 to
    /// 7 and the skill deals 2 to 3. Each read rolls again.
    /// </summary>
    private static int atkDmg { get { return UnityEngine.Random.Range(_atkDmgMin, _atkDmgMax+1); } }
    private static int sklDmg { get { return UnityEngine.Random.Range(_sklDmgMin, _sklDmgMax + 1); } }
    #endregion

    #endregion



    #region Cached
    #region Camera Util
    /// <summary>
    /// IsInCamera picks between these by escape state. Both stay null until SetUtilInspector runs.
    /// </summary>
    private CreatureCameraUtil.CreatureCameraUtil nonEscapedUtil;
    private CreatureCameraUtil.CreatureCameraUtil escapedUtil;
    #endregion
    #endregion

    #region AnimController
    private LookAtMeAnim _animScript;
    #endregion

    #region QliphotnCounter
    /// <summary>
    /// Runs only while the creature is being worked on and visible. It restarts after each
    /// decrement and stops as soon as visibility is lost.
    /// </summary>
    private Timer subQliphothTimer = new Timer();
    #endregion

    #region Anim
    /// <summary>
    /// Started by OnEndAttack and OnEndSkill. While it runs, UniqueEscape searches for no target,
    /// and on expiry the creature heads to a roaming point.
    /// </summary>
    private Timer attackDelayTimer = new Timer();
    /// <summary>
    /// Lasts 4 seconds after StartSkill. On expiry, UniqueEscape tells the animation to end the
    /// skill.
    /// </summary>
    private Timer skillRemainTimer = new Timer();
    #endregion

    public LookAtMeAnim animScript { get { if (_animScript == null) { _animScript = Unit.animTarget as LookAtMeAnim; } return _animScript; } }

    #region QliphotnCounter
    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        Escape();
    }
    #endregion

    #region Functions
    /// <summary>
    /// Resets the counter timer, the animation and the counter. It runs on view init and again on
    /// return.
    /// </summary>
    public override void ParamInit()
    {
        base.ParamInit();
        subQliphothTimer.StopTimer();
        animScript.Init();
        model.ResetQliphothCounter();
    }

    /// <summary>
    /// The animation script is bound to this creature before ParamInit calls its Init.
    /// </summary>
    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript.SetScript(this);
        ParamInit();
    }

    /// <summary>
    /// Must run before IsInCamera or any check that uses it, since both helpers are created only
    /// here.
    /// </summary>
    public void SetUtilInspector(CreatureCameraUtil.CreatureCameraUtil_Inspector nonEscaped, CreatureCameraUtil.CreatureCameraUtil_Inspector escaped)
    {
        nonEscapedUtil = new CreatureCameraUtil.CreatureCameraUtil(model, nonEscaped);
        escapedUtil = new CreatureCameraUtil.CreatureCameraUtil(model, escaped);
    }

    public bool IsInCamera()
    {
        if (model.IsEscaped())
        {
            return escapedUtil.CheckCamera();
        }
        else
        {
            return nonEscapedUtil.CheckCamera();
        }
    }

    #region Work Reaction
    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        subQliphothTimer.StopTimer();
    }
    #endregion

    #region Attribute Reaction

    /// <summary>
    /// Work success is forced to 0 while the creature is visible. Otherwise the base calculation
    /// applies.
    /// </summary>
    public override float TranformWorkProb(float originWorkProb)
    {
        if (IsInCamera())
        {
            return 0f;
        }
        return base.TranformWorkProb(originWorkProb);
    }
    #endregion

    #region Battle Reaction
    /// <summary>
    /// As a side effect, every damage check sets the defense id, "1" while visible and "2"
    /// otherwise, before the base check decides.
    /// </summary>
    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        string defenseId = "2";
        if (IsInCamera())
        {
            defenseId = "1";
        }
        model.SetDefenseId(defenseId);
        return base.CanTakeDamage(attacker, dmg);
    }
    #endregion

    #region Escape

    /// <summary>
    /// Starts the transform animation, which UniqueEscape waits out by standing still.
    /// </summary>
    public override void Escape()
    {
        base.Escape();
        animScript.Transform();
        model.Escape();
    }

    public override void OnReturn()
    {
        base.OnReturn();
        ParamInit();
    }
    #endregion

    #region Update

    //  State에 따라서
    //  카메라는 escape state에 따라 다른 거 사용

    //  FixedUpdate outside of the creature state machine

    //  QliphothCounter
    public override void OnFixedUpdateInSkill(UseSkill skill)
    {
        base.OnFixedUpdateInSkill(skill);
        // While visible, the timer is started or, on expiry, lowers the counter and restarts.
        // Losing visibility stops it, so the 5 seconds count from zero again. For example, 12
        // seconds of continuous visibility give two decrements, at 5 and 10 seconds.
        if (IsInCamera())
        {
            if (subQliphothTimer.started)
            {
                if (subQliphothTimer.RunTimer())
                {
                    model.SubQliphothCounter();
                    subQliphothTimer.StartTimer(_subQliphothTime);
                }
            }
            else
            {
                subQliphothTimer.StartTimer(_subQliphothTime);
            }
        }
        else
        {
            if (subQliphothTimer.started)
            {
                subQliphothTimer.StopTimer();
            }
        }
    }

    public override void UniqueEscape()
    {
        base.UniqueEscape();

        // The order below matters: transformation first, then visibility, then the skill timer,
        // then running animations. Each of these returns early with the creature stopped, so it
        // never moves while unseen or mid-animation.
        model.CheckNearWorkerEncounting();
        //  Just In Case
        if (animScript.IsTransforming())
        {
            StopMovement();
            return;
        }
        if (!IsInCamera())
        {
            StopMovement();
            return;
        }
        //  Timer
        if (skillRemainTimer.RunTimer())
        {
            // The skill timer is advanced before the animation check, so the skill can end even
            // while IsCasting keeps returning early.
            animScript.EndSkillStart();
        }
        //  Anim Handling : OnAttackAnimEnd, OnSkillAnimEnd 같은 내용
        if (animScript.IsAttacking() || animScript.IsCasting())
        {
            StopMovement();
            return;
        }
        else
        {
            if (attackDelayTimer.started)
            {
                if (attackDelayTimer.RunTimer())
                {
                    MakeMovement();
                }
            }
            else
            {
                // Choosing a target runs only when no attack delay is pending. It scans units
                // entered in the current passage and keeps the worker with the smallest horizontal
                // distance. Dead, non-worker, untargetable and out-of-range units are skipped.
                WorkerModel targetAgent = null;
                // The starting value exceeds any realistic distance, so the first valid worker
                // always becomes the target.
                float currentCalcMinDistance = 10000;

                if(currentPassage != null)
                {
                    foreach (var i in currentPassage.GetEnteredTargets(movable))
                    {
                        var newAgent = i.GetUnit();
                        if (newAgent.hp <= 0) continue;
                        if (!(newAgent is WorkerModel)) continue;
                        if (!newAgent.IsAttackTargetable()) continue;
                        if (!IsInRange(newAgent, _attackRange)) continue;
                        float currentAgentPosition = i.GetCurrentViewPosition().x;
                        float localCalcDis = System.Math.Abs(currentAgentPosition - movable.GetCurrentViewPosition().x);
                        if (localCalcDis < currentCalcMinDistance)
                        {
                            targetAgent = newAgent as WorkerModel;
                            currentCalcMinDistance = localCalcDis;
                        }
                    }
                }

                if (targetAgent != null)
                {
                    // The skill probability constant decides between the skill and a normal
                    // attack. The skill needs no facing, since GiveSkillDamage hits both sides.
                    if (Prob(_skillProb))
                    {
                        StartSkill();
                    }
                    else
                    {
                        StopMovement();

                        // Faces the target before attacking, because GiveAttackDamage hits only
                        // workers on the facing side.
                        if (targetAgent.GetCurrentViewPosition().x > movable.GetCurrentViewPosition().x)
                        {
                            movable.SetDirection(UnitDirection.RIGHT);

                        }
                        else
                            movable.SetDirection(UnitDirection.LEFT);
                        StartAttack();
                    }
                }
                else
                {
                    // Roaming restarts only when the creature is idle and outside an elevator, so
                    // each tick does not replace the current path.
                    if (!movable.IsMoving() && !movable.InElevator())
                    {
                        MakeMovement();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Compares only the x distance against the range times the passage scaleFactor, or times 1
    /// outside a passage. For example, a range of 4.5 with a scaleFactor of 2 reaches 9 units.
    /// </summary>
    private bool IsInRange(UnitModel target, float range)
    {
        float scaleFactor;
        if (currentPassage == null)
        {
            scaleFactor = 1f;
        }
        else
        {
            scaleFactor = currentPassage.scaleFactor;
        }

        Vector3 tp = target.GetCurrentViewPosition();
        float localCalcDis = System.Math.Abs(tp.x - movable.GetCurrentViewPosition().x);
        if (localCalcDis <= range * scaleFactor)
        {
            return true;
        }
        return false;
    }
    #region Attack
    private void StartAttack()
    {
        animScript.OnStartAttack();
    }
    /// <summary>
    /// Called when the attack ends. The 1-second delay it starts holds off the next target search
    /// in UniqueEscape.
    /// </summary>
    public void OnEndAttack()
    {
        attackDelayTimer.StartTimer(_attackDelayTime);
    }
    #endregion
    #region Skill
    private void StartSkill()
    {
        animScript.OnStartSkill();
        skillRemainTimer.StartTimer(_skillRemainTime);
    }
    public void OnEndSkill()
    {
        attackDelayTimer.StartTimer(_attackDelayTime);
    }
    #endregion

    #region Movement
    private void StopMovement()
    {
        movable.StopMoving();
    }
    /// <summary>
    /// Each call requests a fresh roaming point from the map graph.
    /// </summary>
    private void MakeMovement()
    {
        MapNode targetNode = MapGraph.instance.GetCreatureRoamingPoint();
        model.MoveToNode(targetNode);
    }
    #endregion

    #region Death
    /// <summary>
    /// Plays the death animation before the base suppression handling returns its result.
    /// </summary>
    public override bool OnAfterSuppressed()
    {
        animScript.OnDie();
        return base.OnAfterSuppressed();
    }
    #endregion

    /// <summary>
    /// Presumably called from the attack animation. It hits only the nearest living worker within
    /// the 6.5 scaled range on the facing side, once, with R damage.
    /// </summary>
    public void GiveAttackDamage()
    {
        WorkerModel targetAgent = null;
        float currentCalcMinDistance = 10000;

        if (currentPassage != null)
        {
            foreach (var i in currentPassage.GetEnteredTargets(movable))
            {
                var newAgent = i.GetUnit();
                if (newAgent.hp <= 0) continue;
                if (!(newAgent is WorkerModel)) continue;
                if (!IsInRange(newAgent, _atkDmgRange)) continue;
                

                float currentAgentPosition = i.GetCurrentViewPosition().x;
                // Workers behind the creature are skipped, judged by its current direction, which
                // UniqueEscape set toward the chosen target.
                float currentEntityPosition = movable.GetCurrentViewPosition().x;

                // Fliper를 생각하셔야 합니다.
                // LookAtMe는 Filp되지 않지만, 여러분은 그래서는 안됩니다
                if(movable.GetDirection() == UnitDirection.RIGHT && currentAgentPosition < currentEntityPosition)
                {
                    continue;
                }
                else if (movable.GetDirection() == UnitDirection.LEFT && currentAgentPosition > currentEntityPosition)
                {
                    continue;
                }
                float localCalcDis = System.Math.Abs(currentAgentPosition - currentEntityPosition);
                if (localCalcDis < currentCalcMinDistance)
                {
                    targetAgent = newAgent as WorkerModel;
                    currentCalcMinDistance = localCalcDis;
                }
            }
        }

        if(targetAgent != null)
        {
            MakeSound(sound_Attack);
            targetAgent.TakeDamage(model, new DamageInfo(RwbpType.R, atkDmg));
            var particle = DamageParticleEffect.Invoker(targetAgent, RwbpType.R, model);
        }
    }

    /// <summary>
    /// Unlike the attack, the skill hits every living unit in the passage within range, workers or
    /// not, on either side. Each gets its own 2 to 3 R damage roll, blood sound and particle.
    /// </summary>
    public void GiveSkillDamage()
    {
        if (currentPassage != null)
        {
            foreach (var i in currentPassage.GetEnteredTargets(movable))
            {
                var targetAgent = i.GetUnit();
                if (targetAgent.hp <= 0) continue;
                if (!IsInRange(targetAgent, _skillDmgRange)) continue;
                MakeSound(sound_Blood);
                targetAgent.TakeDamage(model, new DamageInfo(RwbpType.R, sklDmg));
                var particle = DamageParticleEffect.Invoker(targetAgent, RwbpType.R, model);
            }
        }
    }
    #endregion
    #endregion

    public override void OnStageEnd()
    {
        base.OnStageEnd();
        animScript.OnStageEnd();
    }

    #region Sound
    /// <summary>
    /// A missing key yields an empty path, and both sound methods treat that as no sound and return
    /// null.
    /// </summary>
    public string GetSoundSrc(string key)
    {
        string path = string.Empty;
        if (!model.metaInfo.soundTable.TryGetValue(key, out path))
        {
            path = string.Empty;
            
        }
        return path;
    }

    public override SoundEffectPlayer MakeSound(string src)
    {
        string path = GetSoundSrc(src);
        if (path == string.Empty)
        {
            return null;
        }
        else
        {
            return SoundEffectPlayer.PlayOnce(path, model.Unit.transform.position);
        }
    }

    /// <summary>
    /// The loop is attached to the unit's transform so it follows the creature. MakeSound plays
    /// once at a fixed position instead.
    /// </summary>
    public override SoundEffectPlayer MakeSoundLoop(string src)
    {
        string path = GetSoundSrc(src);
        if (path == string.Empty)
        {
            return null;
        }
        else
        {
            return SoundEffectPlayer.Play(path, model.Unit.transform);
        }
    }
    #endregion
}
