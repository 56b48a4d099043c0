/*
 * Turns a worker into a hunter with 70 max HP and a very large mental maximum. For the first 10
 * scaled seconds it only runs its startup effects. After that it keeps a target drawn at random
 * from the real targets of escaped, unsuppressed creatures. Whenever it is idle, it casts a
 * 1.5-second teleport to a random spot beside that target. If no target exists for 10 seconds, or
 * the stage ends, the worker dies. On death the lingering effect object is destroyed and a
 * collapse effect is spawned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Uncontrollable_LightsHammer : UncontrollableAction
{
    private WorkerModel model; //환자에게 할당된 객체
    public LightsHammer hammer; //해머 클래스
    private UnitModel target = null;
    private bool started = false;
    private bool effectCreated = false;
    /// <summary>
    /// Startup delay in scaled seconds, counted down in Execute before any targeting.
    /// </summary>
    private float startWaitTimer = 10f;
    private GameObject effectObject;
    /// <summary>
    /// Seconds the hunter may go with no valid target before it dies.
    /// </summary>
    private float allDeathTime = 10f;
    private Timer allDeathTimer = new Timer();
    private float effectCreateTime = 4.5f;
    private Timer effectCreateTimer = new Timer();
    private bool castingTeleport = false;
    /// <summary>
    /// Seconds left on the current teleport cast; only read while castingTeleport is true.
    /// </summary>
    private float teleportCastRemainTime;

    public Uncontrollable_LightsHammer(WorkerModel model, LightsHammer hammer, UnitModel firstTarget)
    {
        this.model = model;
        this.hammer = hammer;
        target = firstTarget;
    }

    public override void Init()
    {
        base.Init();
        model.baseMaxHp = 70;
        model.baseMaxMental = 111111;
        // Both values are then refilled to the current maxHp and maxMental.
        model.RecoverHP(model.maxHp);
        model.RecoverMental(model.maxMental);
    }

    private void ChangeAnim()
    {
        // Loads the prefab at animSrc, resets its scale and position, hides the unit's UI and
        // binds the AgentAnim to this worker through ShortInit.
        GameObject hammerPrefab = Prefab.LoadPrefab(animSrc);
        hammerPrefab.transform.localScale = Vector3.one;
        if (model is AgentModel)
        {
            AgentUnit unit = (model as AgentModel).GetUnit();
            unit.DisableUI();
        }
        else if (model is OfficerModel)
        {
            OfficerUnit unit = (model as OfficerModel).GetUnit();
            unit.DisableUI();
        }
        AgentAnim uas = hammerPrefab.GetComponent<AgentAnim>();
        uas.ShortInit(model);
        hammerPrefab.transform.localPosition = Vector3.zero;
        
    }
    public override void OnStageEnd()
    {
        model.SetInvincible(false);
        // Invincibility is lifted first, then the worker dies, so the hunter never outlives the
        // stage.
        model.Die();
    }

    public override void OnDie()
    {
        base.OnDie();
        if (effectObject != null)
        {
            // A failed destroy is only logged, so the collapse effect below still spawns.
            try
            {
                UnityEngine.Object.Destroy(effectObject);
                effectObject = null;
            }
            catch (Exception)
            {
                UnityEngine.Debug.Log("cannot destroy effectObject");
            }
        }
        // 붕괴 이펙트 생성
        GameObject effect = Prefab.LoadPrefab(hammer.collapseEffect);
        effect.transform.localPosition = model.GetCurrentViewPosition();
        effect.AddComponent<ParticleDestroy>().DelayedDestroy(5.0f);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (effectObject != null)
        {
            try
            {
                UnityEngine.Object.Destroy(effectObject);
                effectObject = null;
            }
            catch (Exception)
            {
                UnityEngine.Debug.Log("cannot destroy effectObject");
            }
        }
    }

    public override void Execute()
    {

        base.Execute();

        // One-time setup on the first Execute: officers get the hammer animator and a teleport
        // effect, and the 4.5 s effect timer starts.
        if (!started)
        {
            if (model is AgentModel)
            {
            }
            else if (model is OfficerModel)
            {
                ChangeAnim();
                MakeTeleportEffect(model.GetMovableNode().GetCurrentViewPosition());
            }
            effectCreateTimer.StartTimer(effectCreateTime);
            started = true;
        }
        if (effectCreateTimer.RunTimer())
        {
            effectObject = Prefab.LoadPrefab(hammer.agentDefEffect);
            effectObject.transform.localPosition = new Vector3(0f, 0f, 10f);
        }

        // During the first 10 s Execute returns here, so the effect timer above still runs but no
        // targeting or teleport happens.
        if (startWaitTimer > 0)
        {
            startWaitTimer -= Time.deltaTime;
            return;
        }

        bool needChange = false;

        // 타겟이 사라졌다면 타겟 재선정
        if (target == null) needChange = true;
        else if (target is CreatureModel)
        {
            var creatureTarget = (CreatureModel) target;
            if (creatureTarget == null || !creatureTarget.IsEscaped()
                                       || creatureTarget.state == CreatureState.SUPPRESSED
                                       || creatureTarget.state == CreatureState.SUPPRESSED_RETURN)
                needChange = true;
        }
        else if (target is WorkerModel)
        {
            var workerTarget = (WorkerModel) target;
            if (workerTarget.IsDead())
                needChange = true;
        }

        // 타겟이 새로고침이 필요한 경우
        if (needChange)
        {
            ChangeTarget();
            if (target == null)
            {
                // Trace: the first frame with no target starts the 10 s timer. Each following
                // targetless frame runs it, and the worker dies when it reports done. Finding a
                // target stops it.
                if (allDeathTimer.started)
                {
                    if (allDeathTimer.RunTimer()) model.Die();
                }
                else allDeathTimer.StartTimer(allDeathTime);
            }
            else
                allDeathTimer.StopTimer();
        }
        else
        {
            // 명령이 없고 타겟이 엘리베이터에 있지 않을 때 순간이동 시전
            if (model.GetCurrentCommand() == null && !castingTeleport && !target.GetMovableNode().InElevator())
            {
                castingTeleport = true;
                teleportCastRemainTime = 1.5f;
                MakeTeleportEffect(model.GetCurrentViewPosition());
            }

            if (castingTeleport)
            {
                // The cast counts down only on frames where the target stays valid.
                teleportCastRemainTime -= Time.deltaTime;
                if (teleportCastRemainTime <= 0f)
                {
                    TeleportToCreature();
                    // Clearing the flag lets the next cast begin as soon as the hunter is idle
                    // again, so it keeps teleporting after its target.
                    castingTeleport = false;
                }
            }
        }
    }

    private void ChangeTarget()
    {
        // 탈출한 환상체 중 제압되지 않은 것의 공격 대상들 중에서 무작위로 선정
        List<UnitModel> targetlist = new List<UnitModel>();
        foreach (CreatureModel creature in CreatureManager.instance.GetCreatureList())
        {
            // Escaped creatures that are not suppressed add every unit from GetRealTargets. A unit
            // listed by two creatures appears twice and is twice as likely to be picked.
            if (!creature.IsEscaped()|| creature.state == CreatureState.SUPPRESSED || creature.state == CreatureState.SUPPRESSED_RETURN) continue;

            foreach (var realTarget in creature.script.GetRealTargets())
            {
                targetlist.Add(realTarget);
            }
        }
        if (targetlist.Count > 0)
            target = targetlist[UnityEngine.Random.Range(0, targetlist.Count)];
        else target = null;
    }

    private void TeleportToCreature()
    {
        if (target == null)return;
        MovableObjectNode t;
        // Random.Range(0, 2) yields 0 or 1, so either side is equally likely; the offset is a
        // random float from 0 to 1.5.
        if (UnityEngine.Random.Range(0, 2) == 0)
            //왼쪽
            t = target.GetMovableNode().GetSideMovableNode(UnitDirection.LEFT, UnityEngine.Random.Range(0f, 1.5f));
        else
            //오른쪽
            t = target.GetMovableNode().GetSideMovableNode(UnitDirection.RIGHT, UnityEngine.Random.Range(0f, 1.5f));
        model.GetMovableNode().Assign(t);
        // The node is placed directly on the side node and any movement in progress is stopped, so
        // the hunter does not walk on from its old path.
        model.GetMovableNode().StopMoving();
        MakeTeleportEffect(model.GetCurrentViewPosition());
    }

    private void MakeTeleportEffect(Vector3 pos)
    {
        GameObject teleportEffect = Prefab.LoadPrefab(hammer.teleportEffect);
        teleportEffect.transform.position = pos;
        // Teleport effects remove themselves after 2 s; the collapse effect lasts 5 s.
        teleportEffect.AddComponent<ParticleDestroy>().DelayedDestroy(2.0f);
    }

    public const string animSrc = "Unit/CreatureAnimator/LightsHammerWorker";

}
