/*
 * A mother bug of the horde (HordeOfBugs). Enabled, it hops out of the ground where the grandmother
 * put it and walks to the end of its corridor (entranceNode); there it digs in (ReadyToTeleport)
 * and comes out in another department's corridor. Every makeChildTimer it lays daughters
 * (CreateDaughter), and a worker in reach is eaten with every worker around (GiveDamageInRange).
 * The animation ends each action (MotherBugAnim), setting the phase back to Default.
 */
using System.Collections.Generic;
using UnityEngine;

public class MotherBug : HordeOfBugsScript
{
    public enum AnimationState
    {
        MOVE,
        APPEAR,
        DISAPPEAR,
        SPAWN,
        ATTACK,
        MADE_BY_THIRD
    }

    public enum MotherPhase
    {
        Default,
        Teleporting,
        Spawning,
        Attack
    }

    private const float makeChildTime = 20f;
    private const float biteDamage = 10f;
    private const float eatRange = 3f;
    private const float walkSpeed = 1.5f;

    public Timer makeChildTimer = new Timer();
    public MapNode entranceNode;
    public SoundEffectPlayer defaultSound;

    private MotherBugAnim animScript;
    private MotherPhase phase = MotherPhase.Default;
    private bool active;

    public override void SetEvent(HordeOfBugs hob)
    {
        base.SetEvent(hob);
        animScript = model.unit.anim as MotherBugAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override bool CanTakePhsyicalDamage(UnitModel target)
    {
        return true;
    }

    public void SetPhase(MotherPhase phase)
    {
        this.phase = phase;
    }

    /// <summary>
    /// Put on the map by the grandmother: it hops out and starts walking.
    /// </summary>
    public void Enable()
    {
        active = true;
        _state = StandingItemState.DEFAULT;
        model.Reset();
        model.speedMult = walkSpeed;
        if (animScript != null)
        {
            animScript.gameObject.SetActive(true);
            animScript.SetActive(true);
        }
        model.unit.gameObject.SetActive(true);
        SetEntrance();
        makeChildTimer.StartTimer(makeChildTime);
        if (animScript != null)
        {
            phase = MotherPhase.Teleporting;
            animScript.SetAnimation(AnimationState.MADE_BY_THIRD);
        }
        else
        {
            phase = MotherPhase.Default;
            model.MoveToNode(entranceNode, new StandingCommand.OnCommandEnd(ReadyToTeleport));
        }
    }

    /// <summary>
    /// The end of its corridor farther from it.
    /// </summary>
    private void SetEntrance()
    {
        PassageObjectModel passage = Passage;
        if (passage == null)
        {
            entranceNode = Movable.GetCurrentNode();
            return;
        }
        MapNode left = passage.GetLeft();
        MapNode right = passage.GetRight();
        float x = Movable.GetCurrentViewPosition().x;
        entranceNode = Mathf.Abs(left.GetPosition().x - x) > Mathf.Abs(right.GetPosition().x - x) ? left : right;
    }

    public override void OnFixedUpdate(StandingItemModel model)
    {
        if (!active || _state == StandingItemState.BREAKDOWN || phase != MotherPhase.Default)
        {
            return;
        }
        if (makeChildTimer.RunTimer())
        {
            phase = MotherPhase.Spawning;
            Movable.StopMoving();
            if (animScript != null)
            {
                animScript.SetAnimation(AnimationState.SPAWN);
            }
            else
            {
                CreateDaughter(0);
                CreateDaughter(1);
                phase = MotherPhase.Default;
                makeChildTimer.StartTimer(makeChildTime);
            }
            return;
        }
        foreach (UnitModel unit in NearWorkers(eatRange))
        {
            phase = MotherPhase.Attack;
            Movable.StopMoving();
            Movable.SetDirection(unit.GetCurrentViewPosition().x < Movable.GetCurrentViewPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT);
            if (animScript != null)
            {
                animScript.SetAnimation(AnimationState.ATTACK);
            }
            else
            {
                GiveDamageInRange(eatRange, 1f);
                phase = MotherPhase.Default;
            }
            return;
        }
        if (model.GetCurrentCmd() == null && !Movable.IsMoving())
        {
            model.MoveToNode(entranceNode, new StandingCommand.OnCommandEnd(ReadyToTeleport));
        }
    }

    /// <summary>
    /// At the end of its corridor: it digs in.
    /// </summary>
    public void ReadyToTeleport()
    {
        if (!active || _state == StandingItemState.BREAKDOWN)
        {
            return;
        }
        phase = MotherPhase.Teleporting;
        Movable.StopMoving();
        if (animScript != null)
        {
            animScript.SetAnimation(AnimationState.DISAPPEAR);
        }
        else
        {
            OnDisappear();
        }
    }

    /// <summary>
    /// Under the ground: it comes out in another corridor.
    /// </summary>
    public void OnDisappear()
    {
        PassageObjectModel dest = randomEvent.GetOtherpassage(Passage);
        if (dest != null)
        {
            model.SetPosition(dest.centerNode);
        }
        SetEntrance();
        if (animScript != null)
        {
            animScript.SetAnimation(AnimationState.APPEAR);
        }
        else
        {
            phase = MotherPhase.Default;
        }
    }

    /// <summary>
    /// One daughter out of the clutch; even ones go right, odd ones left.
    /// </summary>
    public void CreateDaughter(int index)
    {
        randomEvent.EnableBugs(BugType.DAUGHTER, Movable.GetCurrentNode() ?? entranceNode, index % 2 == 0 ? UnitDirection.RIGHT : UnitDirection.LEFT);
    }

    /// <summary>
    /// Every worker within range (scaled by its corridor) is bitten for damageFactor times the
    /// bite.
    /// </summary>
    public void GiveDamageInRange(float range, float damageFactor)
    {
        foreach (UnitModel unit in NearWorkers(range))
        {
            unit.TakeDamage(model, new DamageInfo(RwbpType.R, biteDamage * damageFactor));
        }
    }

    private List<UnitModel> NearWorkers(float range)
    {
        List<UnitModel> result = new List<UnitModel>();
        List<UnitModel> near = Passage == null ? null : GetNearUnit();
        if (near == null)
        {
            return result;
        }
        foreach (UnitModel unit in near)
        {
            if (unit is WorkerModel && IsInRange(unit, range * Movable.currentScale))
            {
                result.Add(unit);
            }
        }
        return result;
    }

    public bool CanRangeInCamera()
    {
        return CheckCameraRange();
    }

    public override void OnBreakDown()
    {
        base.OnBreakDown();
        active = false;
        Movable.StopMoving();
        model.StopCommand();
        if (defaultSound != null)
        {
            defaultSound.Stop();
            defaultSound = null;
        }
        if (animScript != null)
        {
            animScript.Dead();
        }
    }
}
