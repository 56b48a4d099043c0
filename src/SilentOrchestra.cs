/*
 * An orchestra that plays for the facility when its counter runs out. It takes the stage in a
 * corridor of its department (the curtain rises, OnCurtainAppear; the conductor gets ready,
 * OnConductorReady) and plays its movements one after another, each movementTime long. While it
 * plays, the minds of the workers of the department it stands in are worn down; a worker whose
 * mind would break instead joins the orchestra (Uncontrollable_SilentOrchestra): it walks to the
 * stage, and from the third movement the members fight whoever is near. At the finale
 * (OnFinaleStartDead) every member dies, and when the curtain falls (OnFinaleEnd) the orchestra
 * is back in its room. Beaten before that, it lets its members go.
 */
using System.Collections.Generic;
using UnityEngine;

public class SilentOrchestra : CreatureBase
{
    public enum Movement
    {
        NONE,
        MOVEMENT1,
        MOVEMENT2,
        MOVEMENT3,
        MOVEMENT4,
        FINALE
    }

    private const float movementTime = 30f;
    private const float musicTick = 2f;
    private static DamageInfo musicDamage = new DamageInfo(RwbpType.W, 3, 5);

    private SilentOrchestraAnim animScript;
    private Movement currentMovement = Movement.NONE;
    private Timer movementTimer = new Timer();
    private Timer musicTimer = new Timer();
    private List<Uncontrollable_SilentOrchestra> members = new List<Uncontrollable_SilentOrchestra>();

    public Movement CurrentMovement
    {
        get { return currentMovement; }
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as SilentOrchestraAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void ParamInit()
    {
        base.ParamInit();
        currentMovement = Movement.NONE;
        movementTimer.StopTimer();
        musicTimer.StopTimer();
        members.Clear();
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

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        if (model.GetFeelingState() == CreatureFeelingState.BAD)
        {
            model.SubQliphothCounter();
        }
    }

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        Escape();
    }

    /// <summary>
    /// Takes the stage in the middle of a corridor of its department.
    /// </summary>
    public override void Escape()
    {
        model.Escape();
        MapNode stage = null;
        Sefira sefira = model.sefiraOrigin;
        if (sefira != null && sefira.sefiraPassage != null)
        {
            stage = sefira.sefiraPassage.centerNode;
        }
        if (stage == null)
        {
            stage = MapGraph.instance.GetCreatureRoamingPoint();
        }
        model.SetCurrentNode(stage);
        if (animScript != null)
        {
            animScript.OnEscapeStart();
        }
        else
        {
            OnCurtainAppear();
        }
    }

    public override bool UniqueMoveControl()
    {
        return true;
    }

    /// <summary>
    /// The curtain is up: the conductor steps on.
    /// </summary>
    public void OnCurtainAppear()
    {
        if (animScript != null)
        {
            animScript.StartConductor();
        }
        else
        {
            OnConductorReady();
        }
    }

    /// <summary>
    /// The conductor is ready: the first movement begins.
    /// </summary>
    public void OnConductorReady()
    {
        if (currentMovement == Movement.NONE && model.IsEscapedOnlyEscape())
        {
            StartMovement(Movement.MOVEMENT1);
        }
    }

    private void StartMovement(Movement movement)
    {
        currentMovement = movement;
        int index = (int)movement - 1;
        if (movement == Movement.FINALE)
        {
            movementTimer.StopTimer();
            musicTimer.StopTimer();
            if (animScript != null)
            {
                animScript.InvokeFinale();
            }
            else
            {
                OnFinaleStartDead();
                OnFinaleEnd();
            }
            return;
        }
        movementTimer.StartTimer(movementTime);
        musicTimer.StartTimer(musicTick);
        if (animScript != null)
        {
            animScript.SetUIText(index);
            animScript.SetAppearAnim(index, movementTime);
            if (movement == Movement.MOVEMENT3)
            {
                animScript.InvokeActivate();
            }
        }
    }

    /// <summary>
    /// A singer has taken the stage for the movement playing now.
    /// </summary>
    public void OnMovementEnd()
    {
        MakeSound("Movement" + (int)currentMovement);
    }

    public override void UniqueEscape()
    {
        base.UniqueEscape();
        if (currentMovement == Movement.NONE || currentMovement == Movement.FINALE)
        {
            return;
        }
        if (musicTimer.RunTimer())
        {
            musicTimer.StartTimer(musicTick);
            PlayToDepartment();
        }
        if (movementTimer.RunTimer())
        {
            StartMovement(currentMovement + 1);
        }
    }

    /// <summary>
    /// The music reaches every worker of the department the stage stands in.
    /// </summary>
    private void PlayToDepartment()
    {
        PassageObjectModel stage = currentPassage;
        Sefira sefira = stage == null ? null : stage.GetSefira();
        if (sefira == null)
        {
            return;
        }
        foreach (PassageObjectModel passage in sefira.passageList)
        {
            foreach (MovableObjectNode node in passage.GetEnteredTargets())
            {
                WorkerModel worker = node.GetUnit() as WorkerModel;
                if (worker == null || worker.IsDead() || worker.invincible || worker.unconAction != null)
                {
                    continue;
                }
                DamageInfo damage = musicDamage.Copy();
                if (worker.mental <= damage.max)
                {
                    Enlist(worker);
                }
                else
                {
                    worker.TakeDamage(model, damage);
                }
            }
        }
    }

    /// <summary>
    /// The worker's mind gives way to the music: it joins the orchestra.
    /// </summary>
    private void Enlist(WorkerModel worker)
    {
        worker.StopAction();
        Uncontrollable_SilentOrchestra member = new Uncontrollable_SilentOrchestra(worker, this);
        worker.SetUncontrollableAction(member);
        worker.SetSpecialDeadScene(WorkerSpine.AnimatorName.OrchestraAgentDead);
        members.Add(member);
    }

    /// <summary>
    /// The finale: every member falls.
    /// </summary>
    public void OnFinaleStartDead()
    {
        foreach (Uncontrollable_SilentOrchestra member in members)
        {
            if (!member.GetWorker().IsDead())
            {
                member.DeadCommand();
            }
        }
    }

    /// <summary>
    /// The curtain has fallen: the performance is over and the orchestra is back in its room.
    /// </summary>
    public void OnFinaleEnd()
    {
        members.Clear();
        if (model.IsEscapedOnlyEscape())
        {
            model.ReturnToRoom();
        }
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();
        currentMovement = Movement.NONE;
        movementTimer.StopTimer();
        musicTimer.StopTimer();
        foreach (Uncontrollable_SilentOrchestra member in members)
        {
            WorkerModel worker = member.GetWorker();
            member.OnOrchestraSuppressed();
            if (!worker.IsDead())
            {
                worker.ResetSpecialDeadScene();
                worker.SetUncontrollableAction(null);
            }
        }
        members.Clear();
        if (animScript != null)
        {
            animScript.OnEscapeCancel();
        }
    }

    public override void OnReturn()
    {
        base.OnReturn();
        ParamInit();
    }
}
