/*
 * A tree that blesses the agents who please it: a work that leaves it in a good mood blesses the
 * agent (YggdrasilBlessBuf, a flower opens on it), one that leaves it in a bad mood darkens it and
 * lowers its counter. At zero the tree transforms for transformTime: every blessed worker falls
 * into a false panic that ends in death and a sapling growing from the body
 * (Uncontrollable_Yggdrasil_Fake_PanicReady, YggdrasilSuicideBuf, MakeChildCreature), and every
 * attractTime a worker of its department is drawn to it (Uncontrollable_Yggdrasil) and, arriving
 * (OnArrive), dies the same way. Clicking a drawn worker wakes it (CancelAttract).
 */
using System.Collections.Generic;
using UnityEngine;

public class Yggdrasil : CreatureBase
{
    public enum SoundKey
    {
        BLESS,
        CHANGE,
        CHANGE_FIN,
        TRANSFORM
    }

    private const float transformTime = 60f;
    private const float attractTime = 15f;
    private const float darkenStep = 0.25f;

    private YggdrasilAnim animScript;
    private List<WorkerModel> blessed = new List<WorkerModel>();
    private List<WorkerModel> attracted = new List<WorkerModel>();
    private Timer transformTimer = new Timer();
    private Timer attractTimer = new Timer();

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as YggdrasilAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void ParamInit()
    {
        base.ParamInit();
        blessed.Clear();
        attracted.Clear();
        transformTimer.StopTimer();
        attractTimer.StopTimer();
        if (animScript != null)
        {
            animScript.Init();
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        ParamInit();
    }

    public override void OnStageEnd()
    {
        base.OnStageEnd();
        foreach (WorkerModel worker in new List<WorkerModel>(attracted))
        {
            CancelAttract(worker);
        }
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        CreatureFeelingState feeling = model.GetFeelingState();
        if (feeling == CreatureFeelingState.GOOD && !skill.agent.IsDead() && !blessed.Contains(skill.agent))
        {
            Bless(skill.agent);
        }
        else if (feeling == CreatureFeelingState.BAD)
        {
            if (animScript != null)
            {
                animScript.AddFilters(darkenStep);
            }
            model.SubQliphothCounter();
        }
    }

    private void Bless(WorkerModel worker)
    {
        blessed.Add(worker);
        worker.AddUnitBuf(new YggdrasilBlessBuf(worker, this));
        MakeSound(SoundKey.BLESS, worker.GetCurrentViewPosition(), 1f);
        if (animScript != null)
        {
            animScript.OnBless();
            animScript.AddFlower();
        }
    }

    public void RemoveBlessedWorker(WorkerModel worker)
    {
        if (blessed.Remove(worker) && animScript != null)
        {
            animScript.ReduceFlower();
        }
    }

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        if (transformTimer.started)
        {
            return;
        }
        transformTimer.StartTimer(transformTime);
        attractTimer.StartTimer(attractTime);
        MakeSound(SoundKey.TRANSFORM, movable.GetCurrentViewPosition(), 1f);
        if (animScript != null)
        {
            animScript.SetTransform(true);
        }
        foreach (WorkerModel worker in new List<WorkerModel>(blessed))
        {
            if (!worker.IsDead() && worker.unconAction == null)
            {
                worker.SetUncontrollableAction(new Uncontrollable_Yggdrasil_Fake_PanicReady(worker, this));
            }
        }
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);
        if (!transformTimer.started)
        {
            return;
        }
        if (attractTimer.RunTimer())
        {
            attractTimer.StartTimer(attractTime);
            Attract();
        }
        if (transformTimer.RunTimer())
        {
            EndTransform();
        }
    }

    /// <summary>
    /// Draws a worker of its department, not blessed and not held by anything, to its workspace.
    /// </summary>
    private void Attract()
    {
        List<WorkerModel> candidates = new List<WorkerModel>();
        foreach (AgentModel agent in AgentManager.instance.GetAgentList())
        {
            if (!agent.IsDead() && agent.unconAction == null && !agent.IsPanic() && !blessed.Contains(agent) && agent.GetCurrentSefira() == model.sefiraOrigin)
            {
                candidates.Add(agent);
            }
        }
        if (candidates.Count == 0)
        {
            return;
        }
        WorkerModel target = candidates[Random.Range(0, candidates.Count)];
        if (target is AgentModel)
        {
            ((AgentModel)target).ForcelyCancelWork();
        }
        attracted.Add(target);
        target.SetUncontrollableAction(new Uncontrollable_Yggdrasil(target, this));
    }

    /// <summary>
    /// A drawn worker has reached the tree: it dies and a sapling grows from it.
    /// </summary>
    public void OnArrive(WorkerModel worker)
    {
        attracted.Remove(worker);
        worker.SetUncontrollableAction(null);
        worker.AddUnitBuf(new YggdrasilSuicideBuf(worker, this));
    }

    /// <summary>
    /// The drawn worker comes to its senses (or died on the way) and is free again.
    /// </summary>
    public void CancelAttract(WorkerModel worker)
    {
        if (!attracted.Remove(worker))
        {
            return;
        }
        if (worker.unconAction is Uncontrollable_Yggdrasil)
        {
            worker.SetUncontrollableAction(null);
        }
        if (!worker.IsDead())
        {
            worker.GetControl();
        }
    }

    private void EndTransform()
    {
        attractTimer.StopTimer();
        foreach (WorkerModel worker in new List<WorkerModel>(attracted))
        {
            CancelAttract(worker);
        }
        if (animScript != null)
        {
            animScript.SetTransform(false);
            animScript.SetFilters(0f);
        }
        model.ResetQliphothCounter();
    }

    /// <summary>
    /// A sapling grows from the body of origin and fights everything around it.
    /// </summary>
    public override ChildCreatureModel MakeChildCreature(UnitModel origin)
    {
        long id = model.AddChildCreatureModel("Yggdrasil_Sapling", string.Empty);
        ChildCreatureModel child = model.GetChildCreatureModel(id);
        child.GetMovableNode().Assign(origin.GetMovableNode());
        child.Escape();
        WorkerModel worker = origin as WorkerModel;
        if (worker != null && worker.GetWorkerUnit() != null)
        {
            worker.GetWorkerUnit().gameObject.SetActive(false);
        }
        return child;
    }

    public SoundEffectPlayer MakeSound(SoundKey key, Vector3 pos, float volume)
    {
        string path;
        if (model.metaInfo.soundTable == null || !model.metaInfo.soundTable.TryGetValue(key.ToString(), out path))
        {
            return null;
        }
        return SoundEffectPlayer.PlayOnce(path, pos, volume);
    }
}
