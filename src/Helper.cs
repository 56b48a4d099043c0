/*
 * Runs an escaping creature that wanders between departments and, on finding a valid target in its
 * horizontal passage, winds up and then charges at multiplied speed to the far end of the passage,
 * damaging every unit it passes once. UniqueEscape drives this each frame: GetTargetList picks a
 * target, SetAttackNode picks where the charge ends, and StartAttack, the spin timer and Shoot
 * start the charge. EndAttack raises interrupt and waking, and only the public AfterDown and
 * OnWakeUpEnded lower them again, so the creature cannot target or roam until both have run.
 * ParamInit restores all of this state on stage start, on stage release and on suppression.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SoundKey = Helper.HelperSoundKey;

public class Helper : CreatureBase
{
    #region Variables
    // Constants
    const float spinMaxTime = 3.0f;
    /// <summary>
    /// Seconds between AfterDown and the wake-up sound and animation in UniqueEscape.
    /// </summary>
    const float attackCoolTimeVal = 4.0f;
    /// <summary>
    /// Shoot multiplies the current speed by this, so a base speed of 1.0 becomes 6.0 during a
    /// charge.
    /// </summary>
    const float speedMult = 6.0f;
    /// <summary>
    /// Horizontal view distance within which SpinAttack hits. With the creature at x=10, a unit at
    /// 11.2 is hit and a unit at 11.6 is not.
    /// </summary>
    const float attackSpace = 1.5f;
    const int dmgMin = 20;
    const int dmgMax = 30;
    const string throwItemSrc = "Effect/ThrowedItem";
    
    /// <summary>
    /// Random.Range with ints excludes its upper bound, so the +1 makes each read a fresh roll from
    /// 20 to 30 inclusive.
    /// </summary>
    static int GetDmg { get => Random.Range(dmgMin, dmgMax + 1); }

    // Params
    RwbpType dmgType = RwbpType.R;

    /// <summary>
    /// Units already handled during the current charge. It is cleared whenever spinAttack is set
    /// true, so a unit is hit at most once per charge.
    /// </summary>
    List<UnitModel> attackedUnits = new List<UnitModel>();
    Timer spinTimer = new Timer();
    Timer attackCoolTime = new Timer();

    /// <summary>
    /// The end node chosen by SetAttackNode; Shoot sends the creature there.
    /// </summary>
    MapNode currentAttackEnd;
    MapNode currentMoveTarget;

    bool _isRight = true;

    /// <summary>
    /// Department index drawn last time. A value of -1 means no earlier choice, so any draw is
    /// accepted.
    /// </summary>
    int formerMovementTarget = -1;

    /// <summary>
    /// Base speed, captured in OnStageStart and written back by ParamInit and EndAttack to undo the
    /// multiplier.
    /// </summary>
    float initialSpeed = 1.0f;

    /// <summary>
    /// Handles are kept so the looping charge sound and the wind-up sound can be stopped later.
    /// </summary>
    SoundEffectPlayer spinMaxSound;
    SoundEffectPlayer spinSound;

    // Getter & Setter
    private Sefira currentSefira { get => model.sefira; set => model.sefira = value; }
    /// <summary>
    /// isAttacking covers the whole cycle from StartAttack until OnWakeUpEnded, and it blocks new
    /// targeting.
    /// </summary>
    bool isAttacking;

    /// <summary>
    /// interrupt is set by EndAttack and cleared by AfterDown. While it is set, UniqueEscape
    /// neither targets nor roams.
    /// </summary>
    bool interrupt;
    bool waking;
    /// <summary>
    /// prepareAttack holds between StartAttack and the animation reporting ready, when the spin
    /// timer starts.
    /// </summary>
    bool prepareAttack;
    bool _spinAttack;

    HelperAnim _animScript;
    /// <summary>
    /// Cast lazily from the unit's animTarget; if that is not a HelperAnim the cast yields null and
    /// is retried on every access.
    /// </summary>
    public HelperAnim animScript
    {
        get
        {
            if (_animScript == null)
            {
                _animScript = Unit.animTarget as HelperAnim;
            }
            return _animScript;
        }

    }

    bool spinAttack
    {
        get => _spinAttack;
        set
        {
            if (value)
            {
                attackedUnits.Clear();
            }
            _spinAttack = value;
        }
    }

    /// <summary>
    /// True: Right
    /// False: Left
    /// </summary>
    bool isRight
    {
        get => _isRight;
        set
        {
            if (_isRight != value)
            {
                animScript.SetDirection(value);
            }
            _isRight = value;
        }
    }
    #endregion


    /// <summary>
    /// Writes _spinAttack and _isRight directly, so attackedUnits is not cleared and SetDirection
    /// is not called here.
    /// </summary>
    public override void ParamInit()
    {
        isAttacking = false;
        interrupt = false;
        waking = false;
        prepareAttack = false;
        _spinAttack = false;
        _isRight = true;
        formerMovementTarget = -1;
        model.metaInfo.speed = initialSpeed;

        spinTimer.StopTimer();
        attackCoolTime.StopTimer();

        if (spinMaxSound != null)
        {
            spinMaxSound.Stop();
            spinMaxSound = null;
        }
        if (spinSound != null)
        {
            spinSound.Stop();
            spinSound = null;
        }
    }

    /// <summary>
    /// initialSpeed must be read before ParamInit, which writes initialSpeed back into the speed.
    /// Swapping the two would replace the stage speed with a stale value.
    /// </summary>
    public override void OnStageStart()
    {
        animScript.SetScript(this);
        Unit.room.EscapeFilter.renderAnim.StopPlayback();
        initialSpeed = model.metaInfo.speed;
        ParamInit();
    }

    public override void OnStageRelease()
    {
        ParamInit();
    }

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        Escape();
    }

    public override void OnReturn()
    {
        base.OnReturn();
        model.ResetQliphothCounter();
    }

    public override void Escape()
    {
        // PrevEscape switches the animator's Transform state from 0 to 2 before the model escapes.
        PrevEscape();
        model.Escape();
        isRight = true;
    }

    #region About Movement

    /// <summary>
    /// Only when model.sefira is set: if that department no longer passes CheckAgentControll, a
    /// random activated department becomes the creature's own. A destination node is then drawn and
    /// the creature is sent there.
    /// </summary>
    void MakeMovement()
    {
        MapNode node = null;
        
        MapNode[] nodes = null;

        Sefira sefira = model.sefira;

        // movement stop or departments increased
        if (sefira == null)
        {
            return;
        }

        // sefira activated
        if (!sefira.CheckAgentControll())
        {
            var sefiras = SefiraManager.instance.GetActivatedSefiras();
            if(sefiras.Length > 0)
            {
                sefira = sefiras[Random.Range(0, sefiras.Length)];
                currentSefira = sefira;
            }
        }

        // Draws are repeated until they differ from formerMovementTarget, up to five matching
        // draws. For example, with formerMovementTarget at 0 and 0 drawn five times, the loop
        // breaks, the memory is reset to -1 and the nodes come from GetSefiraNodes.
        int tryCount = 5;
        // Previous target: 현재 부서 제외 (randomInt  != formerTarget)
        int randomInt;
        while (formerMovementTarget == (randomInt = Random.Range(0, currentSefira.openedDepartmentList.Count + 1)))
        {
            if (--tryCount <= 0)
            {
                break;
            }
        }
        formerMovementTarget = randomInt;
        // 5회 이상 같은 값일 경우
        if (tryCount <= 0)
        {
            formerMovementTarget = -1;  // 다음엔 바뀌도록 초기화

            // go to outside
            nodes = MapGraph.instance.GetSefiraNodes(sefira);
        }
        else if (randomInt == currentSefira.openedDepartmentList.Count)
        {
            // If random int is Index of the final index of openedDepartments
            // set target as a node which is not belong to the Sefira
            nodes = MapGraph.instance.GetSefiraNodes(sefira);
        }
        else
        {
            // Move to other sefira ( If random value is same as departments)
            nodes = MapGraph.instance.GetAdditionalSefira(sefira);
        }

        if (nodes.Length == 0)
        {
            // if zero node, get entire nodes of Sefira
            nodes = sefira.sefiraPassage.GetNodeList();
        }

        // Any node of the chosen list is equally likely.
        node = nodes[Random.Range(0, nodes.Length)];

        model.MoveToNode(node);
        currentMoveTarget = node;
    }

    /// <summary>
    /// Clearing the command and the movement lets the creature stand still for the wind-up.
    /// SendMessage calls any method named Stop on the animation object's components.
    /// </summary>
    void StopMovement()
    {
        model.ClearCommand();
        movable.StopMoving();
        // Stop animation movement
        animScript.SendMessage("Stop");
    }
    #endregion

    #region About Escape

    /// <summary>
    /// Check if target exist on nearby passage
    /// </summary>
    /// <returns></returns>
    bool CheckPassageTarget()
    {
        // Returns false when the creature is not on a passage.
        if (currentPassage == null)
        {
            return false;
        }
        return currentPassage.isAreaHasOtherMov(movable);
    }

    /// <summary>
    /// Attack On Way
    /// </summary>
    void SpinAttack()
    {
        // UniqueEscape only calls this after checking currentPassage, so it is non-null here.
        // soundFlag limits the hit sound to once per frame even when several units are hit.
        bool soundFlag = false;
        var targetList = currentPassage.GetEnteredTargets(movable);
        foreach (var target in targetList)
        {
            UnitModel unit = target.GetUnit();

            if (unit.hp <= 0)
            {
                continue;
            }

            if (attackedUnits.Contains(unit))
            {
                continue;
            }

            Vector3 targetPos = target.GetCurrentViewPosition();

            // attack if move passage is on the point
            if (Mathf.Abs(targetPos.x - movable.GetCurrentViewPosition().x) <= attackSpace)
            {
                TakeSpinDamage(unit);
                if (!soundFlag)
                {
                    soundFlag = true;
                    Unit.PlaySound(SoundKey.gageMax);
                }
            }
        }
    }

    /// <summary>
    /// Dead units are recorded and skipped. Invincible workers and suppressed or returning
    /// creatures return without being recorded, so they are checked again on every frame of the
    /// charge. Any other unit takes one roll of GetDmg and is recorded.
    /// </summary>
    void TakeSpinDamage(UnitModel unit)
    {
        if (unit.hp <= 0)
        {
            attackedUnits.Add(unit);
            return;
        }

        if (unit is WorkerModel)
        {
            WorkerModel worker = (unit as WorkerModel);
            if (worker.invincible)  // If invincible, ignore damage and just push away
            {
                return;
            }

            if (!worker.IsDead())
            {
                unit.TakeDamage(model, new DamageInfo(dmgType, GetDmg));
                DamageParticleEffect effect = DamageParticleEffect.Invoker(worker, dmgType, model);

                // A worker killed by this hit bursts toward the side away from the creature: RIGHT
                // when the worker's x is at or beyond the creature's x.
                if (worker.IsDead())
                {
                    UnitDirection dir = UnitDirection.LEFT;
                    Vector3 dest = worker.GetCurrentViewPosition();
                    if (dest.x >= movable.GetCurrentViewPosition().x)
                    {
                        dir = UnitDirection.RIGHT;
                    }
                    MakeExplodeEffect(dir, worker, 1);
                }
            }
            attackedUnits.Add(unit);
            return;
        }
        else if(unit is CreatureModel)
        {
            CreatureModel creature = unit as CreatureModel;

            if(creature.state == CreatureState.SUPPRESSED)
            {
                return;
            }

            if(creature.state == CreatureState.SUPPRESSED_RETURN)
            {
                return;
            }
        }

        unit.TakeDamage(model, new DamageInfo(dmgType, GetDmg));
        DamageParticleEffect effect2 = DamageParticleEffect.Invoker(unit, dmgType, model);
        attackedUnits.Add(unit);
    }

    /// <summary>
    /// Remove Invalid Target
    /// </summary>
    /// <param name="passageTarget"></param>
    public MovableObjectNode[] GetTargetList(MovableObjectNode[] passageTarget)
    {
        // Remove invalid target from the list
        List<MovableObjectNode> list = new List<MovableObjectNode>();
        for (int i = 0; i < passageTarget.Length; ++i)
        {
            UnitModel unit = passageTarget[i].GetUnit();

            // Removal condition
            if (unit.hp <= 0)
            {
                continue;
            }

            if (unit is WorkerModel)    // kill worker
            {
                WorkerModel worker = unit as WorkerModel;
                if (worker is AgentModel && !(worker as AgentModel).activated)
                {
                    continue;
                }
            }
            else if (unit is CreatureModel) // kill creature
            {
                CreatureModel creature = unit as CreatureModel;

                if (creature == model)
                {
                    continue;
                }

                if(creature.state == CreatureState.SUPPRESSED)
                {
                    continue;
                }

                if (creature.state == CreatureState.SUPPRESSED_RETURN)
                {
                    continue;
                }
            }
            list.Add(passageTarget[i]);
        }
        return list.ToArray();
    }

    bool CheckTargetExist()
    {
        return GetTargetList(currentPassage.GetEnteredTargets(movable)).Length > 0;
    }
    /// <summary>
    /// Per-frame escape logic. Nothing runs while transforming, off a passage or on a vertical
    /// passage. When idle, the creature either starts an attack on a random valid target in its
    /// area or, once it has stopped and has no command, picks a new roaming destination.
    /// </summary>
    public override void UniqueEscape()
    {
        // On Transform
        if (animScript.IsTransform())
        {
            return;
        }

        // Movement
        if (currentPassage == null)
        {
            return;
        }

        if (currentPassage.type == PassageType.VERTICAL)
        {
            return;
        }

        if (spinAttack)
        {
            SpinAttack();
        }

        if (interrupt)
        {
            return;
        }

        if (!isAttacking)
        {
            // Target exist in same Area
            var targets = GetTargetList(currentPassage.GetEnteredTargets(movable));
            if (targets.Length != 0)
            {
                StopMovement();
                MovableObjectNode target = targets[Random.Range(0, targets.Length)];
                SetAttackNode(target);
                StartAttack();
            }
            else if (!movable.IsMoving() && model.GetCreatureCurrentCmd() == null && !waking)
            {
                // if movement end
                MakeMovement();
            }
        } 
        //At AttackMode
        else
        {
            // The spin timer only starts once the animation reports it is ready to attack. The
            // ready flag is then cleared so the timer starts once.
            if (prepareAttack && animScript.IsReadyToAttack())
            {
                spinSound = Unit.PlaySound(SoundKey.gage, AudioRolloffMode.Linear);
                spinTimer.StartTimer(spinMaxTime);

                animScript.SetReadyToAttackFalse();
                prepareAttack = false;
            }
            
            // Cool time activated
            if (attackCoolTime.started)
            {
                // When the cool time from AfterDown finishes, the wake-up sound and animation
                // play. The early return skips CheckNearWorkerEncounting for that frame.
                if (attackCoolTime.RunTimer())
                {
                    string key = SoundKey.wakeUp;
                    Unit.PlaySound(key, 1.0f);
                    animScript.WakeUp();

                    return;
                }
            }
            // after spin activation
            else if (spinTimer.started)
            {
                // Every frame of the wind-up, the spin speed is raised in step with the elapsed
                // time. When the timer completes, Shoot starts the charge.
                SetSpinMultiplier(spinTimer.elapsed);
                if (spinTimer.RunTimer())
                {
                    Shoot();
                }
            }
            else if (!prepareAttack && !waking && !movable.IsMoving() && model.GetCreatureCurrentCmd() == null)
            {
                // WakeUp Sounded already
                EndAttack();
            }
        }
        // Escape end
        model.CheckNearWorkerEncounting();
    }

    /// <summary>
    /// Picks as the charge end the passage node farthest in the target's direction, so the charge
    /// runs past the target. For example, with the creature at x=0, the target at 3 and nodes at
    /// -5, 2 and 6, the charge ends at 6, and -5 is kept as the farthest node the other way. If the
    /// creature were already at x=6, the chosen node would match its position, so the direction
    /// flips and the charge goes to -5.
    /// </summary>
    void SetAttackNode(MovableObjectNode target)
    {
        // Direction
        bool isRightMove = true; 

        // Get Position
        Vector3 currentPos = movable.GetCurrentViewPosition();
        Vector3 targetPos = target.GetCurrentViewPosition();

        // Get Moving Direction
        isRightMove = currentPos.x <= targetPos.x;

        // Get farest node
        MapNode currentNode = movable.GetCurrentNode();
        MapNode[] nodeList = currentPassage.GetNodeList();
        MapNode checkNode = null;
        float currentX = currentPos.x;
        float checkX = currentPos.x;
        for (int i = 0; i < nodeList.Length; ++i)
        {
            MapNode node = nodeList[i];
            Vector3 nodePos = node.GetPosition();

            // 이동방향과 같으며 현재까지 이동한 위치보다 클 경우
            if (isRightMove == (nodePos.x >= currentX))
            {
                currentNode = node;
                currentX = nodePos.x;
            }
            else if (isRightMove == (nodePos.x < checkX))
            {
                checkNode = node;
                checkX = nodePos.x;
            }
        }
        
        if(checkNode != null)
        {
            // 노드가 현재위치와 같을 경우
            if (currentNode.GetPosition().x == currentPos.x)
            {
                isRightMove = !isRightMove;
                currentNode = checkNode;
            }
        }

        isRight = isRightMove;
        currentAttackEnd = currentNode;
    }

    /// <summary>
    /// prepareAttack makes UniqueEscape wait for the animation before starting the spin timer.
    /// </summary>
    void StartAttack()
    {
        isAttacking = true;
        animScript.SetSpinSpeed();
        animScript.PrepareAttack();
        prepareAttack = true;
    }

    void Shoot()
    {
        // Play Sound
        spinMaxSound = Unit.PlaySoundLoop(SoundKey.gageMaxSequence, 1.0f);

        // Set Speed Fast
        model.metaInfo.speed *= speedMult;
        model.MoveToNode(currentAttackEnd);
        
        // Setting this clears attackedUnits, so every unit can be hit once in this charge.
        spinAttack = true;
    }

    /// <summary>
    /// Stops the charge loop and restores the speed. Setting interrupt and waking holds the
    /// creature still until AfterDown and OnWakeUpEnded run.
    /// </summary>
    void EndAttack()
    {
        if (spinMaxSound != null)
        {
            spinMaxSound.Stop();
            spinMaxSound = null;
        }
        spinAttack = false;
        model.metaInfo.speed = initialSpeed;    //Initialization
        string key = SoundKey.shutDown;
        Unit.PlaySound(key, 1.0f);
        animScript.AfterAttack();
        interrupt = true;
        waking = true;
    }

    /// <summary>
    /// The speed ratio grows linearly with time: about 0.3 after 1 s and about 0.9 at the full 3 s.
    /// </summary>
    void SetSpinMultiplier(float elapsed)
    {
        float ratio = 0.29999998f * elapsed;
        animScript.SetSpinSpeed(ratio);
    }
    #endregion

    #region Sound Method
    /// <summary>
    /// Lets UniqueEscape run its attack branch again and starts the 4 s cool time that leads to the
    /// wake-up.
    /// </summary>
    public void AfterDown()
    {
        interrupt = false;
        attackCoolTime.StartTimer(attackCoolTimeVal);
    }

    /// <summary>
    /// EndAttack runs only mid-attack. The separate stop covers the charge loop otherwise, and
    /// ParamInit then clears every flag EndAttack set.
    /// </summary>
    public override void OnSuppressed()
    {
        if (isAttacking)
        {
            EndAttack();
        }
        if (spinMaxSound != null)
        {
            spinMaxSound.Stop();
            spinMaxSound = null;
        }
        ParamInit();
        model.ClearCommand();
    }

    /// <summary>
    /// Last step of the attack cycle. Clearing isAttacking lets UniqueEscape look for targets
    /// again.
    /// </summary>
    public void OnWakeUpEnded()
    {
        waking = false;
        isAttacking = false;
    }

    /// <summary>
    /// Loop with animation
    /// </summary>
    public void MakeSparkSound()
    {
        string key = SoundKey.GetSparkRandomKey();
        Unit.PlaySound(key, 0.1f);
    }
    #endregion
    
    #region QliphothCounter & Transform
    /// <summary>
    /// Shows wind-up progress only while the spin timer has started; otherwise it returns false.
    /// </summary>
    public override bool SetCastingSlider(Slider castingSlider)
    {
        if (!spinTimer.started)
        {
            return false;
        }
        castingSlider.maxValue = spinTimer.maxTime;
        castingSlider.value = spinTimer.elapsed;
        return true;
    }

    private void PrevEscape()
    {
        if (animScript.animator.GetInteger("Transform") == 0)
        {
            TransformState(2);
        }
    }

    /// <summary>
    /// Calls the animation only when the animator's Transform integer actually changes.
    /// </summary>
    void TransformState(int val)
    {
        if (val != animScript.animator.GetInteger("Transform"))
        {
            animScript.TransformState(val);
        }
    }

    /// <summary>
    /// Does nothing while escaped. Otherwise the counter drops with a 70% chance after BAD work and
    /// a 50% chance after NORM work, while other feelings leave the percentage at 0. If the counter
    /// is still above zero, animator state 2 returns to 0.
    /// </summary>
    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
        if (model.IsEscaped() || model.IsEscapedOnlyEscape())
        {
            return;
        }
        int percentage = 0; 
        switch (oldState)
        {
            case CreatureFeelingState.BAD:
                percentage = 70;
                break;

            case CreatureFeelingState.NORM:
                percentage = 50;
                break;
        }
        if (Prob(percentage))
        {
            model.SubQliphothCounter();
            if (model.qliphothCounter > 0)
            {
                if (animScript.animator.GetInteger("Transform") == 2)
                {
                    TransformState(0);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Spawns a burst of 3 to 8 particles at the worker's view, using the worker's y position as
    /// the ground and the worker's passage when there is one. The worker's view is hidden whether
    /// or not an effect was made.
    /// </summary>
    public void MakeExplodeEffect(UnitDirection dir, WorkerModel target, float size)
    {
        ExplodeGutEffect eff = null;
        WorkerUnit view = target.GetWorkerUnit();

        if (ExplodeGutManager.instance.MakeEffects(view.gameObject.transform.position, ref eff))
        {
            eff.particleCount = Random.Range(3, 9);
            eff.ground = target.GetMovableNode().GetCurrentViewPosition().y;
            float rangeMin = 0.0f;
            float rangeMax = 0.0f;
            eff.SetEffectSize(size);
            eff.Shoot(ExplodeGutEffect.Directional.DIRECTION, dir);

            if (target.GetMovableNode().GetPassage() != null)
            {
                target.GetMovableNode().GetPassage().GetVerticalRange(ref rangeMin, ref rangeMax);
                eff.SetCurrentPassage(target.GetMovableNode().GetPassage());
            }
        }
        view.gameObject.SetActive(false);
    }

    /// <summary>
    /// Keys are built as a base name, "_0" and an index. GetSparkRandomKey draws an index from 0 to
    /// 4 because the upper bound is exclusive, giving for example "spark_03", and
    /// GetTransformKey(2) gives "transform_02".
    /// </summary>
    public class HelperSoundKey
    {
        // number: 5
        public static string gage = "gage";         // Gage 
        // number : 1
        public static string gageMax = "gageMax";   // Loop GageMax Before Attack
        // real key: gageMaxSequence_0{n}
        // number: 10
        public static string gageMaxSequence = "gageMaxSequence"; // Gage Max While Attack
        // number: 1
        public static string wakeUp = "wakeUp";     // Wake Up
        // number: 1
        public static string shutDown = "shutDown"; // Shut Down
        // number: 4
        public static string spark = "spark";       // Spark in idle anim
        public static string transform = "transform";

        // Define Max Loop Length of looping Sound
        const int sparkLength = 5;

        public static string GetSparkRandomKey()
        {
            return spark + "_0" + Random.Range(0, sparkLength);
        }

        public static string GetTransformKey(int index)
        {
            return transform + "_0" + index;
        }
    }
}
