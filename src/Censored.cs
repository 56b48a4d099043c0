/*
 * Runs the main contained creature and its offspring spawning. Work lowers the qliphoth counter,
 * and counter activation calls Escape, which starts movement. Before escape, the unique command
 * opens a roulette window to pick a worker. The camera then moves to that worker, who loses
 * control and is led to the room; animation callbacks then run Sacrifice and OnSacrificeSuccess,
 * which raises the counter again. Once escaped, UniqueEscape either runs to a worker its attack
 * just killed or chases and attacks through the base class. Animation events decide when damage,
 * healing sounds, gut explosions and child spawning happen, using _currentVictim/_inSkill for the
 * sacrifice flow and _childOrigin/_dead for corpses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class Censored : CensoredCreatureBase, IRouletteWindowMessage
{
    const int _qliphothCounterMax = 2;
    const float _healRatio = 0.05f;

    const float _recognizeRange = 30;
    const float _attackRange = 3.5f;
    const float _attackDmgRange = 4;
    const float _lootRange = 0.2f;

    const int _attackDmgMax = 26;
    const int _attackDmgMin = 23;

    const int _deadDmgMax = 17;
    const int _deadDmgMin = 12;

    const float _deadSceneRange = 0;

    const float _deadWorkerSpeed = 3.0f;

    const string _sound_atk = "attack";
    const string _sound_dScene = "deadScene";
    const string _sound_heal = "heal";
    const string _sound_sacri = "sacrifice";

    RwbpType attackType = RwbpType.B;
    RwbpType deadDmgType = RwbpType.W;

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the +1 makes the roll inclusive: 23 to
    /// 26.
    /// </summary>
    private static int attackDmg { get { return UnityEngine.Random.Range(_attackDmgMin, _attackDmgMax + 1); } }
    private static int deadDmg { get { return UnityEngine.Random.Range(_deadDmgMin, _deadDmgMax + 1); } }

    /// <summary>
    /// Fixed W damage of 10 to 20, shared by every instance, dealt to nearby workers by
    /// InvokeNearMentalDamage.
    /// </summary>
    static DamageInfo HealHorrorDamage = new DamageInfo(RwbpType.W, 10, 20);

    /// <summary>
    /// Worker picked in the roulette; set in OnWorkerAllocated and cleared by OnSacrificeSuccess or
    /// OnSacrificeFail. While set, the work window will not open.
    /// </summary>
    WorkerModel _currentVictim;

    /// <summary>
    /// Worker killed by the main attack whose body is becoming a child; while non-null,
    /// CanTakeDamage returns false and UniqueEscape only moves toward the body.
    /// </summary>
    WorkerModel _childOrigin;
    /// <summary>
    /// Corpse chosen by SpecialStart and consumed by OnSpecialEnd.
    /// </summary>
    WorkerModel _dead;
    /// <summary>
    /// True from RouletteOpen until cancel, success or failure; blocks the work window.
    /// </summary>
    bool _inSkill = false;
    /// <summary>
    /// True between StartSacrifice and Sacrifice, so OnStageEnd can tell that a kill is still in
    /// progress.
    /// </summary>
    bool _isKilling = false;

    CensoredAnim _animScript;
    public CensoredAnim animScript
    {
        // Cached lazily; stays null if the unit's animTarget is not a CensoredAnim.
        get { if (_animScript == null) { _animScript = Unit.animTarget as CensoredAnim; } return _animScript; }
    }

    /// <summary>
    /// Copies this creature's ranges into the base fields; OnViewInit calls it after ParamInit.
    /// </summary>
    void Init()
    {
        recognizeRange = _recognizeRange;
        attackRange = _attackRange;
        attackDmgRange = _attackDmgRange;
    }

    public override void ParamInit()
    {
        base.ParamInit();
        _childOrigin = null;
        _dead = null;
        _isKilling = false;

        // Reused here to clear _inSkill and _currentVictim.
        OnSacrificeFail();

        model.ResetQliphothCounter();
        animScript.Init();
        motionDelayTimer.StopTimer();
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript.SetScript(this);
        ParamInit();
        Init();
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        ParamInit();
    }

    public override void OnStageEnd()
    {
        base.OnStageEnd();
        // Finishes an ongoing sacrifice before ParamInit drops the victim reference, which would
        // otherwise be lost mid-kill.
        if (_currentVictim != null && _isKilling)
            Sacrifice();
        ParamInit();
    }

    public override void OnReturn()
    {
        base.OnReturn();
        ParamInit();
    }

    public override void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);
        var agent = skill.agent;
        // Agents of level 4 or lower without the DEATH_ANGEL_BETRAYER buff are set to zero mental
        // and panic as soon as they enter.
        if (agent.level <= 4 && !agent.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
        {
            agent.mental = 0;
            agent.Panic();
        }
    }

    /// <summary>
    /// The counter can drop twice in one work, once for an agent left at zero mental and once for a
    /// BAD feeling state, e.g. from 2 straight to 0.
    /// </summary>
    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        if (skill.agent.mental <= 0)
            model.SubQliphothCounter();

        if (model.GetFeelingState() == CreatureFeelingState.BAD)
            model.SubQliphothCounter();
    }

    /// <summary>
    /// Invulnerable only while a killed worker is being turned into a child.
    /// </summary>
    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        return _childOrigin == null;
    }

    public void RouletteCancel()
    {
        _inSkill = false;
    }

    public override void Escape()
    {
        base.Escape();
        animScript.OnEscape();
        model.Escape();
        MakeMovement();
    }

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        Escape();
    }

    /// <summary>
    /// Ignored once escaped, so a sacrifice can only be started while contained.
    /// </summary>
    public void SelectVictim()
    {
        if (model.IsEscaped())
            return;

        OpenRouletteWindow();
    }

    public override bool OnOpenWorkWindow()
    {
        return !_inSkill && _currentVictim == null;
    }

    void OpenRouletteWindow()
    {
        RouletteOpen();
    }


    /// <summary>
    /// Sets _inSkill before the window opens so the work window stays closed meanwhile. A global
    /// window is used when the sefira has neither agent nor officer control, and a window local to
    /// the sefira otherwise; both report the choice to OnWorkerAllocated.
    /// </summary>
    public void RouletteOpen()
    {
        _inSkill = true;

        RouletteWindow.currentWindow.autoClose = false;
        RouletteWindow.currentWindow.CallerSet(this);
        if (!(model.sefira.CheckAgentControll() || model.sefira.CheckOfficerControll()))
        {
            RouletteWindow.currentWindow.OpenWindowGlobal(model, OnWorkerAllocated); return;
        }
        RouletteWindow.currentWindow.OpenWindowLocal(model, model.sefira, OnWorkerAllocated);
    }

    public void OnWorkerAllocated(WorkerModel worker)
    {
        _inSkill = true;
        _currentVictim = worker;
        VictimAllocated();
    }

    /// <summary>
    /// Pans the camera to 3 units above the victim and registers OnCameraMoveEnd to run when the
    /// pan ends.
    /// </summary>
    void VictimAllocated()
    {
        CameraMover.instance.SetEndCall(OnCameraMoveEnd);
        var camTargetPos = _currentVictim.GetMovableNode().GetCurrentViewPosition();
        camTargetPos.y += 3;
        CameraMover.instance.CameraMoveEvent(camTargetPos, 5);
    }

    /// <summary>
    /// Only after the camera arrives is the victim stopped, stripped of player control and given an
    /// Uncontrollable_Censored action bound to this creature, with the dead-fetus animator applied.
    /// </summary>
    public void OnCameraMoveEnd()
    {
        RouletteWindow.currentWindow.OnFilterSelected();
        RouletteWindow.currentWindow.PlaySelectSound();

        _currentVictim.StopAction();

        _currentVictim.LoseControl();
        _currentVictim.SetUncontrollableAction(new Uncontrollable_Censored(_currentVictim, this));

        _currentVictim.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.NamelessFetusAgentDead, false);
    }

    /// <summary>
    /// Moves the victim onto the room node and starts the sacrifice animation, whose events later
    /// call Sacrifice.
    /// </summary>
    public void OnVictimArrived()
    {
        if (_currentVictim == null)
        {
            Debug.Log("null victim arrived");
            return;
        }
        _currentVictim.MoveToNode(model.roomNode);
        StartSacrifice();
    }

    public void OnSacrificeFail()
    {
        _inSkill = false;
        _currentVictim = null;
    }

    void StartSacrifice()
    {
        _isKilling = true;
        animScript.StartSacrifice();
    }

    /// <summary>
    /// Invincibility is removed before hp is set to 0 and OnDie runs. The worker's object is then
    /// hidden, which also keeps GetDeads from returning this body.
    /// </summary>
    public void Sacrifice()
    {
        if (_currentVictim == null)
            return;

        MakeSound(_sound_dScene, 0.8f);
        _currentVictim.SetInvincible(false);
        _currentVictim.hp = 0;
        _currentVictim.OnDie();
        _currentVictim.GetWorkerUnit().gameObject.SetActive(false);

        _isKilling = false;
    }

    /// <summary>
    /// Completing a sacrifice raises the qliphoth counter by one and frees the creature for the
    /// next selection.
    /// </summary>
    public void OnSacrificeSuccess()
    {
        _inSkill = false;
        _currentVictim = null;

        model.AddQliphothCounter();
    }

    /// <summary>
    /// Animation event for the hit frame: the sound plays even on a miss, only the nearest unit
    /// within attackDmgRange (4) is struck, and a worker killed by the blow starts the dead scene.
    /// </summary>
    public void OnAttackDamageTimeCalled()
    {
        UnitModel target = GetNearest(attackDmgRange);
        MakeSound(_sound_atk);
        if (target == null)
            return;
        var worker = target as WorkerModel;

        target.TakeDamage((UnitModel)model, new DamageInfo(attackType, attackDmg));
        DamageParticleEffect particle = DamageParticleEffect.Invoker(target, attackType, (UnitModel)model);
        if (worker != null && worker.IsDead())
        {
            SetDeadScene(worker);
        }
    }

    protected override void AttackStart()
    {
        animScript.OnAttackStart();
        StopMovement();
    }

    public void OnAttackEnd()
    {
        // The motion delay keeps the creature still for a while after each attack.
        motionDelayTimer.StartTimer(motionDelay);
    }

    private void SpecialStart(WorkerModel dead)
    {
        _dead = dead;
        StopMovement();
        animScript.OnSpecialStart();
    }

    public void OnFirstHeal()
    {
        MakeSound(_sound_heal);
    }

    /// <summary>
    /// Heals 5% of max hp, capped at max. With maxHp 1000 the step is 50: hp 980 goes to 1000
    /// because the gap of 20 is under 50, while hp 900 goes to 950.
    /// </summary>
    public void Heal()
    {
        var diff = model.maxHp * _healRatio;
        if (model.maxHp - model.hp < diff)
            model.hp = model.maxHp;
        else model.hp += diff;
    }

    /// <summary>
    /// Collects distinct, targetable workers in the current passage who are neither panicking nor
    /// returning from panic, then deals HealHorrorDamage to each of them.
    /// </summary>
    private void InvokeNearMentalDamage()
    {
        if (currentPassage == null)
            return;

        List<UnitModel> workers = new List<UnitModel>();
        foreach (var node in currentPassage.GetEnteredTargets(movable))
        {
            var unit = node.GetUnit();
            if (!(unit is WorkerModel))
                continue;
            if (workers.Contains(unit))
                continue;
            if (!unit.IsAttackTargetable())
                continue;
            var worker = unit as WorkerModel;
            if (worker.IsPanic())
                continue;
            if (worker.returnPanic)
                continue;
            workers.Add(worker);
        }

        foreach (var worker in workers)
        {
            worker.TakeDamage(HealHorrorDamage);
        }
    }

    /// <summary>
    /// A child is spawned only while escaped, but the corpse explodes and is hidden in either case.
    /// </summary>
    public void OnSpecialEnd()
    {
        motionDelayTimer.StartTimer(motionDelay);
        if (_dead != null)
        {
            if (model.IsEscaped())
                MakeChildCreature(_dead);
            MakeExplodeEffect(_dead, 1);
        }
    }

    /// <summary>
    /// Locks the corpse in place and swaps its animator. Setting _childOrigin also makes the
    /// creature invulnerable until MakeChild clears it.
    /// </summary>
    private void SetDeadScene(WorkerModel target)
    {
        _childOrigin = target;
        _childOrigin.GetWorkerUnit().blockMoving = true;
        _childOrigin.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.ScarecrowAgentDead, false);
        animScript.OnSetDeadScene();
    }


    public void OnDeadSceneStart()
    {
        MakeSound(_sound_dScene, 0.8f);
    }

    public void ExplodeDead()
    {
        if (_childOrigin == null)
            return;

        MakeExplodeEffect(_childOrigin, 1);
    }

    /// <summary>
    /// The range of float.MaxValue makes every unit returned by GetTargets take 12 to 17 W damage.
    /// </summary>
    public void OnGiveDeadSceneDmg()
    {
        if (currentPassage == null)
            return;

        var targets = GetTargets(float.MaxValue);
        foreach (var target in targets)
        {
            target.TakeDamage((UnitModel)model, new DamageInfo(deadDmgType, deadDmg));
            DamageParticleEffect particle = DamageParticleEffect.Invoker(target, deadDmgType, (UnitModel)model);
        }
    }

    public void OnDeadSceneEnd()
    {
        motionDelayTimer.StartTimer(motionDelay);
    }

    protected override void MakeMovement()
    {
        base.MakeMovement();
        animScript.OnMove();
    }

    protected override void StopMovement()
    {
        base.StopMovement();
        animScript.OnStop();
    }
    protected override bool IsMovable()
    {
        return animScript.IsMovable();
    }

    /// <summary>
    /// Non-workers yield null. A body with no node uses this creature's node. The child is placed
    /// there, marked initialised, stopped and set escaping. Any exception is logged so the base
    /// call still runs, and its result is returned.
    /// </summary>
    public override ChildCreatureModel MakeChildCreature(UnitModel origin)
    {
        var worker = origin as WorkerModel;
        if (worker == null)
            return null;
        MovableObjectNode originNode = origin.GetMovableNode();
        if (originNode == null)
            originNode = movable;
        try
        {
            long child = model.AddChildCreatureModel();
            var childModel = model.GetChildCreatureModel(child);

            childModel.GetMovableNode().Assign(originNode);
            childModel.Unit.init = true;
            childModel.GetMovableNode().StopMoving();
            childModel.Escape();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }

        return base.MakeChildCreature(origin);
    }

    /// <summary>
    /// Resets the 8x speed used to reach the corpse and clears _childOrigin, which ends
    /// invulnerability.
    /// </summary>
    public void MakeChild()
    {
        model.movementScale = 1.0f;
        if (model.IsEscaped())
            MakeChildCreature(_childOrigin);
        _childOrigin = null;
    }

    /// <summary>
    /// During the dead scene, the creature runs at 8x speed until it is within 0.2 of the body,
    /// then waits, never reaching the base chase or attack. Otherwise the base logic runs, then the
    /// first visible corpse within 0.2 starts the special, if the animation allows movement.
    /// </summary>
    public override void UniqueEscape()
    {
        if (model.hp <= 0)
            return;

        CheckNear();
        if (IsInDeadScene())
        {
            var originNode = _childOrigin.GetMovableNode();
            if (IsMovable() && !IsInRange(_childOrigin, _lootRange))
            {
                model.movementScale = 8f;
                model.MoveToMovable(originNode);
            }

            return;
        }

        base.UniqueEscape();
        List<WorkerModel> deads = GetDeads();
        foreach (var dead in deads)
        {
            if (IsInRange(dead, _lootRange))
            {
                if (!IsMovable())
                    return;
                SpecialStart(dead);
                return;
            }
        }
    }

    /// <summary>
    /// Returns removed units in this passage whose worker objects are still active; bodies hidden
    /// by Sacrifice or MakeExplodeEffect are excluded.
    /// </summary>
    private List<WorkerModel> GetDeads()
    {
        var passage = model.GetMovableNode().GetPassage();
        var result = new List<WorkerModel>();
        if (passage == null)
            return result;

        var nodes = passage.GetDeletedUnits();
        foreach (var node in nodes)
        {
            var worker = node.GetUnit() as WorkerModel;
            if (worker != null && worker.GetWorkerUnit().gameObject.activeInHierarchy)
                result.Add(worker);
        }

        return result;
    }

    /// <summary>
    /// Without a WorkerUnit nothing happens. Otherwise gut particles (3 to 8, since the int upper
    /// bound is exclusive) burst at the body and use its view height as the ground. The body is
    /// hidden whether or not the effect was created.
    /// </summary>
    public void MakeExplodeEffect(WorkerModel target, float size)
    {
        ExplodeGutEffect gutEffect = null;
        WorkerUnit workerPref = target.GetWorkerUnit();
        if (workerPref == null)
            return;
        var bPos = workerPref.gameObject.transform.position;
        if (ExplodeGutManager.instance.MakeEffects(bPos, ref gutEffect))
        {
            gutEffect.particleCount = Random.Range(3, 9);
            gutEffect.ground = target.GetMovableNode().GetCurrentViewPosition().y;
            var top = 0f;
            var bottom = 0f;
            gutEffect.SetEffectSize(size);
            gutEffect.Shoot(ExplodeGutEffect.Directional.CENTRAL);
            if (target.GetMovableNode().GetPassage() != null)
            {
                target.GetMovableNode().GetPassage().GetVerticalRange(ref top, ref bottom);
                gutEffect.SetCurrentPassage(target.GetMovableNode().GetPassage());
            }
        }
        workerPref.gameObject.SetActive(false);
    }

    /// <summary>
    /// Requires a body with a movable node and the animation script reporting the dead scene.
    /// </summary>
    private bool IsInDeadScene()
    {
        if (_childOrigin == null)
            return false;
        if (_childOrigin.GetMovableNode() == null)
            return false;
        return animScript.IsInDeadScene();
    }

    /// <summary>
    /// Looks the key up in the creature's metaInfo sound table.
    /// </summary>
    public string GetSoundSrc(string key)
    {
        string src = string.Empty;
        model.metaInfo.soundTable.TryGetValue(key, out src);
        return src ?? string.Empty;
    }

    public override SoundEffectPlayer MakeSound(string src)
    {
        string path = GetSoundSrc(src);
        // Skips playback when the table entry is empty.
        if (path == string.Empty)
            return null;

        return SoundEffectPlayer.PlayOnce(path, model.Unit.transform.position);
    }

    public override SoundEffectPlayer MakeSound(string src, float volume = 1)
    {
        string path = GetSoundSrc(src);
        if (path == string.Empty)
            return null;

        return SoundEffectPlayer.PlayOnce(path, model.Unit.transform.position, volume);
    }

    /// <summary>
    /// Replaces the icon and label of the button at index 3 with the Work_V sprite and the "Vwork"
    /// text key.
    /// </summary>
    public override void OnOpenCommandWindow(Button[] buttons)
    {
        Image icon = buttons[3].transform.Find("Icon").GetComponent<Image>();
        icon.sprite = CommandWindow.CommandWindow.CurrentWindow.Work_V;

        Assets.Scripts.UI.Utils.LocalizeTextLoadScript display = null;
        display = buttons[3].transform.Find("WorkName").GetComponent<Assets.Scripts.UI.Utils.LocalizeTextLoadScript>();
        display.SetText("Vwork");
    }

    /// <summary>
    /// Work type 4 starts victim selection and returns true to claim the command; any other type
    /// returns false.
    /// </summary>
    public override bool HasUniqueCommandAction(int workType)
    {
        if (workType == 4)
        {
            SelectVictim();
            return true;
        }
        return false;
    }
}
