/*
 * The great bird the three birds become. It is made hidden each day as a child of LongBird
 * (SetBirds, SetCreatureActivateState(false)). When all three birds are loose at once
 * (OnBirdEscape) a gate opens in the facility (BossGateWay, made by the day's BossBirdEvent) and calls
 * them to it; each bird that arrives enters it (OnBirdArrived), and with the third the great bird
 * comes out of the gate, guarded by three eggs (BossEggBase). Beating the gate first sends the
 * birds back (OnGateWaySuppressed).
 *
 * While any egg stands the bird cannot be hurt; a hurt egg calls it to its side (OnEggHalfDamage,
 * a teleport), and when the last egg breaks (OnEggBreakDown) the bird falls: the three birds are
 * back, each agent still standing gets its gift, the event ends, and its record opens in their
 * place (OpenBossBirdCollection). Meanwhile it fights: talons for a worker in reach (GiveMeleeDamage,
 * EndNormalAttack), and every patternCoolTime one of its patterns: the eyes that draw workers to
 * it to be devoured (ATTRACT, Uncontrollable_BigBird, WakeUpWorker), the scale that judges all
 * around it (SCALE), or lasers at the workers of its department (LASER, OnLaserParticleArrived).
 * Its lines come from its data (GetParamData, GetNarrationKeyByEnum).
 */
using System.Collections.Generic;
using UnityEngine;

public class BossBird : BirdCreatureBase
{
    public enum OtherBirdState
    {
        NORMAL,
        MOVETOGATE
    }

    public enum AttackType
    {
        NONE,
        MELEE,
        ATTRACT,
        SCALE,
        LASER
    }

    public enum LaserMode
    {
        ONLY_ONE,
        MULTIPLE
    }

    public enum NarrationState
    {
        START,
        EGG_BREAK,
        END
    }

    /// <summary>
    /// One laser target: the unit, the hits aimed at it and where it stood when they were fired.
    /// </summary>
    public class LaserAttackTargetData
    {
        public UnitModel target;
        public int DamageCount;
        public Vector2 savedPosition;

        public LaserAttackTargetData(UnitModel target, int damageCount)
        {
            this.target = target;
            DamageCount = damageCount;
            savedPosition = target.GetCurrentViewPosition();
        }
    }

    private const float meleeRange = 3f;
    private const float patternCoolTime = 15f;
    private const float attractEatRange = 3f;
    private const int attractCount = 3;
    private const int laserTargets = 3;
    private const int laserHits = 2;
    private static DamageInfo meleeDamage = new DamageInfo(RwbpType.R, 20, 30);
    private static DamageInfo scaleDamage = new DamageInfo(RwbpType.P, 20, 30);
    private static DamageInfo laserDamage = new DamageInfo(RwbpType.B, 8, 12);
    private const float narrationTime = 5f;
    private const int giftId = 400038;

    private BossBirdAnim animScript;
    private LongBird longBird;
    private SmallBird smallBird;
    private BigBird bigBird;
    private BossBirdEvent birdEvent;
    private BossGateWay gate;
    private List<BossEggBase> eggs = new List<BossEggBase>();
    private List<WorkerModel> charmed = new List<WorkerModel>();
    private int arrivedCount;
    private bool activated;
    private bool busy;
    private AttackType currentAttack = AttackType.NONE;
    private WorkerModel meleeTarget;
    private BossEggBase teleportTarget;
    private Timer patternTimer = new Timer();

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as BossBirdAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    /// <summary>
    /// The three birds it is made of; each learns of it.
    /// </summary>
    public void SetBirds(LongBird l, SmallBird s, BigBird b)
    {
        longBird = l;
        smallBird = s;
        bigBird = b;
        l.SetBoss(this);
        s.SetBoss(this);
        b.SetBoss(this);
    }

