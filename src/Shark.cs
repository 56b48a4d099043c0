/*
 * Breaks out when its counter runs out and hunts the corridors in a cycle: it gathers itself
 * (casting), dashes to the far end of its corridor biting every worker it passes, then rests
 * (delay) before the next dash. The dash and the rest have their sounds, kept in dashSound and
 * delaySound for the animation to stop.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Releasing work with a bad feeling lowers the counter, and when it runs out
/// ActivateQliphothCounter calls Escape, which starts the first cast. UniqueEscape then drives the
/// cycle one step per call, moving from one phase to the next as phaseTimer expires or the dash
/// stops. phase, phaseTimer, bitten, movementScale and the two sound fields are shared across these
/// steps. ParamInit resets all of them on stage start and return, while OnSuppressed only halts the
/// cycle.
/// </summary>
public class Shark : CreatureBase
{
    private const float castTime = 2f;
    private const float delayTime = 4f;
    /// <summary>
    /// Multiplies movementScale during a dash; StartDelay, ParamInit and OnSuppressed set it back
    /// to 1.
    /// </summary>
    private const float dashSpeed = 4f;
    private const float biteRange = 1.5f;
    private const float biteDmgMin = 8f;
    private const float biteDmgMax = 12f;

    public SoundEffectPlayer dashSound;
    public SoundEffectPlayer delaySound;

    private enum Phase
    {
        NONE,
        CASTING,
        DASH,
        DELAY
    }

    private SharkAnim animScript;
    private Phase phase = Phase.NONE;
    private Timer phaseTimer = new Timer();
    /// <summary>
    /// Workers hit in the current dash; StartDash clears it, so a worker is bitten at most once per
    /// dash.
    /// </summary>
    private List<UnitModel> bitten = new List<UnitModel>();

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as SharkAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void ParamInit()
    {
        base.ParamInit();
        phase = Phase.NONE;
        phaseTimer.StopTimer();
        bitten.Clear();
        model.movementScale = 1f;
        StopSounds();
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

    public override void OnStageRelease()
    {
        base.OnStageRelease();
        StopSounds();
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        // Only a bad feeling lowers the counter; other results leave it unchanged.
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

    public override void Escape()
    {
        model.Escape();
        // With no roaming point the creature stays on the node model.Escape left it on.
        MapNode node = MapGraph.instance.GetCreatureRoamingPoint();
        if (node != null)
        {
            model.SetCurrentNode(node);
        }
        if (animScript != null)
        {
            animScript.OnEscape();
        }
        StartCasting();
    }

    public override void UniqueEscape()
    {
        base.UniqueEscape();
        switch (phase)
        {
            case Phase.CASTING:
                if (phaseTimer.RunTimer())
                {
                    StartDash();
                }
                break;
            case Phase.DASH:
                Bite();
                // Bites are checked on every step of the dash, and the rest begins once the
                // movable has stopped moving.
                if (!movable.IsMoving())
                {
                    StartDelay();
                }
                break;
            case Phase.DELAY:
                if (phaseTimer.RunTimer())
                {
                    if (animScript != null)
                    {
                        animScript.EndDelay();
                    }
                    // Ends the delay loop before casting again, so no loop plays while it gathers
                    // itself.
                    StopSounds();
                    StartCasting();
                }
                break;
        }
    }

    private void StartCasting()
    {
        phase = Phase.CASTING;
        phaseTimer.StartTimer(castTime);
        if (animScript != null)
        {
            animScript.OnCasting();
        }
    }

    /// <summary>
    /// Dashes to the end of the corridor farther from it, or to a roaming point outside one.
    /// </summary>
    private void StartDash()
    {
        phase = Phase.DASH;
        bitten.Clear();
        if (animScript != null)
        {
            animScript.EndCasting();
        }
        // StopSounds nulls dashSound, so after each rest the next dash makes a fresh loop.
        if (dashSound == null)
        {
            dashSound = MakeSoundLoop("dash");
        }
        model.movementScale = dashSpeed;
        MapNode dest = null;
        PassageObjectModel passage = currentPassage;
        if (passage != null && !passage.IsIsolate())
        {
            MapNode left = passage.GetLeft();
            MapNode right = passage.GetRight();
            if (left != null && right != null)
            {
                float x = movable.GetCurrentViewPosition().x;
                // Picks the end farther from the shark: with left at x=0, right at x=10 and the
                // shark at 3, |0-3|=3 is not greater than |10-3|=7, so it heads right. An exact
                // tie also goes right.
                dest = Mathf.Abs(left.GetPosition().x - x) > Mathf.Abs(right.GetPosition().x - x) ? left : right;
            }
        }
        // Falls back to a roaming point when there is no passage, the passage is isolated, an end
        // is missing, or the chosen end is the node it already stands on.
        if (dest == null || dest == model.GetCurrentNode())
        {
            dest = MapGraph.instance.GetCreatureRoamingPoint();
        }
        model.MoveToNode(dest);
    }

    private void StartDelay()
    {
        phase = Phase.DELAY;
        model.movementScale = 1f;
        phaseTimer.StartTimer(delayTime);
        if (animScript != null)
        {
            animScript.OnDelay();
        }
        // Stops the dash loop and any earlier delay loop before starting a new delay loop.
        StopSounds();
        delaySound = MakeSoundLoop("delay");
    }

    public override float GetRadius()
    {
        return biteRange;
    }

    /// <summary>
    /// Bites each worker it passes once per dash.
    /// </summary>
    private void Bite()
    {
        foreach (WorkerModel worker in model.GetNearWorkerEncounted())
        {
            if (bitten.Contains(worker))
            {
                continue;
            }
            bitten.Add(worker);
            // Red damage between biteDmgMin and biteDmgMax for each worker it reaches.
            worker.TakeDamage(model, new DamageInfo(RwbpType.R, biteDmgMin, biteDmgMax));
            DamageParticleEffect.Invoker(worker, RwbpType.R, model);
        }
    }

    private void StopSounds()
    {
        if (dashSound != null)
        {
            dashSound.Stop();
            dashSound = null;
        }
        if (delaySound != null)
        {
            delaySound.Stop();
            delaySound = null;
        }
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();
        // With phase set to NONE, UniqueEscape's switch does nothing. bitten is left as is,
        // because StartDash clears it before it is used again.
        phase = Phase.NONE;
        phaseTimer.StopTimer();
        model.movementScale = 1f;
        StopSounds();
    }

    public override void OnReturn()
    {
        base.OnReturn();
        // ParamInit also re-initialises the animation and stops any sounds still kept.
        ParamInit();
    }
}
