/*
 * The bright half of the pair whose dark half is Yin. In its room it is a tool an agent wears: the
 * wearer carries its mark (UnitBufType.YANG), and Yin breaks out when a marked agent comes to work
 * on it. Yang breaks out whenever Yin does and heads for where Yin is going (Escape(MapNode)); the
 * minds of the workers it touches are soothed on the way. When the two meet in a corridor they
 * unite (Yin calls Unite on both). Beaten while Yin still stands, it lies on the brink of death and
 * revives after reviveTime; beaten after Yin, both die (Die).
 */
using UnityEngine;

public class Yang : YinAndYangBase
{
    private const float reviveTime = 30f;
    private const float soothe = 10f;

    private YangAnim animScript;
    private Yin yinBase;
    private Timer reviveTimer = new Timer();

    public override void OnInit()
    {
        base.OnInit();
        kitEvent = new YangKit(this);
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as YangAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
        kitEvent.OnViewInit(unit);
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        yinBase = GetCreatureBase(typeof(Yin)) as Yin;
    }

    protected override void ResetFields()
    {
        base.ResetFields();
        reviveTimer.StopTimer();
    }

    public override bool UniqueMoveControl()
    {
        return true;
    }

    public override void Escape()
    {
        Escape(MapGraph.instance.GetCreatureRoamingPoint());
    }

    /// <summary>
    /// Breaks out and heads for dst, where Yin is going. A wearer gives the tool back first.
    /// </summary>
    public void Escape(MapNode dst)
    {
        if (model.IsEscaped())
        {
            return;
        }
        if (model.kitEquipOwner != null)
        {
            model.kitEquipOwner.ReleaseKitCreature(false);
            model.kitEquipOwner = null;
        }
        model.Escape();
        if (animScript != null)
        {
            animScript.ActivateObj(true);
            animScript.PlayAnimation("Escape");
        }
        EnableMoving(true);
        DstNode = dst;
        if (dst != null)
        {
            MoveToNode(dst);
        }
    }

    /// <summary>
    /// At its destination it waits for Yin there if they share a corridor, else wanders on in it.
    /// </summary>
    protected override void Arrive()
    {
        base.Arrive();
        PassageObjectModel passage = currentPassage;
        MapNode next;
        if (passage == null)
        {
            next = MapGraph.instance.GetCreatureRoamingPoint();
        }
        else if (yinBase != null && passage == yinBase.currentPassage)
        {
            next = DstNode;
        }
        else
        {
            MapNode[] nodes = passage.GetNodeList();
            next = nodes[Random.Range(0, nodes.Length)];
        }
        if (next != null && next != model.GetCurrentNode())
        {
            MoveToNode(next);
        }
    }

    /// <summary>
    /// A worker came into touch: the minds of all it touches are soothed.
    /// </summary>
    protected override void ProcessCollision()
    {
        base.ProcessCollision();
        if (!model.IsEscapedOnlyEscape() || UnitList.Count == 0)
        {
            return;
        }
        if (animScript != null)
        {
            animScript.MakeAuraEffect();
        }
        foreach (object unit in UnitList)
        {
            WorkerModel worker = unit as WorkerModel;
            if (worker != null && !worker.IsDead())
            {
                worker.RecoverMental(soothe);
            }
        }
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);
        if (reviveTimer.RunTimer())
        {
            if (animScript != null)
            {
                animScript.PlayAnimation("Revive");
                SoundEffectPlayer.PlayOnce(_SOUND_SRC + "Change", animScript.transform.position);
            }
            else
            {
                EnableMoving(true);
                Revive();
            }
        }
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();
        model.ClearCommand();
        if (IsUnion)
        {
            return;
        }
        if (yinBase != null && yinBase.model.state != CreatureState.SUPPRESSED)
        {
            if (animScript != null)
            {
                animScript.PlayAnimation("DeathBrink");
            }
            // It waits for its revival where it lies.
            model.suppressReturnTimer = float.NegativeInfinity;
            reviveTimer.StartTimer(reviveTime);
            return;
        }
        Die();
        if (yinBase != null)
        {
            yinBase.Die();
        }
    }

    /// <summary>
    /// Dies for good this day: it goes back to its room after the usual time.
    /// </summary>
    public void Die()
    {
        reviveTimer.StopTimer();
        if (animScript != null)
        {
            animScript.PlayAnimation("Dead");
        }
        model.suppressReturnTimer = CreatureModel.suppressReturnTime;
    }

    public override void OnReturn()
    {
        base.OnReturn();
        ResetFields();
        if (animScript != null)
        {
            animScript.ActivateObj(false);
            animScript.PlayAnimation("Return");
        }
    }

    /// <summary>
    /// The tool worn: the wearer carries Yang's mark until it gives the tool back.
    /// </summary>
    public class YangKit : KitEquipEventListener
    {
        private Yang script;

        public YangKit(Yang script)
        {
            this.script = script;
        }

        public override void OnUseKit(AgentModel actor)
        {
            if (script.animScript != null)
            {
                script.animScript.OnEquip();
            }
            actor.AddUnitBuf(new YangBuf());
        }

        public override void OnReleaseKitEquip(AgentModel actor, bool stageEnd)
        {
            if (script.animScript != null)
            {
                script.animScript.OnReturn();
            }
            actor.RemoveUnitBuf(actor.GetUnitBufByType(UnitBufType.YANG));
        }
    }

    public class YangBuf : UnitBuf
    {
        public YangBuf()
        {
            type = UnitBufType.YANG;
            duplicateType = BufDuplicateType.ONLY_ONE;
        }

        public override void FixedUpdate()
        {
        }
    }
}
