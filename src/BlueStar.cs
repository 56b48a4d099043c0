/*
 * Runs one creature that kills workers through a special death scene, both while it is held and
 * after it escapes. During work, a low-temperance agent gets a BlueStarBuf at once; otherwise a
 * timer runs, and at work close a long session or a low-prudence agent lowers the qliphoth
 * counter. When the counter fires, escape waits while a work-close death scene is pending, then
 * swaps the stage music for a looped track. The teleport callbacks move the creature to a random
 * opened area and give every panicked worker the buff. While escaped, panic notices are queued and
 * drained on each escape tick. Each buf kills its worker, then clears the creature's pending-scene
 * reference from an animation event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



/// <summary>
/// 푸른 별 단체.
/// </summary>
public class BlueStar : CreatureBase, IObserver
{
    /// <summary>
    /// Keys into the creature's metaInfo sound table, resolved by GetSoundSrc.
    /// </summary>
    public const string SoundKey_Attack = "Attack";
    public const string SoundKey_Bgm = "Bgm";
    public const string SoundKey_Dead = "Dead";
    public const string SoundKey_In = "In";
    public const string SoundKey_Start = "Start";



    const int QliphothMax = 2;

    /// <summary>
    /// An agent at temperance 3 or lower dies on entering the room; prudence 4 or lower lowers the
    /// counter when work closes.
    /// </summary>
    const int WorkTemperanceLevel = 3;
    const int WorkPrudenceLevel = 4;
    /// <summary>
    /// An escaped creature kills a nearby worker only when both temperance is 2 or lower and
    /// prudence is 3 or lower.
    /// </summary>
    const int EncounterPrudenceStd = 3;
    const int EncounterTemperanceStd = 2;

    /// <summary>
    /// Agents with prudence 15 or higher take no damage from GiveGlobalDamage.
    /// </summary>
    const int GlobalDamageIgnorePrudenceLevel = 15;
    /// <summary>
    /// A work session whose timer shows at least 60 seconds elapsed kills the agent when work
    /// closes.
    /// </summary>
    const float WorkLimitTime = 60f;
    const float _attackDelayMin = 8f;
    const float _attackDelayMax = 5f;
    const int _globalDamageMin = 20;
    const int _globalDamageMax = 15;
    /// <summary>
    /// An officer is hit by GiveGlobalDamage only when Random.value is at most 0.2.
    /// </summary>
    const float _officerAbsorbProb = 0.2f;

    BlueStarAnim _animScript;
    Timer _workTimeEstimate = new Timer();
    Timer _attackTimer = new Timer();

    /// <summary>
    /// Workers that panicked while the creature was escaped; OnNotice fills it, and the
    /// parameterless MakeDeadScene drains it each escape tick.
    /// </summary>
    List<WorkerModel> deadSceneList = new List<WorkerModel>();
    /// <summary>
    /// Shared by all instances and built once in the static constructor; each hit passes its own
    /// Copy() to TakeDamage.
    /// </summary>
    static DamageInfo _damageInfo;
    /// <summary>
    /// Set only by the long-work case in OnWorkClosed; while it is non-null,
    /// ActivateQliphothCounter defers escape.
    /// </summary>
    BlueStarBuf _currentDeadSceneBuf;
    /// <summary>
    /// Set when the counter fires during a death scene, so that OnFixedUpdate escapes as soon as
    /// the scene ends.
    /// </summary>
    bool _readyForEscape;
    SoundEffectPlayer _backGroundLoop;

    public BlueStar()
    { }



    public BlueStarAnim AnimScript => _animScript;
    /// <summary>
    /// Draws a new random value from the two constants on every read, so each attack interval
    /// differs.
    /// </summary>
    float AttackDelay => UnityEngine.Random.Range(_attackDelayMin, _attackDelayMax);



    public static void Log(string log)
    {
        Debug.Log("<color=#1234FFFF>[BlueStar] " + log + "</color>");
    }

    /// <summary>
    /// Runs on both stage start and stage release, so no timer, queue, pending scene or music loop
    /// carries across stages.
    /// </summary>
    public override void ParamInit()
    {
        _workTimeEstimate.StopTimer();
        _attackTimer.StopTimer();
        deadSceneList.Clear();
        _currentDeadSceneBuf = null;
        _readyForEscape = false;
        if (_backGroundLoop != null)
        {
            if (_backGroundLoop.gameObject != null)
                GameObject.Destroy(_backGroundLoop.gameObject);
            _backGroundLoop = null;
        }
    }

    public override void OnStageStart()
    {
        ParamInit();
        // These subscriptions are removed in OnStageRelease; OnNotice receives the events.
        Notice.instance.Observe(NoticeName.OnAgentPanic, this);
        Notice.instance.Observe(NoticeName.OnOfficerPanic, this);
    }

    public override void OnStageRelease()
    {
        ParamInit();
        Notice.instance.Remove(NoticeName.OnAgentPanic, this);
        Notice.instance.Remove(NoticeName.OnOfficerPanic, this);
    }
    public override void OnViewInit(CreatureUnit unit)
    {
        _animScript = unit.animTarget as BlueStarAnim;
        AnimScript.SetScript(this);
    }

    public override void OnEnterRoom(UseSkill skill)
    {
        // Low temperance kills the agent at once; otherwise the timer is started and measured in
        // OnWorkClosed.
        if(skill.agent.temperanceLevel <= WorkTemperanceLevel)
        {
            MakeDeadScene(skill.agent);
        }
        else
        {
            _workTimeEstimate.StartTimer();
        }
    }

    public override void OnFixedUpdateInSkill(UseSkill skill)
    {
        if (_workTimeEstimate.started && _workTimeEstimate.RunTimer())
        {
        }
    }

    public override void OnWorkClosed(UseSkill skill, int successCount)
    {
        if (_workTimeEstimate.elapsed >= WorkLimitTime)
        {
            // The returned buf, or null for a worker that cannot be controlled, becomes the
            // pending scene that holds back escape.
            var buf = MakeDeadScene(skill.agent);
            _currentDeadSceneBuf = buf;
            base.model.SubQliphothCounter();
        }

        // Runs after the first decrement, so a long session with a low-prudence agent can lower
        // the counter twice; the test skips the second drop once the counter reaches zero.
        if (model.qliphothCounter > 0 && skill.agent.prudenceLevel <= WorkPrudenceLevel)
        {
            model.SubQliphothCounter();
        }
    }

    public override bool HasRoomCounter()
    {
        return true;
    }



    public override void UniqueEscape()
    {
        // Each escape tick runs the nearby-worker check, then the queued panics, then the attack
        // timer.
        CheckNearWorkerEncounting();
        if (deadSceneList.Count > 0)
        {
            MakeDeadScene();
        }


        // The attack timer is first started in OnTeleportEnd; when it reports done, an attack
        // plays and the timer restarts with a new delay.
        if (_attackTimer.RunTimer())
        {
            AnimScript.Attack();
            _attackTimer.StartTimer(AttackDelay);
        }
    }

    public override void ActivateQliphothCounter()
    {
        if (!IsDeadscenePlaying())
        {
            Escape();
        }
        else
        {
            _readyForEscape = true;
        }
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        if(_readyForEscape && !IsDeadscenePlaying())
        {
            Escape();
        }
    }

    /// <summary>
    /// Returns null for a worker that cannot be controlled. Returns the existing buf if the worker
    /// already has one, so no worker gets two. Otherwise it takes control and adds a buf, whose
    /// Init kills the worker unless the buf is lazy.
    /// </summary>
    public BlueStarBuf MakeDeadScene(WorkerModel worker)
    {

        BlueStarBuf buf = null;
        WorkerUnit workerUnit = worker.GetWorkerUnit();

        if (worker.CannotControll())
            return null;


        if (worker.GetUnitBufByType(UnitBufType.BLUESTAR_DEAD) != null)
        {
            buf = worker.GetUnitBufByType(UnitBufType.BLUESTAR_DEAD) as BlueStarBuf;
            return buf;
        }
        worker.LoseControl();
        buf = new BlueStarBuf(this);
        worker.AddUnitBuf(buf);

        return buf;
    }

    public void OnAgentDead()
    {

    }
    public override void OnSuppressed()
    {
        // Restores the stage music that Escape faded out; the looped escape track is then
        // destroyed.
        if (BgmManager.instance.FadeIn())
        {
        }
        if (_backGroundLoop != null)
        {
            if (_backGroundLoop.gameObject != null)
                GameObject.Destroy(_backGroundLoop.gameObject);
            _backGroundLoop = null;
        }
    }
    public override void Escape()
    {
        AnimScript.Escape();
        // Clearing the flag stops OnFixedUpdate from calling Escape again.
        _readyForEscape = false;
        if (BgmManager.instance.FadeOut())
        {
        }
            _backGroundLoop = MakeSoundLoop(GetSoundSrc(SoundKey_Bgm));
            // The loop is parented to the main camera at local zero, so it follows the view.
            _backGroundLoop.transform.SetParent(Camera.main.transform);
            _backGroundLoop.transform.localPosition = Vector3.zero;
    }

    public override void OnReturn()
    {
        AnimScript.OnReturn();
        // Returning resets the counter so the work cycle starts over.
        model.ResetQliphothCounter();
    }

    /// <summary>
    /// 게이트콘택.
    /// </summary>
    public void OnReadyForTeleport()
    {
        Sefira sefira = null;
        Sefira[] opendAreaList;

        try
        {
            opendAreaList = PlayerModel.instance.GetOpenedAreaList();
            // The int overload of Range excludes its maximum: with 3 opened areas the index is 0
            // to 2. If any exception is thrown, such as an empty list, the creature falls back to
            // its own sefira.
            sefira = opendAreaList[UnityEngine.Random.Range(0, opendAreaList.Length)];
        }
        catch (Exception)
        {
            sefira = model.sefira;
        }

        var targetNode = sefira.sefiraPassage.centerNode;
        movable.SetCurrentNode(targetNode);
        // The creature is placed on the chosen area's passage center node and drawn at double
        // scale.
        AnimScript.SetScale(2f);
    }



    public void OnTeleportEnd()
    {
        // The manager lists are copied and the panicked workers gathered first, and the buffs are
        // applied only after both scans.
        model.Escape();
        _attackTimer.StartTimer(AttackDelay);

        List<WorkerModel> list = new List<WorkerModel>();
        var agents = new List<AgentModel>(AgentManager.instance.GetAgentList());
        foreach (AgentModel agent in agents)
        {
            if (agent.IsPanic())
                list.Add(agent);
        }
        var officers = new List<OfficerModel>(OfficerManager.instance.GetOfficerList());
        foreach (OfficerModel officer in officers)
        {
            if (officer.IsPanic())
                list.Add(officer);
        }

        foreach (var item in list)
        {
            MakeDeadScene(item);
        }
    }

    public void CheckNearWorkerEncounting()
    {
        List<WorkerModel> nearbyWorker = model.GetNearWorkerEncounted();
        foreach (WorkerModel worker in nearbyWorker)
        {
            if (worker.temperanceLevel <= EncounterTemperanceStd && worker.prudenceLevel <= EncounterPrudenceStd)
                MakeDeadScene(worker);
        }
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnOfficerPanic || notice == NoticeName.OnAgentPanic)
        {
            // Notices are only queued, and only while escaped; the kill happens on the next
            // UniqueEscape tick.
            if (model.IsEscapedOnlyEscape())
            {
                EnterDeadsceneMake(param[0] as WorkerModel);
            }
        }
    }

    public bool IsDeadscenePlaying()
    {
        return !(_currentDeadSceneBuf == null);
    }
    /// <summary>
    /// Other unit types always take the damage. An officer first gets a lazy buf; if it survives
    /// the hit the buf is removed, and if it dies LazyStart plays the Blue Star death scene.
    /// </summary>
    public void GiveGlobalDamage(UnitModel target)
    {
        
        if (target is AgentModel)
        {
            var agent = target as AgentModel;
            if (agent.prudenceLevel >= GlobalDamageIgnorePrudenceLevel)
                return;
        }
        BlueStarBuf officerBuff = null;
        bool isOfficer = target is OfficerModel;
        if (isOfficer)
        {
            if (UnityEngine.Random.value > _officerAbsorbProb)
                return;

            officerBuff = new BlueStarBuf(this, true);
            target.AddUnitBuf(officerBuff);
        }

        target.TakeDamage(model, _damageInfo.Copy());
        if (isOfficer)
        {
            if (!(target as OfficerModel).IsDead())
                target.RemoveUnitBuf(target.GetUnitBufByType(UnitBufType.BLUESTAR_DEAD));
            else
                officerBuff.LazyStart();
        }
    }

    public void EnterDeadsceneMake(WorkerModel target)
    {
        deadSceneList.Add(target);
    }

    public void MakeDeadScene()
    {
        // Iterates a copy and removes only as many entries as were copied, so workers queued
        // during the loop stay for the next tick.
        var otherList = new List<WorkerModel>(deadSceneList.ToArray());
        foreach (WorkerModel item in otherList)
        {
            MakeDeadScene(item);
        }
        deadSceneList.RemoveRange(0, otherList.Count);
    }

    public void OnTargetDestroied(BlueStarBuf b)
    {
        // Only the matching buf clears the pending scene; bufs from other paths leave it alone.
        if (_currentDeadSceneBuf == b)
        {
            _currentDeadSceneBuf = null;
        }
    }

    public string GetSoundSrc(string key)
    {
        // A missing key yields an empty string, never null.
        string src = string.Empty;
        model.metaInfo.soundTable.TryGetValue(key, out src);
        return src ?? string.Empty;
    }

    /// <summary>
    /// Takes a sound-table key rather than a source path and resolves it before delegating.
    /// </summary>
    public override SoundEffectPlayer MakeSound(string src)
    {
        return base.MakeSound(GetSoundSrc(src));
    }

    static BlueStar()
    {
        _damageInfo = new DamageInfo(RwbpType.W, _globalDamageMin, _globalDamageMax);
    }
    /// <summary>
    /// Swaps positions and sefira assignments with a random creature from another sefira and
    /// darkens both rooms; nothing happens if none is found.
    /// </summary>
    public void ChangeIsolateRoom()
    {
        Sefira originSefira = model.sefira;
        CreatureModel otherModel = CreatureManager.instance.PickOtherSefiraCreatureByRandom(model);
        if (otherModel != null)
        {
            Sefira otherSefira = otherModel.sefira;
            CreatureManager.instance.ChangeCreaturePos(model, otherModel);
            var swap = otherSefira;
            otherModel.sefira = originSefira;
            model.sefira = otherSefira;

            Unit.room.TurnOffRoomLight();
            otherModel.Unit.room.TurnOffRoomLight();
        }
    }
}
/// <summary>
/// 푸른 별 역춘시 걸리는 버프
/// </summary>
public class BlueStarBuf : UnitBuf
{
    BlueStar blueStar;

    WorkerModel worker;

    /// <summary>
    /// When true, Init does not kill the worker; the caller must call LazyStart later.
    /// </summary>
    bool lazyStart;

    public BlueStarBuf(BlueStar blueStar, bool lazyStart = false)
    {
        this.blueStar = blueStar;
        this.lazyStart = lazyStart;
        // Marked ONLY_ONE and typed BLUESTAR_DEAD, which is what MakeDeadScene and
        // GiveGlobalDamage look up.
        type = UnitBufType.BLUESTAR_DEAD;
        duplicateType = BufDuplicateType.ONLY_ONE;
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        worker = model as WorkerModel;
        
        if (!lazyStart)
        {
            InitAction();
        }
    }

    /// <summary>
    /// 지연시작. 신사관 살리기 이펙트 몽타주를 위해.
    /// </summary>
    public void LazyStart()
    {
        InitAction();
    }

    void InitAction()
    {
        // Registers the animation callback before Die, so the death animation's event reaches
        // OnAnimCalled.
        worker.SetSpecialDeadScene(WorkerSpine.AnimatorName.BlueStarAgentDead);
        worker.GetWorkerUnit().animEventHandler.SetAnimEvent(OnAnimCalled);
        worker.Die();
    }

    public override void FixedUpdate()
    {

    }

    /// <summary>
    /// Any event index triggers this. It attaches the death effect, freezes movement and rotation,
    /// moves the sprite to the Particle layer and releases the creature's pending-scene reference.
    /// </summary>
    public void OnAnimCalled(int i)
    {
        WorkerUnit unit = worker.GetWorkerUnit();
        BlueStarDeadEffect effect = unit.gameObject.AddComponent<BlueStarDeadEffect>();
        effect.Init(blueStar, worker);
        unit.blockMoving = true;
        unit.blockRotation = true;
        unit.spriteSetter.SetLayer(SortingLayer.NameToID("Particle"), 1);
        blueStar.OnTargetDestroied(this);
    }
}

/// <summary>
/// 일반 조류크리처
/// </summary>
public class BirdCreatureBase : CreatureBase
{
    public BirdCreatureBase()
    { }
}