    /// <summary>
    /// Shows the bird on the map or hides it.
    /// </summary>
    public void SetCreatureActivateState(bool state)
    {
        ChildCreatureModel child = model as ChildCreatureModel;
        if (child != null)
        {
            child.SetActivatedState(state);
        }
        else
        {
            movable.SetActive(state);
        }
        if (animScript != null)
        {
            animScript.SetCreatureAnim(state);
        }
    }

    #region gathering

    /// <summary>
    /// One of the birds broke out (the one not null); once all three are loose the gate opens.
    /// </summary>
    public void OnBirdEscape(LongBird l, SmallBird s, BigBird b)
    {
        if (gate != null || activated)
        {
            return;
        }
        if (!longBird.model.IsEscapedOnlyEscape() || !smallBird.model.IsEscapedOnlyEscape() || !bigBird.model.IsEscapedOnlyEscape())
        {
            return;
        }
        // The gate is the day's bird event's, which comes from its day on.
        birdEvent = SpecialEventManager.instance.GetStartedEvent(EventBase.EventType.BOSS_BIRD) as BossBirdEvent;
        if (birdEvent == null)
        {
            return;
        }
        EventCreatureModel gateModel = birdEvent.MakeGate();
        if (gateModel == null)
        {
            return;
        }
        gate = gateModel.script as BossGateWay;
        arrivedCount = 0;
        if (gate != null)
        {
            gate.SetBirds(bigBird, smallBird, longBird, this);
        }
    }

    /// <summary>
    /// A bird has entered the gate; with the third the great bird comes out.
    /// </summary>
    public void OnBirdArrived(CreatureBase bird)
    {
        arrivedCount++;
        if (gate != null)
        {
            gate.OnEnterBird();
        }
        if (arrivedCount >= 3)
        {
            Activate();
        }
    }

    /// <summary>
    /// The gate was beaten before the birds were all in: they go back.
    /// </summary>
    public void OnGateWaySuppressed()
    {
        gate = null;
        arrivedCount = 0;
        longBird.OnGateSuppressed();
        smallBird.OnGateSuppressed();
        bigBird.OnGateSuppressed();
    }

    private void Activate()
    {
        MapNode node = gate == null ? MapGraph.instance.GetCreatureRoamingPoint() : gate.model.GetCurrentNode();
        gate = null;
        activated = true;
        SetCreatureActivateState(true);
        model.SetCurrentNode(node);
        model.Escape();
        longBird.OnBossActivate();
        smallBird.OnBossActivate();
        bigBird.OnBossActivate();
        MakeEggs();
        patternTimer.StartTimer(patternCoolTime);
        Narrate(NarrationState.START);
    }

    /// <summary>
    /// Lays the three eggs in corridors of open departments.
    /// </summary>
    private void MakeEggs()
    {
        eggs.Clear();
        if (birdEvent == null)
        {
            return;
        }
        AddEgg(birdEvent.MakeBigEgg(MapGraph.instance.GetCreatureRoamingPoint()), BossEggBase.EggType.BIG);
        AddEgg(birdEvent.MakeSmallEgg(MapGraph.instance.GetCreatureRoamingPoint()), BossEggBase.EggType.SMALL);
        AddEgg(birdEvent.MakeLongEgg(MapGraph.instance.GetCreatureRoamingPoint()), BossEggBase.EggType.LONG);
    }

    private void AddEgg(EventCreatureModel eggModel, BossEggBase.EggType type)
    {
        BossEggBase egg = eggModel == null ? null : eggModel.script as BossEggBase;
        if (egg == null)
        {
            return;
        }
        egg.SetBoss(this);
        egg.SetType(type);
        eggs.Add(egg);
    }

    #endregion

    #region eggs

    /// <summary>
    /// An egg is hurt: the bird flies to its side.
    /// </summary>
    public void OnEggHalfDamage(BossEggBase egg)
    {
        if (!activated || !model.IsEscapedOnlyEscape())
        {
            return;
        }
        teleportTarget = egg;
        busy = true;
        model.ClearCommand();
        movable.StopMoving();
        if (animScript != null)
        {
            animScript.StartTeleport();
        }
        else
        {
            Teleport();
            EndTeleport();
        }
    }

