/*
 * Runs an escaped bird that roams between random roaming points and attacks nearby workers with a
 * timed cast. While its bird state is NORMAL, UniqueEscape moves through three steps: roam until
 * workers are near, cast for 5 seconds, then strike every nearby worker. The animation's end
 * callback then resumes roaming and starts a 20-second cooldown. At stage start it looks for a
 * SmallBird and a BigBird and, if both exist, spawns a deactivated BossBird child linked to all
 * three. The boss can later send this bird to a gate, where it hides until OnBossSuppressed brings
 * it back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LongBird : BirdCreatureBase, IBirdControl
{
    #region Constraints

    public const string handEffect = "Effect/Creature/LongBird/LongBirdLights";
    public const string scaleEffect = "Effect/Creature/LongBird/Unbalanced_Scale";
    private const float castingDelay = 5f;
    private const float castingCoolTime = 20f;
    private const int probMin = 30;
    private const int probMax = 40;
    #endregion

    #region States
    private BirdState _state;
    public enum BirdState
    {
        NORMAL,
        MOVE_TO_OBJECT,
        CONVERGENCE
    }
    /// <summary>
    /// Only MOVE_DEFAULT lets UniqueEscape look for workers. CASTING and CASTINGEND block new casts
    /// until ResetCast sets MOVE_DEFAULT again through MakeDefaultMovement.
    /// </summary>
    private BirdPhase _phase;
    public enum BirdPhase
    {
        IDLE,
        MOVE_DEFAULT,
        MOVE_TARGET,
        CASTING,
        CASTINGEND,
        DEADSCENE
    }

    private RwbpType dmgType = RwbpType.P;
    #endregion

    #region Cached
    private Timer castingTimer = new Timer();
    private Timer castingCoolTimer = new Timer();
    private MapNode currentDestNode;
    #endregion

    #region Properties
    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so the +1 gives 30 to 40 inclusive.
    /// Each read rolls again, so every worker hit in ActivateSkill gets a separate roll.
    /// </summary>
    private static int GetProb { get { return UnityEngine.Random.Range(probMin, probMax + 1); } }
    /// <summary>
    /// NORMAL enables escape behaviour and every damage and suppression gate below. MOVETOGATE, set
    /// by MakeMoveToGate, makes MakeDefaultMovement return at once.
    /// </summary>
    private BossBird.OtherBirdState _otherBirdState;
    public BossBird.OtherBirdState OtherBirdState { get { return _otherBirdState; } }
    public BirdState state { get { return _state; } set { _state = value; } }
    public BirdPhase phase { get { return _phase; } set { _phase = value; } }
    private bool boss_activated;    //  Boss가 보이고 있는가
    public bool Boss_Activated { get { return boss_activated; } }

    #endregion

    #region Animations
    private LongBirdAnim _animScript;
    /// <summary>
    /// Cached on first use from Unit.animTarget. The cast yields null if the target is not a
    /// LongBirdAnim.
    /// </summary>
    private LongBirdAnim animScript { get { if (_animScript == null) { _animScript = Unit.animTarget as LongBirdAnim; } return _animScript; } }

    private BossBird boss;
    public BossBird Boss { get { return boss; } }
    public void SetBoss(BossBird boss) { this.boss = boss; }
    #endregion

    #region BirdCreatureBase
    /// <summary>
    /// Keeps the last SmallBird and the last BigBird found in the list. The boss is created only
    /// when both are present.
    /// </summary>
    private void CheckOtherBird()
    {
        var creatureList = CreatureManager.instance.GetCreatureList();
        SmallBird _s = null;
        BigBird _b = null;
        foreach (var i in creatureList)
        {
            if (i.script is SmallBird)
            {
                _s = i.script as SmallBird;
                continue;
            }
            if (i.script is BigBird)
            {
                _b = i.script as BigBird;
                continue;
            }
        }
        if(_s != null && _b != null)
        {
            GenerateBoss(this, _s, _b);
        }
    }

    /// <summary>
    /// The child comes from MakeChildCreature, so it shares this creature's movable position. If
    /// its script is not a BossBird, the only result is a log line, and no boss is linked.
    /// </summary>
    private void GenerateBoss(LongBird l, SmallBird s, BigBird b)
    {
        var subcreatureModel = MakeChildCreature(model);
        if(subcreatureModel.script is BossBird)
        {
            var boss = subcreatureModel.script as BossBird;
            boss.SetBirds(l, s, b);
            boss.SetCreatureActivateState(false);
        }
        else
        {
            Debug.Log("Unexpected State For Boss Bird Generation");
        }
    }

    public override void OnStageStart()
    {
        // Boss generation runs before ParamInit, so a newly linked boss already exists when the
        // state is reset.
        CheckOtherBird();
        ParamInit();
        _otherBirdState = BossBird.OtherBirdState.NORMAL;
    }

    public override void OnStageRelease()
    {
        ParamInit();
        model.ClearCommand();
        movable.StopMoving();
    }
    #endregion   

    #region Functions
    public override void OnViewInit(CreatureUnit unit)
    {
        animScript.SetScript(this);
    }

    public override void ParamInit()
    {
        base.ParamInit();
        currentDestNode = null;
        boss_activated = false;
        castingTimer.StopTimer();
        castingCoolTimer.StopTimer();
        state = BirdState.NORMAL;
        phase = BirdPhase.IDLE;
        // Reactivation comes last and any exception is swallowed, so the state reset above still
        // stands when these calls throw.
        try
        {
            animScript.gameObject.SetActive(true);
            model.GetMovableNode().SetActive(true);
        }
        catch(System.Exception)
        {

        }
    }
    /// <summary>
    /// Only one branch runs per tick: the cooldown has priority, then a running cast, then roaming.
    /// During the cooldown the bird neither casts nor picks new destinations.
    /// </summary>
    public override void UniqueEscape()
    {
        if(OtherBirdState != BossBird.OtherBirdState.NORMAL)
        {
            return;
        }
        // Collected every tick, so the workers struck are those near the bird when the cast
        // completes, not when it started.
        var workList = model.GetNearWorkerEncounted();
        if (castingCoolTimer.started)
        {
            castingCoolTimer.RunTimer();
        }
        else if (castingTimer.started)
        {
            if(castingTimer.RunTimer())
            {
                // CASTINGEND keeps the MOVE_DEFAULT branch from starting another cast before the
                // animation callback reaches ResetCast.
                phase = BirdPhase.CASTINGEND;
                ActivateSkill(workList);
            }
        }
        else if(phase == BirdPhase.MOVE_DEFAULT)
        {
            if(workList.Count > 0)
            {
                StartCasting();
            }
            else
            {
                MakeDefaultMovement();
            }
        }
    }

    /// <summary>
    /// Clearing the destination makes the roaming that follows the cast pick a fresh roaming point
    /// instead of resuming the old path.
    /// </summary>
    private void StartCasting()
    {
        phase = BirdPhase.CASTING;
        currentDestNode = null;
        castingTimer.StartTimer(castingDelay);
        animScript.OnCasting(castingDelay);
        StopMovement();
    }

    public void OnCastingAnimEnd()
    {
        ResetCast();
    }
    /// <summary>
    /// Reached through OnCastingAnimEnd. It clears the Casting trigger so the animation does not
    /// replay, resumes roaming and starts the cooldown that gates UniqueEscape.
    /// </summary>
    private void ResetCast()
    {
        animScript.animator.ResetTrigger("Casting");
        MakeDefaultMovement();
        castingCoolTimer.StartTimer(castingCoolTime);
    }
    private void ActivateSkill(List<WorkerModel> workers)
    {
        // Stopped before damage, so later ticks do not see a started cast timer and repeat the
        // skill.
        castingTimer.StopTimer();
        foreach (var w in workers)
        {
            // The special dead scene is set before damage, so a lethal hit plays this creature's
            // death animation. Survivors have it cleared at once.
            w.SetSpecialDeadScene(WorkerSpine.AnimatorName.LongBirdAgentDead);
            w.TakeDamage(model, new DamageInfo(dmgType, GetProb));
            var particle = DamageParticleEffect.Invoker(w, RwbpType.P, model);
            if (!w.IsDead())
            {
                w.ResetSpecialDeadScene();
            }
            else
            {
                w.SetWorkerFaceType(WorkerSprite.WorkerFaceType.PANIC);
            }
        }
        animScript.OnCastingEnd();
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

    /// <summary>
    /// Besides escaping, the bird starts roaming and, if linked, reports the escape to the boss.
    /// </summary>
    public override void Escape()
    {
        model.Escape();
        MakeDefaultMovement();
        if(boss != null)
        {
            boss.OnBirdEscape(this, null, null);
        }
    }

    //  Note : Called by Update by State Machine
    public void MakeDefaultMovement()
    {
        if (OtherBirdState == BossBird.OtherBirdState.MOVETOGATE)
        {
            return;
        }

        // A new roaming point is chosen only when there is no destination or the bird already
        // stands on it. Otherwise it keeps heading to the same node. For example, after
        // StartCasting clears currentDestNode, the next call picks a fresh point.
        bool AgentIsStop = false;       
        //  Bug Repaired :  After FInishedEatenEarly, Unit Sleeps In Unintended Node
        if (currentDestNode == null)
        {
            AgentIsStop = true;
        }
        else if (currentDestNode == movable.GetCurrentNode())
        {
            AgentIsStop = true;
        }
        if (AgentIsStop)
        {
            var next2 = MapGraph.instance.GetCreatureRoamingPoint();
            currentDestNode = next2;
        }
        MoveToMapNode(currentDestNode);
        phase = BirdPhase.MOVE_DEFAULT;
    }

    /// <summary>
    /// The current command is cleared only when it is a move command, so other commands keep
    /// running.
    /// </summary>
    public void StopMovement()
    {
        movable.StopMoving();
        if (model.GetCurrentCommand() is MoveCreatureCommand)
        {
            model.ClearCommand();
        }
    }

    public void MoveToMapNode(MapNode dest)
    {
        model.MoveToNode(dest);
    }

    public void MoveToMovable(MovableObjectNode movable)
    {
        model.MoveToMovable(movable);
    }

    //  External
    public override void OnSuppressed()
    {
        //  Unit If Active : Reset To NORMAL state : from EventAction : 마일드한 몬스터 특성의 Dead에서 자동 호출
        ParamInit();
    }
    /// <summary>
    /// Returns false while no cast is running. Otherwise it scales the slider to the 5-second delay
    /// and fills it with the elapsed time.
    /// </summary>
    public override bool SetCastingSlider(Slider castingSlider)
    {
        if(!castingTimer.started)
            return false;

        castingSlider.maxValue = castingTimer.maxTime;

            castingSlider.value = castingTimer.elapsed;
        return true;
    }
    /// <summary>
    /// These four checks all require the NORMAL bird state, so a bird heading to the gate cannot be
    /// targeted, damaged or suppressed.
    /// </summary>
    public override bool IsAttackTargetable()
    {
        return OtherBirdState == BossBird.OtherBirdState.NORMAL && base.IsAttackTargetable();
    }

    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        return OtherBirdState == BossBird.OtherBirdState.NORMAL && base.IsAttackTargetable();
    }
    public override bool IsAutoSuppressable()
    {
        return OtherBirdState == BossBird.OtherBirdState.NORMAL && base.IsAttackTargetable();
    }

    public override bool IsSuppressable()
    {
        return OtherBirdState == BossBird.OtherBirdState.NORMAL && base.IsAttackTargetable();
    }

    public override SoundEffectPlayer MakeSound(string src)
    {
        string path = string.Empty;
        if (model.metaInfo.soundTable.TryGetValue(src, out path))
        {
            SoundEffectPlayer sound = SoundEffectPlayer.PlayOnce(path, model.GetCurrentViewPosition());
            return sound;
        }
        return null;
    }
    /// <summary>
    /// Adds a child model, gives it this creature's movable position, marks its unit initialised
    /// and leaves it deactivated.
    /// </summary>
    public override ChildCreatureModel MakeChildCreature(UnitModel origin)
    {
        //  Creature List에서 동일 관리 : Automatically Activate나 그런거 디자인에서 추가
        //  One Special Creature With 2 Units : Multiple Unit(Normal, Child) Issue
        var subUnitId = model.AddChildCreatureModel();
        var subUnit = model.GetChildCreatureModel(subUnitId);
        subUnit.GetMovableNode().Assign(model.GetMovableNode());
        subUnit.Unit.init = true;
        subUnit.SetActivatedState(false);
        return subUnit;
    }

    public void MakeMoveToGate(MapNode dest)
    {
        // Set before the activity check, so even a hidden bird stops default movement.
        _otherBirdState = BossBird.OtherBirdState.MOVETOGATE;
        if (!Unit.gameObject.activeInHierarchy)
        {
            //  Note : Already Deactivated
            return;
        }

        #region New
        // A bird that has not escaped yet is forced out with a zeroed counter. Escape's
        // MakeDefaultMovement returns early here, because MOVETOGATE is already set.
        if (!model.IsEscapedOnlyEscape())
        {
            model.SetQliphothCounter(0);
            Escape();
        }
        model.MoveToNode(dest);
        // Arrival at the gate calls OnArrivedAndHide only when MoveToNode produced a move command.
        if(model.GetCurrentCommand() is MoveCreatureCommand)
        {
            var moveCommand = model.GetCurrentCommand() as MoveCreatureCommand;
            moveCommand.SetEndCommand(OnArrivedAndHide);
        }

        //  Just In Case
        model.ForcelyCancelSuppress();
        #endregion
    }

    /// <summary>
    /// Reports arrival to the boss, then hides both the view and the movable node until
    /// OnBossSuppressed shows them again.
    /// </summary>
    public void OnArrivedAndHide()
    {
        boss.OnBirdArrived(this);
        Unit.gameObject.SetActive(false);
        model.GetMovableNode().SetActive(false);
    }   

    public void OnBossActivate()
    {
        boss_activated = true;
    }

    /// <summary>
    /// Restores the NORMAL state, marks the bird suppressed and shows the view and movable node
    /// that OnArrivedAndHide hid.
    /// </summary>
    public void OnBossSuppressed()
    {
        _otherBirdState = BossBird.OtherBirdState.NORMAL;
        boss_activated = false;
        model.Suppressed();
        Unit.gameObject.SetActive(true);
        model.GetMovableNode().SetActive(true);
    }

    /// <summary>
    /// While the boss is active, the boss collection is opened instead and false is returned.
    /// Otherwise it returns true and opens nothing.
    /// </summary>
    public override bool OnOpenCollectionWindow()
    {
        if (boss_activated)
        {
            boss.OpenBossBirdCollection();
        }
        return !boss_activated;
    }

    /// <summary>
    /// Maps the mood at the end of work to a chance: BAD gives 70, NORM gives 50 and any other
    /// state passes 0 to Prob. The counter is lowered by one only when Prob succeeds.
    /// </summary>
    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
        base.OnWorkCoolTimeEnd(oldState);
        int prob = 0;
        switch (oldState)
        {
            case CreatureFeelingState.BAD:
                prob = 70;
                break;
            case CreatureFeelingState.NORM:
                prob = 50;
                break;
            default:
                break;
        }
        if(Prob(prob))
        {
            model.SubQliphothCounter();
        }
    }

    public void OnGateSuppressed()
    {
        OnBossSuppressed();
    }

    #endregion
}
