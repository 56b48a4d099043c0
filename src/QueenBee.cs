/*
 * Plays the creature's standing sound at random intervals, drives its room state filter, and
 * spreads spores when the qliphoth counter activates. While a feeling state remains, the filter
 * alpha rises to 1 over seven seconds, and it falls at twice that rate otherwise. EmitSpore starts
 * the emit animation, and AfterEmit resets the counter and gives QueenBeeBuf to a random set of
 * distinct workers from the creature's sefira. MakeChildCreature turns a worker into an escaping
 * child creature, and work cool-down lowers the counter by chance.
 */
using System.Collections.Generic;
using UnityEngine;

public class QueenBee : CreatureBase
{
    const string sound_stand = "stand";
    const string sound_spore = "spore";

    Timer standingSoundTimer = new Timer();
    const float standingTimeMin = 10.0f;
    const float standingTimeMax = 20.0f;

    const float filterTimeMax = 7.0f;
    float filterTimeCurrent = 0.0f;

    private QueenBeeAnim _animScript;

    /// <summary>
    /// Caches the cast on first use; if animTarget is not a QueenBeeAnim, the cache stays null and
    /// the cast is tried again on the next access.
    /// </summary>
    public QueenBeeAnim animScript
    {
        get
        {
            if (_animScript == null)
                _animScript = Unit.animTarget as QueenBeeAnim;
            return _animScript;
        }
    }
    /// <summary>
    /// A float range, so any interval from 10 to 20 seconds can come out.
    /// </summary>
    float GetStandingTime()
    {
        return Random.Range(standingTimeMin, standingTimeMax);
    }

    public override bool HasRoomCounter() { return true; }
    public override void ParamInit()
    {
        standingSoundTimer.StopTimer();
        filterTimeCurrent = 0f;
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        // Starts the filter transparent and not playing; SkillFilterRefresh then sets its alpha
        // every fixed update.
        Unit.room.StateFilter.renderAnim.StopPlayback();
        Unit.room.StateFilter.renderColor = new Color(1, 1, 1, 0);
    }

    public override void OnStageStart()
    {
        ParamInit();
        standingSoundTimer.StartTimer(GetStandingTime());
        animScript.SetScript(this);
    }
    public override void OnFixedUpdate(CreatureModel creature)
    {
        if (standingSoundTimer.RunTimer())
        {
            standingSoundTimer.StartTimer(GetStandingTime());
            Unit.PlaySound(sound_stand);
        }
        // filterTimeCurrent rises by deltaTime to at most 7 while a feeling state remains, and
        // otherwise falls by twice deltaTime to at least 0, so a full fade-in takes 7 s and a full
        // fade-out 3.5 s.
        if (model.feelingStateRemainTime > 0)
        {
            if (filterTimeCurrent < filterTimeMax)
            {
                filterTimeCurrent += Time.deltaTime;
                if (filterTimeCurrent > filterTimeMax) { filterTimeCurrent = filterTimeMax; }
            }
        }
        else
        {
            if (filterTimeCurrent > 0.0f)
            {
                filterTimeCurrent -= 2 * Time.deltaTime;
                if (filterTimeCurrent < 0.0f) { filterTimeCurrent = 0.0f; }
            }
        }
        SkillFilterRefresh();
    }

    void SkillFilterRefresh()
    {
        if (model.feelingStateRemainTime > 0)
        {

        }
        // Alpha is the ramp fraction, e.g. a filterTimeCurrent of 3.5 gives 0.5.
        Unit.room.StateFilter.renderColor = new Color(1, 1, 1, filterTimeCurrent / filterTimeMax);
    }

    public void EmitSpore()
    {
        animScript.Emit(true);
    }

    public void AfterEmit()
    {
        model.ResetQliphothCounter();
        Unit.PlaySound(sound_spore);
        Sefira sefira = model.sefira;
        List<WorkerModel> sporedWorkers = new List<WorkerModel>();
        // Agents qualify only when activated, alive, not in an uncon action and not working on a
        // Shelter creature; officers need only be alive and out of an uncon action.
        foreach (AgentModel a in sefira.agentList)
        {
            if (!a.activated) continue;
            if (a.IsDead()) continue;
            if (a.unconAction != null) continue;
            if (a.currentSkill != null)
            {
                if (a.currentSkill.targetCreature.script is Shelter) continue;
            }
            {
                sporedWorkers.Add(a);
            }
        }

        foreach (OfficerModel o in sefira.officerList)
        {
            if (o.IsDead()) continue;
            if (o.unconAction != null) continue;
            sporedWorkers.Add(o);
        }

        // The integer overload excludes its upper bound, so 3 to 5 draws, lowered to the candidate
        // count.
        int sporeCount = Random.Range(3, 6);
        sporeCount = sporeCount <= sporedWorkers.Count ? sporeCount : sporedWorkers.Count;

        List<WorkerModel> buffedWorkers = new List<WorkerModel>();
        // Draws are made with replacement and duplicates are skipped, so fewer workers than
        // sporeCount can be buffed; 4 draws from 3 candidates buff at most 3.
        for (int i = 0; i < sporeCount; i++)
        {
            int o = 0;
            if (sporedWorkers.Count == 0) break;
            o = Random.Range(0, sporedWorkers.Count);
            var worker = sporedWorkers[o];
            if (!buffedWorkers.Contains(worker))
            {
                buffedWorkers.Add(worker);
            }
        }
        for (int i = 0; i < buffedWorkers.Count; i++)
        {
            buffedWorkers[i].AddUnitBuf(new QueenBeeBuf(this, true));
        }
    }

    public override ChildCreatureModel MakeChildCreature(UnitModel origin)
    {
        // Returns null while the game is stopped or when origin is not a worker; otherwise the new
        // child starts on the origin's node, is marked initialised and escapes at once.
        if (GameManager.currentGameManager.state == GameState.STOP) return null;
        if(origin is WorkerModel)
        {
            long id = model.AddChildCreatureModel();
            ChildCreatureModel strikingWorker = model.GetChildCreatureModel(id);
            strikingWorker.GetMovableNode().Assign(origin.GetMovableNode());
            strikingWorker.Unit.init = true;
            strikingWorker.Escape();
            return strikingWorker;
        }
        return null;
    }
    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
        // BAD gives a 70% chance and NORM 50% of lowering the qliphoth counter, while other states
        // leave prob at 0.
        int prob = 0;
        switch (oldState)
        {
            case CreatureFeelingState.BAD:
                prob = 70;
                break;
            case CreatureFeelingState.NORM:
                prob = 50;
                break;
            default:
                break;
        }
        if (Prob(prob))
        {
            model.SubQliphothCounter();
        }
    }

    public override void ActivateQliphothCounter()
    {
        EmitSpore();
    }

}
