/*
 * Drives a worker taken over by the ViscusSnake creature. Once the infest animation has finished,
 * each frame it picks a random attack-targetable unit in the same passage within recognition
 * range, chases it, and plays randomized attack animations. Animator events hooked in Init call
 * back into this class to deal the hit, end the attack and spawn arm or head effects. _isAttacking
 * is the shared gate: movement and new attacks start only while it is false, and only OnAttackEnd
 * clears it. With no valid target the worker roams between random roaming nodes. Clicking opens a
 * suppress command, and the worker dies when the stage ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Uncontrollable_ViscusSnake : UncontrollableAction
{
    private WorkerModel model;
    private ViscusSnake snake;
    private UnitModel currentTarget = null;
    private Animator animator;

    private MapNode _currentDestNode = null;
    private MovableObjectNode _currentDestMovable = null;

    private bool _init;
    private bool _isAttacking;

    private GameObject faceEffect = null;

    /// <summary>
    /// Base distances; AttackDist and RecognizeDist multiply them by the node's current scale, so
    /// at scale 0.5 the reach is 1.5 and recognition is 2.5.
    /// </summary>
    private const float _attackDist = 3f;
    private const float _recognizeDist = 5f;

    private ParticleSystem gasEffect = null;

    private float AttackDist => _attackDist * CurrentScale;
    private float RecognizeDist => _recognizeDist * CurrentScale;

    private float CurrentScale => model.GetMovableNode().currentScale;

    MovableObjectNode Movable => model.GetMovableNode();

    private const string _armEffect = "Effect/Creature/ViscusSnake/ViscusAppear_Arm";
    private const string _headEffect = "Effect/Creature/ViscusSnake/ViscusAppear_Head";

    /// <summary>
    /// Shared R-type damage template; OnGiveDamage takes a Copy() of it for every hit rather than
    /// passing this static instance.
    /// </summary>
    private static DamageInfo damageInfo = new DamageInfo(RwbpType.R, 3, 5);

    public Uncontrollable_ViscusSnake(WorkerModel model, ViscusSnake snake, GameObject faceEffect)
    {
        this.model = model;
        this.snake = snake;
        this.faceEffect = faceEffect;

        // Init runs from the constructor, so the animator swap and the animation event hooks are
        // in place as soon as the action is built.
        Init();
    }

    /// <summary>
    /// Execute destroys this particle's object once the infest animation ends, so it has to be set
    /// before then.
    /// </summary>
    public void SetParticle(ParticleSystem ps)
    {
        gasEffect = ps;

        var main = gasEffect.main;
        // With looping off the gas burst plays once rather than repeating until Execute removes
        // it.
        main.loop = false;
    }

    public override void Init()
    {
        model.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.ViscusSnakeAgentDead, false);
        animator = model.workerAnimator;

        WorkerUnit unit = model.GetWorkerUnit();
        // These handlers are the only path by which attacks deal damage, end and spawn effects;
        // without OnAttackEnd, _isAttacking would stay true and the worker would never move or
        // attack again.
        unit.animEventHandler.SetDamageEvent(OnGiveDamage);
        unit.animEventHandler.SetAttackEndEvent(OnAttackEnd);
        unit.animEventHandler.SetAnimEvent(OnAnimCalled);

        SoundEffectPlayer.PlayOnce("creature/ViscusSnake/Infest_Change", model.GetCurrentViewPosition());
    }

    /// <summary>
    /// i selects the spawn point: 0 is the right hand and 1 the left hand, both with the arm
    /// effect, and 2 is the head. Any other value leaves parent null and nothing is spawned.
    /// </summary>
    public void OnAnimCalled(int i)
    {
        Transform parent = null;
        string effectFilename = string.Empty;

        Vector3 vec3 = Vector3.zero;
        Vector3 scale = Vector3.one;
        // Arm effects are tilted to match the facing: -45 on X when facing right, -135 when facing
        // left.
        Vector3 rot = new Vector3(
            model.GetMovableNode().GetDirection() == UnitDirection.RIGHT ? -45 : -135, 90, -90
        );

        switch (i)
        {
            case 0:
                parent = model.GetWorkerUnit().spriteSetter.GetGiftPos(EGOgiftAttachRegion.RIGHTHAND);
                effectFilename = _armEffect;
                break;
            case 1:
                parent = model.GetWorkerUnit().spriteSetter.GetGiftPos(EGOgiftAttachRegion.LEFTHAND);
                effectFilename = _armEffect;
                break;
            case 2:
                parent = model.GetWorkerUnit().spriteSetter.GetGiftPos(EGOgiftAttachRegion.HEAD);
                effectFilename = _headEffect;
                break;
        }

        if (parent == null)
            return;

        GameObject effect = Prefab.LoadPrefab(effectFilename);

        effect.transform.position = parent.transform.position;
        // Scaled by the node scale so the effect matches the worker's on-screen size.
        effect.transform.localScale = scale * model.GetMovableNode().currentScale;

        // Only arm effects get the directional rotation, applied to their first child; the head
        // effect keeps its prefab rotation.
        if (i != 2)
            effect.transform.GetChild(0).localRotation = Quaternion.Euler(rot);
    }

    public override void Execute()
    {
        // Until the animator leaves the Infest state Execute does nothing. On the first frame
        // after that it removes the face and gas effects, and _init makes sure this happens once.
        if (!_init)
        {
            if (IsInitEnded())
            {
                _init = true;

                UnityEngine.Object.Destroy(faceEffect);
                UnityEngine.Object.Destroy(gasEffect.gameObject);
            }
            else
                return;
        }

        // The encounter check runs both before and after this frame's targeting and movement.
        model.CheckNearWorkerEncounting();

        PassageObjectModel passage = Movable.GetPassage();

        if (passage == null)
            return;

        // The current target is kept until CheckCurrentTarget rejects it; only then is a new one
        // picked.
        if (currentTarget == null)
        {
            UnitModel tgt;
            if (GetNearTarget(passage, out tgt))
                currentTarget = tgt;
        }

        if (CheckCurrentTarget())
        {
            UnitDirection dir = UnitDirection.RIGHT;
            // Facing is not changed here; OnGiveDamage turns the worker when the hit lands.
            if (IsInRange(currentTarget, AttackDist, out dir))
                StartAttack();
            else
            {
                // A chase is issued once per target and never during an attack;
                // _currentDestMovable stays set until StopMoving or CheckMovingState clears it, so
                // MoveToMovable is not reissued every frame.
                if (_currentDestMovable == null && IsIdleAnimation())
                    MakeChaseMovement(currentTarget.GetMovableNode());
            }
        }
        else
        {
            // Dropping the target also clears the chase destination inside CheckMovingState, which
            // sends the worker back to roaming.
            LoseTarget();
            CheckMovingState();
        }

        model.CheckNearWorkerEncounting();
    }

    private void MakeRandomMovement()
    {
        // The node is remembered so CheckMovingState can resume walking to it after an attack has
        // stopped movement.
        _currentDestNode = MapGraph.instance.GetRoamingNodeByRandom();
        model.MoveToNode(_currentDestNode);
    }

    private void MakeChaseMovement(MovableObjectNode mov)
    {
        _currentDestMovable = mov;
        model.MoveToMovable(mov);
    }

    /// <summary>
    /// By default _currentDestNode is kept so roaming can resume afterwards; passing true forgets
    /// it as well.
    /// </summary>
    private void StopMoving(bool nodeClear = false)
    {
        _currentDestMovable = null;
        if (nodeClear)
            _currentDestNode = null;

        model.StopAction();
    }

    /// <summary>
    /// Movement always stops once the target is in range, but a new attack starts only when none is
    /// running. AttackType 0 to 2 (the int max of Random.Range is exclusive) picks the animation,
    /// and OnGiveDamage checks it for 2 to choose the spear sound.
    /// </summary>
    private void StartAttack()
    {
        StopMoving();

        if (IsIdleAnimation())
        {
            animator.SetInteger("AttackType", UnityEngine.Random.Range(0, 3));
            animator.SetTrigger("Attack");
            _isAttacking = true;
        }
    }

    /// <summary>
    /// Walks the units that entered this passage and skips repeats, non-targetable units and other
    /// workers running this same action. It then picks uniformly among those within RecognizeDist:
    /// with two in range, each has a 1-in-2 chance. With none, it returns false and target stays
    /// null.
    /// </summary>
    private bool GetNearTarget(PassageObjectModel passage, out UnitModel target)
    {
        MovableObjectNode[] movs = passage.GetEnteredTargets(Movable);

        List<UnitModel> memTargets = new List<UnitModel>();
        List<UnitModel> targets = new List<UnitModel>();
        target = null;

        foreach (MovableObjectNode mov in movs)
        {
            UnitModel unit = mov.GetUnit();
            // memTargets records every unit examined, in range or not, so a unit reached through
            // several nodes is tested only once.
            if (memTargets.Contains(unit))
                continue;

            if (!unit.IsAttackTargetable())
                continue;

            if (unit is WorkerModel && (unit as WorkerModel).unconAction is Uncontrollable_ViscusSnake)
                continue;

            memTargets.Add(unit);
            UnitDirection dir = UnitDirection.RIGHT;
            if (IsInRange(unit, RecognizeDist, out dir))
                targets.Add(unit);
        }

        if (targets.Count != 0)
            target = targets[UnityEngine.Random.Range(0, targets.Count)];

        return targets.Count > 0;
    }

    /// <summary>
    /// A target stays valid only while it is non-null, in the same passage as this worker and
    /// attack-targetable; leaving the passage drops it even if it is still close.
    /// </summary>
    private bool CheckCurrentTarget()
    {
        if (currentTarget == null)
            return false;

        MovableObjectNode node = currentTarget.GetMovableNode();

        if (Movable.currentPassage != node.currentPassage)
            return false;

        if (!currentTarget.IsAttackTargetable())
            return false;


        return true;
    }

    /// <summary>
    /// Any chase is cleared first, and nothing happens during an attack. If the worker stopped
    /// short of its remembered node, the move is reissued; if it is still walking there, it is left
    /// alone. With no node, or once the node is reached, a new random node is chosen.
    /// </summary>
    private void CheckMovingState()
    {
        if (_currentDestMovable != null)
            _currentDestMovable = null;

        if (!IsIdleAnimation())
            return;

        if (_currentDestNode != null)
        {
            if (!Movable.IsMoving())
            {
                if (_currentDestNode != model.GetCurrentNode())
                {
                    model.MoveToNode(_currentDestNode);
                    return;
                }
            }
            else
            {
                if (model.GetCurrentNode() != _currentDestNode)
                    return;
            }
        }

        MakeRandomMovement();
    }

    private void LoseTarget()
    {
        currentTarget = null;
    }

    /// <summary>
    /// Runs on the animation's damage event. The target is validated again because it may have left
    /// or become untargetable since the swing began. If it is merely out of range, the sound still
    /// plays but no damage is dealt.
    /// </summary>
    public void OnGiveDamage()
    {
        if (!CheckCurrentTarget())
            return;

        if (currentTarget == null)
            return;

        // AttackType 2 plays a spear sound and the others an axe sound; Random.Range(1, 3) picks
        // suffix 1 or 2.
        if (animator.GetInteger("AttackType") == 2)
            SoundEffectPlayer.PlayOnce("Weapons/spear" + UnityEngine.Random.Range(1, 3), model.GetCurrentViewPosition());
        else
            SoundEffectPlayer.PlayOnce("Weapons/axe" + UnityEngine.Random.Range(1, 3), model.GetCurrentViewPosition());

        DamageInfo damage = damageInfo.Copy();

        UnitDirection tgtDir = UnitDirection.RIGHT;
        if (IsInRange(currentTarget, AttackDist, out tgtDir))
        {
            if (tgtDir != Movable.GetDirection())
                Movable.SetDirection(tgtDir);

            if (currentTarget.IsAttackTargetable())
            {
                currentTarget.TakeDamage(model, damage);

                if (currentTarget is AgentModel)
                {
                    AgentModel agent = currentTarget as AgentModel;
                    // An agent that is not already suppressing and has counterattack enabled is
                    // pushed into an encounter with this worker so it fights back.
                    if (!agent.IsSuppressing() && agent.counterAttackEnabled)
                        agent.EncounterCreature(model);
                }

                if (currentTarget is OfficerModel)
                {
                    OfficerModel santa = currentTarget as OfficerModel;
                    // The officer's whole current mental value is passed as mental damage.
                    santa.TakeMentalDamage(santa.mental);
                }

                DamageParticleEffect eff = DamageParticleEffect.Invoker(currentTarget, damage.type, currentTarget.defense, tgtDir);

                // A dead worker target is dropped at once so the next Execute searches for
                // another.
                if (currentTarget is WorkerModel && (currentTarget as WorkerModel).IsDead())
                    LoseTarget();
            }
        }
    }

    public void OnAttackEnd()
    {
        _isAttacking = false;
    }

    /// <summary>
    /// dir is RIGHT only when the unit is strictly to the right on screen. The distance check
    /// compares GetDistanceDouble with distValue squared, so with AttackDist 3 it passes at a value
    /// of 9 or less.
    /// </summary>
    private bool IsInRange(UnitModel unit, float distValue, out UnitDirection dir)
    {
        MovableObjectNode other = unit.GetMovableNode();
        dir = other.GetCurrentViewPosition().x > Movable.GetCurrentViewPosition().x ? UnitDirection.RIGHT : UnitDirection.LEFT;

        return other.GetDistanceDouble(Movable) <= distValue * distValue;
    }

    public void OnEndInititalAnim()
    {
        MakeRandomMovement();
    }

    public override void OnDie()
    {
        animator.SetTrigger("Dead");
    }

    /// <summary>
    /// Idle here only means no attack is in progress; the animator state is not read.
    /// </summary>
    private bool IsIdleAnimation()
    {
        return !_isAttacking;
    }

    /// <summary>
    /// The infest phase counts as over once layer 0 is in any state other than "Base Layer.Infest".
    /// </summary>
    private bool IsInitEnded()
    {
        return animator.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.Infest");
    }

    public override void OnClick()
    {
        if (!model.IsDead())
            CommandWindow.CommandWindow.CreateWindow(CommandType.Suppress, model);
    }

    /// <summary>
    /// An infested worker does not survive the end of the stage.
    /// </summary>
    public override void OnStageEnd()
    {
        model.Die();
    }
}
