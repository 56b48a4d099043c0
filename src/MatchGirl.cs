/*
 * Runs an escaping creature that walks to a worker, lingers beside it, then blows up its passage
 * and suppresses itself. Escape starts looping sounds and calls MakeMovement, which picks a random
 * eligible worker and moves toward it. Each tick, UniqueEscape waits on afterMeetingTimer,
 * explodes when idle with no target, starts that timer once within meetingRange on the same
 * passage, or re-runs MakeMovement. explosionReady and isMoving limit the explosion to once per
 * escape. ParamInit and OnSuppressed stop the sounds and clear the target.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MatchGirl : CreatureBase
{
    private const string walking = "walking";
    private const string escape = "escape";
    private const string explosion = "explosion";
    private const string smallExplode = "smallExplode";

    private const string sefiraEffect = "Effect/Creature/MatchGirl/MatchGirl_Sefira";
    private const string kaboomEffect = "Effect/Creature/MatchGirl/KaBOOOM";
    private const string smokeEffect = "Effect/Creature/MatchGirl/BlackBlow";

    private const float kaboom_pd_Time = 3f;
    private const float smoke_pd_Time = 5f;
    private const float effectLength = 5.5f;
    private const float meetingRange = 8f;
    private const int recoil = 3;
    private const int dmgMin = 300;
    private const int dmgMax = 300;
    /// <summary>
    /// dmgMin equals dmgMax, so the roll is always 300 (Range(300, 301) with an exclusive int
    /// maximum).
    /// </summary>
    private static int dmg { get { return UnityEngine.Random.Range(dmgMin, dmgMax + 1); } }

    private const float speechFreq = 2.5f;

    private const float _afterMeetingTimeMin = 4.5f;
    private const float _afterMeetingTimeMax = 5.5f;
    /// <summary>
    /// Float Range includes both ends, so the wait lies between 4.5 and 5.5 seconds.
    /// </summary>
    private static float afterMeetingTime { get { return UnityEngine.Random.Range(_afterMeetingTimeMin, _afterMeetingTimeMax); } }

    private RwbpType dmgType = RwbpType.R;

    private SoundEffectPlayer weepingSound;
    private SoundEffectPlayer walkingSound;

    /// <summary>
    /// CallPassageExplosion needs isMoving true and explosionReady false, then flips both.
    /// </summary>
    private bool explosionReady = false;
    private bool isMoving = false;

    private Timer speechTimer = new Timer();
    private Timer afterMeetingTimer = new Timer();

    private WorkerModel moveTarget;

    private MatchGirlAnim _animScript;
    public MatchGirlAnim animScript { get { return _animScript == null ? _animScript = Unit.animTarget as MatchGirlAnim : _animScript; } }

    public override void ParamInit()
    {
        if (weepingSound != null)
        {
            weepingSound.Stop();
            weepingSound = null;
        }
        if (walkingSound != null)
        {
            walkingSound.Stop();
            walkingSound = null;
        }

        explosionReady = false;
        isMoving = false;
        moveTarget = null;
        afterMeetingTimer.StopTimer();
        // Clears the animation target and the effect that MakeMovement and AfterMeeting turn on.
        SetTarget(null);
        animScript.SetEffect(false);
        model.ResetQliphothCounter();
    }

    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
        int r = 0;
        switch (oldState)
        {
            case CreatureFeelingState.BAD:
                r = 70;
                break;

            case CreatureFeelingState.NORM:
                r = 50;
                break;
        }

        // Only BAD and NORM give a chance to lower the counter; every other state passes 0.
        if (Prob(r))
            model.SubQliphothCounter();
    }

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        Escape();
    }

    public override void OnReturn()
    {
        base.OnReturn();
        ParamInit();
    }

    public override void Escape()
    {
        model.Escape();

        // isMoving and explosionReady are set before MakeMovement, so an explosion is allowed
        // again in this escape.
        weepingSound = Unit.PlaySoundLoop(escape);
        walkingSound = Unit.PlaySoundLoop(walking);
        speechTimer.StartTimer(speechFreq);
        explosionReady = false;
        isMoving = true;

        MakeMovement();
    }

    public override void UniqueEscape()
    {
        if (model.hp <= 0)
            return;

        model.CheckNearWorkerEncounting();

        // While waiting after a meeting, movement is stopped every tick; when the timer expires,
        // the explosion is triggered.
        if (afterMeetingTimer.started)
        {
            StopMovement();

            if (afterMeetingTimer.RunTimer())
            {
                CallPassageExplosion();
            }
        }
        else if (moveTarget == null)
        {
            // Without a target, the explosion waits until movement and commands are finished, e.g.
            // after reaching the sefira's middle node.
            if (!model.GetMovableNode().IsMoving() && model.GetCreatureCurrentCmd() == null)
            {
                CallPassageExplosion();
            }
        }
        else if (IsInRange(moveTarget, meetingRange))
        {
            // StopMovement also clears moveTarget. afterMeetingTimer then starts, so the first
            // branch takes over from the next tick.
            StopMovement();

            if (!afterMeetingTimer.started)
                AfterMeeting();
        }
        else
        {
            MakeMovement();
        }

        // Speech repeats every speechFreq seconds only while moving; the explosion clears isMoving
        // and stops speechTimer.
        if (isMoving && speechTimer.RunTimer())
        {
            model.ShowCreatureSpeech(escape, speechFreq);
            speechTimer.StartTimer(speechFreq);
        }
    }

    public override void OnSuppressed()
    {
        isMoving = false;

        afterMeetingTimer.StopTimer();
        moveTarget = null;
        SetTarget(null);
        animScript.SetEffect(false);

        if (walkingSound != null)
        {
            walkingSound.Stop();
            walkingSound = null;
        }
        if (weepingSound != null)
        {
            weepingSound.Stop();
            weepingSound = null;
        }

        model.ClearCommand();
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        ParamInit();
    }

    public override void OnStageRelease()
    {
        ParamInit();
    }

    private void CallPassageExplosion()
    {
        if (explosionReady)
            return;

        if (!isMoving)
            return;

        // The flags are set after the explosion, so any later call in the same escape returns
        // early.
        model.SendAnimMessage("SefiraExplosion");
        PassageExplosion();

        isMoving = false;
        explosionReady = true;
    }

    private void PassageExplosion()
    {
        speechTimer.StopTimer();

        // With no current passage, nothing is damaged and the creature is not suppressed here.
        if (currentPassage == null)
            return;

        // Takes a copy of the passage's entered targets before any damage is dealt.
        List<MovableObjectNode> enemyList = new List<MovableObjectNode>((movable.GetPassage().GetEnteredTargets(movable)));
        List<WorkerModel> workerList = new List<WorkerModel>();

        for (int i = 0; i < enemyList.Count; i++)
        {
            UnitModel target = enemyList[i].GetUnit();

            // Dead units are skipped. Creatures count only when escaped and not suppressed, and
            // agents only when activated. Workers are deferred to the second loop, while creatures
            // and other unit types take damage here.
            if (target.hp <= 0)
                continue;

            if (target is CreatureModel)
            {
                CreatureModel tCre = target as CreatureModel;

                if (!tCre.IsEscapedOnlyEscape())
                    continue;

                if (tCre.state == CreatureState.SUPPRESSED || tCre.state == CreatureState.SUPPRESSED_RETURN)
                    continue;
            }
            else if (target is WorkerModel)
            {
                if (target is AgentModel)
                {
                    AgentModel tAgent = target as AgentModel;
                    if (!tAgent.activated)
                        continue;
                }

                workerList.Add(target as WorkerModel);
                continue;
            }

            target.TakeDamage(model, new DamageInfo(dmgType, dmg));
            DamageParticleEffect eff = DamageParticleEffect.Invoker(target, dmgType, model);
        }

        for (int i = 0; i < workerList.Count; i++)
        {
            WorkerModel target = workerList[i];

            // Each worker takes 300 damage. A worker it kills bursts away from the creature (RIGHT
            // when at or right of it), and a dead agent raises a death message.
            target.TakeDamage(model, new DamageInfo(dmgType, dmg));
            DamageParticleEffect eff_explode = DamageParticleEffect.Invoker(target, RwbpType.R, model);

            if (target.IsDead())
            {
                UnitDirection explodeDir = UnitDirection.LEFT;
                if (target.GetCurrentViewPosition().x >= movable.GetCurrentViewPosition().x)
                    explodeDir = UnitDirection.RIGHT;

                MakeExplodeEffect(explodeDir, target, 1);

                if (target is AgentModel)
                    AngelaConversation.instance.MakeMessage(AngelaMessageState.AGENT_DEAD_NORMAL, target as AgentModel, model);
            }
        }
        // After the damage, the sefira effect spawns at the creature's position and the creature
        // suppresses itself.
        MakingEffect(sefiraEffect, effectLength, explosion, model.GetMovableNode().GetCurrentViewPosition(), recoil);
        model.Suppressed();
    }

    private void MakeMovement()
    {
        // A missing or no longer eligible target is replaced by a fresh random pick; StopMovement
        // runs first and clears any pending move command.
        if (moveTarget == null)
        {
            StopMovement();
            moveTarget = GetMoveTarget();
        }
        else
        {
            if (!CheckMoveCondition(moveTarget))
            {
                StopMovement();
                moveTarget = GetMoveTarget();
            }
        }

        // The area comes from the current or previous passage when one exists; otherwise
        // model.sefira is used.
        Sefira sefira = model.sefira;
        PassageObjectModel passage = movable.GetPassageCheckPrev();
        if (passage != null)
            sefira = SefiraManager.instance.GetSefira(passage.GetSefiraEnum());

        if (moveTarget != null)
        {
            model.MoveToMovable(moveTarget.GetMovableNode());
        }
        else if (!movable.IsMoving())
        {
            // With no worker to chase and no movement under way, the creature heads for the middle
            // entry (index Length / 2) of its sefira's node list.
            MapNode[] nodes = MapGraph.instance.GetSefiraNodes(sefira);
            model.MoveToNode(nodes[nodes.Length / 2]);
        }

        SetTarget(moveTarget);
    }

    private void StopMovement()
    {
        moveTarget = null;
        model.ClearCommand();
        movable.StopMoving();
    }

    private WorkerModel GetMoveTarget()
    {
        WorkerModel result = null;

        Sefira sefira = model.sefira;
        PassageObjectModel passage = movable.GetPassageCheckPrev();
        if (passage != null)
            sefira = SefiraManager.instance.GetSefira(passage.GetSefiraEnum());

        List<WorkerModel> workerList = new List<WorkerModel>(GetWorkers(sefira));

        // Workers in the current area are preferred. Only when none qualify are all opened areas
        // pooled. One worker is chosen uniformly at random, or null when the pool is empty.
        if (workerList.Count <= 0)
        {
            foreach (Sefira s in PlayerModel.instance.GetOpenedAreaList())
            {
                List<WorkerModel> temp = new List<WorkerModel>(GetWorkers(s));
                if (temp.Count > 0)
                    workerList.AddRange(temp);
            }
        }

        if (workerList.Count > 0)
        {
            result = workerList[UnityEngine.Random.Range(0, workerList.Count)];
        }

        return result;
    }

    private List<WorkerModel> GetWorkers(Sefira sefira)
    {
        List<WorkerModel> workers = new List<WorkerModel>();


        for (int i = 0; i < sefira.agentList.Count; i++)
        {
            if (CheckMoveCondition(sefira.agentList[i]))
                workers.Add(sefira.agentList[i]);
        }

        for (int i = 0; i < sefira.officerList.Count; i++)
        {
            if (CheckMoveCondition(sefira.officerList[i]))
                workers.Add(sefira.officerList[i]);
        }

        return workers;
    }

    private bool CheckMoveCondition(WorkerModel worker)
    {
        AgentModel agent = worker as AgentModel;
        PassageObjectModel _passage = worker.GetMovableNode().currentPassage;

        // A worker is ineligible when dead, standing in an isolated passage, or, for agents, while
        // currentSkill is set.
        if (worker.IsDead())
            return false;

        if (_passage != null && _passage.IsIsolate())
            return false;

        if (agent != null && agent.currentSkill != null)
            return false;

        return true;
    }

    public void MakeExplodeEffect(UnitDirection dir, WorkerModel target, float size)
    {
        ExplodeGutEffect eff = null;
        WorkerUnit unit = target.GetWorkerUnit();

        // When the manager supplies an effect, it shoots 3 to 8 particles (exclusive int maximum)
        // toward dir, grounded at the worker's y and bound to its passage. The worker's GameObject
        // is hidden either way.
        if (ExplodeGutManager.instance.MakeEffects(unit.gameObject.transform.position, ref eff))
        {
            eff.particleCount = UnityEngine.Random.Range(3, 9);

            float btmPos = 0;
            float topPos = 0;

            eff.ground = target.GetMovableNode().GetCurrentViewPosition().y;
            eff.SetEffectSize(size);
            eff.Shoot(ExplodeGutEffect.Directional.DIRECTION, dir);

            if (target.GetMovableNode().GetPassage() != null)
            {
                target.GetMovableNode().GetPassage().GetVerticalRange(ref btmPos, ref topPos);
                eff.SetCurrentPassage(target.GetMovableNode().GetPassage());
            }
        }

        unit.gameObject.SetActive(false);
    }

    private bool IsInRange(UnitModel target, float range)
    {
        float dist = GetDistance(target);
        PassageObjectModel tPassage = target.GetMovableNode().currentPassage;
        // True only when both units are on the same passage and the scaled distance is at most
        // range; a null passage on either side gives false.
        if (currentPassage != null && tPassage != null)
        {
            if (currentPassage == tPassage && dist <= range)
                return true;
        }

        return false;
    }

    private float GetDistance(UnitModel target)
    {
        float scale = movable.currentScale;
        float dist = Math.Abs(movable.GetCurrentViewPosition().x - target.GetCurrentViewPosition().x);

        // Horizontal distance divided by the creature's current scale: 4 units apart at scale 0.5
        // reads as 8, just within meetingRange.
        return (dist / scale);
    }

    private void SetTarget(WorkerModel target)
    {
        animScript.SetTarget(target);
    }

    private void AfterMeeting()
    {
        // Turns on the animation effect for the whole waiting period; ParamInit and OnSuppressed
        // turn it off.
        afterMeetingTimer.StartTimer(afterMeetingTime);
        animScript.SetEffect(true);
    }
}