    public void OnEggBreakDown(BossEggBase egg)
    {
        eggs.Remove(egg);
        if (!activated)
        {
            return;
        }
        if (eggs.Count > 0)
        {
            Narrate(NarrationState.EGG_BREAK);
            return;
        }
        // The last egg is broken: the bird falls.
        model.hp = 0f;
        model.Suppressed();
    }

    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        return activated && eggs.Count == 0;
    }

    #endregion

    #region fight

    public override float GetRadius()
    {
        return meleeRange;
    }

    public override void UniqueEscape()
    {
        base.UniqueEscape();
        if (!activated || busy)
        {
            return;
        }
        patternTimer.RunTimer();
        List<WorkerModel> near = model.GetNearWorkerEncounted();
        if (!patternTimer.started)
        {
            patternTimer.StartTimer(patternCoolTime);
            StartPattern();
        }
        else if (near.Count > 0)
        {
            StartMelee(near[0]);
        }
        else if (!movable.IsMoving())
        {
            WorkerModel target = FindWorkerInPassage();
            if (target != null)
            {
                model.MoveToMovable(target.GetMovableNode());
            }
            else
            {
                model.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());
            }
        }
    }

    private WorkerModel FindWorkerInPassage()
    {
        PassageObjectModel passage = currentPassage;
        if (passage == null)
        {
            return null;
        }
        foreach (MovableObjectNode node in passage.GetEnteredTargets(movable))
        {
            WorkerModel worker = node.GetUnit() as WorkerModel;
            if (worker != null && !worker.IsDead() && worker.IsAttackTargetable())
            {
                return worker;
            }
        }
        return null;
    }

    public AttackType GetCurrentAttackType()
    {
        return currentAttack;
    }

    private void StartMelee(WorkerModel target)
    {
        busy = true;
        currentAttack = AttackType.MELEE;
        meleeTarget = target;
        model.ClearCommand();
        movable.StopMoving();
        movable.SetDirection(target.GetCurrentViewPosition().x < movable.GetCurrentViewPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT);
        if (animScript != null)
        {
            animScript.StartMeleeAttack();
        }
        else
        {
            GiveMeleeDamage();
            EndNormalAttack();
        }
    }

    /// <summary>
    /// The talons land on every worker in reach in front of the bird.
    /// </summary>
    public void GiveMeleeDamage()
    {
        PassageObjectModel passage = currentPassage;
        if (passage == null)
        {
            return;
        }
        float x = movable.GetCurrentViewPosition().x;
        bool right = movable.GetDirection() == UnitDirection.RIGHT;
        foreach (MovableObjectNode node in passage.GetEnteredTargets(movable))
        {
            WorkerModel worker = node.GetUnit() as WorkerModel;
            if (worker == null || worker.IsDead() || !worker.IsAttackTargetable())
            {
                continue;
            }
            float dx = node.GetCurrentViewPosition().x - x;
            if (Mathf.Abs(dx) <= meleeRange && (dx == 0f || (dx > 0f) == right))
            {
                Hit(worker, meleeDamage);
            }
        }
    }

    private void Hit(UnitModel unit, DamageInfo damage)
    {
        unit.TakeDamage(model, damage.Copy());
        DamageParticleEffect.Invoker(unit, damage.type, model);
    }

    public void EndNormalAttack()
    {
        busy = false;
        currentAttack = AttackType.NONE;
        meleeTarget = null;
    }

    private void StartPattern()
    {
        busy = true;
        model.ClearCommand();
        movable.StopMoving();
        int pattern = Random.Range(0, 3);
        if (pattern == 2)
        {
            currentAttack = AttackType.LASER;
            List<LaserAttackTargetData> data = PickLaserTargets();
            if (data.Count == 0)
            {
                EndPatternAttack();
            }
            else if (animScript != null)
            {
                animScript.StartRangeAttack(data);
            }
            else
            {
                foreach (LaserAttackTargetData target in data)
                {
                    for (int i = 0; i < target.DamageCount; i++)
                    {
                        OnLaserParticleArrived(target);
                    }
                }
                EndPatternAttack();
            }
            return;
        }
        currentAttack = pattern == 0 ? AttackType.ATTRACT : AttackType.SCALE;
        if (animScript != null)
        {
            animScript.StartCasting();
        }
        else
        {
            OnCastingEnd();
            if (currentAttack != AttackType.ATTRACT)
            {
                EndPatternAttack();
            }
        }
    }

    /// <summary>
    /// The cast is done: the eyes draw workers to the bird, or the scale judges all around it.
    /// </summary>
    public void OnCastingEnd()
    {
        if (currentAttack == AttackType.ATTRACT)
        {
            Attract();
        }
        else if (currentAttack == AttackType.SCALE)
        {
            foreach (WorkerModel worker in model.GetNearWorkerEncounted())
            {
                Hit(worker, scaleDamage);
            }
            PassageObjectModel passage = currentPassage;
            if (passage != null)
            {
                foreach (MovableObjectNode node in passage.GetEnteredTargets(movable))
                {
                    WorkerModel worker = node.GetUnit() as WorkerModel;
                    if (worker != null && !worker.IsDead() && worker.IsAttackTargetable() && MovableObjectNode.GetDistance(movable, node) > meleeRange)
                    {
                        Hit(worker, scaleDamage);
                    }
                }
            }
        }
    }

    public void EndPatternAttack()
    {
        busy = false;
        currentAttack = AttackType.NONE;
    }

    /// <summary>
    /// Workers anywhere, not held by anything, are drawn toward the bird.
    /// </summary>
    private void Attract()
    {
        List<AgentModel> candidates = new List<AgentModel>();
        foreach (AgentModel agent in AgentManager.instance.GetAgentList())
        {
            if (!agent.IsDead() && agent.unconAction == null && !agent.IsPanic() && agent.GetMovableNode().GetPassage() != null && !charmed.Contains(agent))
            {
                candidates.Add(agent);
            }
        }
        for (int i = 0; i < attractCount && candidates.Count > 0; i++)
        {
            AgentModel agent = candidates[Random.Range(0, candidates.Count)];
            candidates.Remove(agent);
            agent.ForcelyCancelWork();
            charmed.Add(agent);
            agent.SetUncontrollableAction(new Uncontrollable_BigBird(agent, this));
        }
        if (charmed.Count == 0)
        {
            EndPatternAttack();
        }
    }

    /// <summary>
    /// A drawn worker has reached the bird's corridor (or died on the way): the spell on it ends,
    /// and one standing near the bird is devoured.
    /// </summary>
    public void WakeUpWorker(WorkerModel worker)
    {
        if (!charmed.Remove(worker))
        {
            return;
        }
        if (worker.unconAction is Uncontrollable_BigBird)
        {
            worker.SetUncontrollableAction(null);
        }
        if (worker.IsDead())
        {
            OnWorkerWakeUp(worker);
            return;
        }
        worker.GetControl();
        if (worker.GetMovableNode().GetPassage() == currentPassage && MovableObjectNode.GetDistance(movable, worker.GetMovableNode()) <= attractEatRange)
        {
            worker.SetSpecialDeadScene(WorkerSpine.AnimatorName.BigBirdAgentDead);
            worker.Die();
        }
        OnWorkerWakeUp(worker);
    }

    /// <summary>
    /// One drawn worker is free of the spell; the pattern ends with the last.
    /// </summary>
    public void OnWorkerWakeUp(WorkerModel worker)
    {
        charmed.Remove(worker);
        if (charmed.Count == 0 && currentAttack == AttackType.ATTRACT)
        {
            EndPatternAttack();
        }
    }

    private List<LaserAttackTargetData> PickLaserTargets()
    {
        List<LaserAttackTargetData> result = new List<LaserAttackTargetData>();
        Sefira sefira = currentPassage == null ? null : currentPassage.GetSefira();
        if (sefira == null)
        {
            return result;
        }
        List<WorkerModel> candidates = new List<WorkerModel>();
        foreach (PassageObjectModel passage in sefira.passageList)
        {
            foreach (MovableObjectNode node in passage.GetEnteredTargets())
            {
                WorkerModel worker = node.GetUnit() as WorkerModel;
                if (worker != null && !worker.IsDead() && worker.IsAttackTargetable() && !candidates.Contains(worker))
                {
                    candidates.Add(worker);
                }
            }
        }
        for (int i = 0; i < laserTargets && candidates.Count > 0; i++)
        {
            WorkerModel worker = candidates[Random.Range(0, candidates.Count)];
            candidates.Remove(worker);
            result.Add(new LaserAttackTargetData(worker, laserHits));
        }
        return result;
    }

    /// <summary>
    /// One laser has reached its target.
    /// </summary>
    public void OnLaserParticleArrived(LaserAttackTargetData data)
    {
        if (data.target != null && data.target.hp > 0f && data.target.IsAttackTargetable())
        {
            Hit(data.target, laserDamage);
        }
    }

    /// <summary>
    /// The teleport's moment: the bird appears beside the hurt egg.
    /// </summary>
    public void Teleport()
    {
        if (teleportTarget != null && teleportTarget.model.hp > 0f)
        {
            movable.Assign(teleportTarget.model.GetMovableNode());
        }
        teleportTarget = null;
    }

    public void EndTeleport()
    {
        busy = false;
    }

    #endregion

    #region end

    public override void OnSuppressed()
    {
        base.OnSuppressed();
        busy = false;
        currentAttack = AttackType.NONE;
        patternTimer.StopTimer();
        foreach (WorkerModel worker in new List<WorkerModel>(charmed))
        {
            WakeUpWorker(worker);
        }
        if (animScript != null)
        {
            animScript.OnDie();
        }
        if (!activated)
        {
            return;
        }
        activated = false;
        Narrate(NarrationState.END);
        longBird.OnBossSuppressed();
        smallBird.OnBossSuppressed();
        bigBird.OnBossSuppressed();
        GiveGifts();
        birdEvent.EventEnd();
    }

    private void GiveGifts()
    {
        List<AgentModel> survivors = new List<AgentModel>();
        foreach (AgentModel agent in AgentManager.instance.GetAgentList())
        {
            if (!agent.IsDead())
            {
                survivors.Add(agent);
            }
        }
        if (animScript != null)
        {
            animScript.StartCoroutine(animScript.AttachGifts(survivors));
            return;
        }
        EquipmentTypeInfo info = EquipmentTypeList.instance.GetData(giftId);
        if (info == null)
        {
            return;
        }
        foreach (AgentModel agent in survivors)
        {
            agent.AttachEGOgift(EGOgiftModel.MakeGift(info));
        }
    }

    public override void OnStageEnd()
    {
        base.OnStageEnd();
        foreach (WorkerModel worker in new List<WorkerModel>(charmed))
        {
            WakeUpWorker(worker);
        }
        activated = false;
        gate = null;
    }

    public void OpenBossBirdCollection()
    {
        CreatureInfoWindow.CreateWindow(model.metaInfo);
    }

    #endregion

    #region narration

    /// <summary>
    /// The key of a line in the bird's data.
    /// </summary>
    public static string GetNarrationKeyByEnum(NarrationState state)
    {
        return "narration_" + state.ToString().ToLower();
    }

    /// <summary>
    /// The text of the bird's data parameter key, empty without one.
    /// </summary>
    public string GetParamData(string key)
    {
        CreatureStaticData.ParameterData param = model.metaInfo.creatureStaticData.GetParam(key);
        return param == null || param.desc == null ? string.Empty : param.desc;
    }

    private void Narrate(NarrationState state)
    {
        if (animScript != null)
        {
            animScript.DisplayNarration(state, narrationTime, null);
        }
        else
        {
            Debug.Log("[BossBird] " + GetParamData(GetNarrationKeyByEnum(state)));
        }
    }

    #endregion
}
