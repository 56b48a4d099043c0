/*
 * Drives one creature's containment and escape behaviour. Work results lower its Qliphoth counter,
 * and activating the counter makes it escape and change form. While escaped, UniqueEscape runs the
 * shared timers: it roams when idle, and when a unit is in its passage it casts a 6-second song
 * that deals repeated W mental damage to that passage, with a 15-second cooldown. FinishCast,
 * ResetValues and OnStageRelease clear the shared effect object and loop sound so that no cast
 * state outlives a cast, a return or a stage.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cosmos : CreatureBase {

    #region sound effect
    private SoundEffectPlayer singSoundPlayer;
    private const float soundTime = 20f;
    #endregion

    #region skill mental damage
    private RwbpType skillDamageType = RwbpType.W;
    private const int skillMentalDamageMin = 2;
    private const int skillMentalDamageMax = 4;
    /// <summary>
    /// Unity's integer Random.Range excludes the upper bound, so adding 1 gives 2, 3 or 4, each
    /// drawn fresh per hit.
    /// </summary>
    private static int skillMentalDamage {
        get {
            return Random.Range(skillMentalDamageMin, skillMentalDamageMax + 1);
        }
    }
    #endregion

    #region skill effect
    private const string skillEffect = "Effect/Creature/Cosmos/CosmosSkillEffect";
    private GameObject effectObject;
    #endregion

    #region skill timer
    /// <summary>
    /// Spaces the damage pulses within one cast.
    /// </summary>
    private Timer skillMentalDamageDelayTimer = new Timer();
    private const float skillMentalDamageDelayTime = 2f;
    private Timer castingTimer = new Timer();
    private const float castTime = 6f;
    /// <summary>
    /// Cast cooldown, started together with each cast. It only advances on calls where the current
    /// passage reports entered targets, so the countdown pauses while the passage is empty.
    /// </summary>
    private Timer castingDelayTimer = new Timer();
    private const float castingDelayTime = 15f;
    /// <summary>
    /// Units already hit during the current cast. The speech lyric shows once per unit per cast,
    /// while damage still lands on every pulse.
    /// </summary>
    private List<UnitModel> damagedUnitList = new List<UnitModel>();
    private Timer soundTimer = new Timer();
    private Timer waitTimer = new Timer();
    private const float waitTime = 3f;
    #endregion

    #region Anim
    private CosmosAnim anim;
    #endregion

    public override void OnInit() {
        base.OnInit();
        model.SetWeapon(WeaponModel.MakeWeapon(model.metaInfo.creatureSpecialDamageTable.GetSpecialWeapon("1")));
    }

    public override void OnViewInit(CreatureUnit unit) {
        base.OnViewInit(unit);
        anim = unit.animTarget as CosmosAnim;
        anim.SetModel(model);
    }

    public override void OnStageStart() {
        base.OnStageStart();
        // Drops any references so each stage begins with no effect or loop sound held.
        effectObject = null;
        singSoundPlayer = null;
    }

    public override void OnStageRelease() {
        base.OnStageRelease();
        if (effectObject != null) {
            Object.Destroy(effectObject);
            effectObject = null;
        }
        if (singSoundPlayer != null) {
            singSoundPlayer.Stop();
            singSoundPlayer = null;
        }
    }

    public override void OnEnterRoom(UseSkill skill) {
    }

    public override void OnFinishWork(UseSkill skill) {
        base.OnFinishWork(skill);
    }

    public override void OnReleaseWork(UseSkill skill) {
        base.OnReleaseWork(skill);
        // Ending work with the agent at zero mental or in panic lowers the counter.
        if (skill.agent.mental <= 0f || skill.agent.IsPanic()) model.SubQliphothCounter();
    }

    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState) {
        // Counter changes are skipped entirely while escaped.
        if (model.IsEscaped()) return;
        base.OnWorkCoolTimeEnd(oldState);

        bool consumeQli = false;

        // NORM lowers the counter with a 50% chance and BAD with 70%; any other state leaves it
        // unchanged.
        switch (oldState) {
            case CreatureFeelingState.NORM:
                consumeQli = Prob(50);
               break;
            case CreatureFeelingState.BAD:
                consumeQli = Prob(70);
                break;
            default:
                break;
        }

        if (consumeQli) model.SubQliphothCounter();
    }

    public override void ActivateQliphothCounter() {
        base.ActivateQliphothCounter();
        Escape();
    }

    public override void OnReturn() {
        base.OnReturn();
        // Returning restores the counter and the normal form, then clears every timer and any cast
        // in progress.
        model.ResetQliphothCounter();
        anim.ReturnForm();
        ResetValues();
    }

    public override void Escape() {
        model.Escape();
        anim.ChangeForm();
        // While this 3-second wait runs, UniqueEscape returns early, so the creature stands still
        // right after transforming.
        waitTimer.StartTimer(waitTime);
    }
    
    public override void UniqueEscape() {
        base.UniqueEscape();

        // The sound timer advances before the wait check, so it keeps counting during waits.
        soundTimer.RunTimer();

        if (waitTimer.started) {
            waitTimer.RunTimer();
            return;
        }

        // Whenever the sound timer is not running, the default sound plays and a new 20-second
        // period starts.
        if (!soundTimer.started) {
            soundTimer.StartTimer(soundTime);
            model.Unit.PlaySound("default");
        }

        model.CheckNearWorkerEncounting();

        if (currentPassage != null && currentPassage.GetEnteredTargets(movable).Length > 0) castingDelayTimer.RunTimer();

        // During a cast, a pulse fires each time the delay timer is not running. StartCast arms
        // the first pulse at 1 second and later pulses are 2 seconds apart, so a 6-second cast
        // pulses near 1, 3 and 5 seconds. The effect is created on the first pulse.
        if (castingTimer.started) {
            skillMentalDamageDelayTimer.RunTimer();
            if (!skillMentalDamageDelayTimer.started) {
                if (effectObject == null) {
                    effectObject = Prefab.LoadPrefab(skillEffect);
                    effectObject.transform.SetParent(anim.transform, false);
                    effectObject.transform.localPosition = new Vector3(0f, 4f, -1f);
                }
                skillMentalDamageDelayTimer.StartTimer(skillMentalDamageDelayTime);
                GiveMentalDamage();
            }
            if (castingTimer.RunTimer()) FinishCast();
        }
        else if (model.GetCurrentCommand() == null) {
            MakeMovement();
        }
        else if (!castingDelayTimer.started || !(model.GetCreatureCurrentCmd() is AttackCommand_creature)) {
            bool startCast = false;
            UnitModel target = GetNearTargetUnit();
            if (target == null) return;

            // A cast starts only when neither the cast nor its cooldown is running.
            if (!castingTimer.started && !castingDelayTimer.started) startCast = true;
            
            if (startCast) {
                if (Prob(100)) StartCast();
                else castingDelayTimer.StartTimer(5f);
            }

            // StartCast cleared the command and started the cast, so an attack is issued only when
            // no cast began.
            if (!castingTimer.started) {
                model.AttackTarget(new AttackCommand_cosmos(target));
            }
        }
    }

    private void ResetValues() {
        // FinishCast starts a 1.2-second wait, so the wait timer must be stopped after it for a
        // returned creature to have no pending wait.
        FinishCast();
        castingDelayTimer.StopTimer();
        skillMentalDamageDelayTimer.StopTimer();
        soundTimer.StopTimer();
        waitTimer.StopTimer();
    }

    private UnitModel GetNearTargetUnit() {
        // Collects attack-targetable units in the same passage, excluding this creature, and
        // returns the one with the smallest view-position distance, or null if none qualify.
        List<UnitModel> units = new List<UnitModel>();

        MovableObjectNode node = model.GetMovableNode();
        PassageObjectModel passage = node.GetPassage();

        if (passage != null) {
            foreach (MovableObjectNode movable in passage.GetEnteredTargets()) {
                UnitModel target = movable.GetUnit();
                if (target == null) continue;
                if (target == model) continue;
                if (!target.IsAttackTargetable()) continue;
                units.Add(target);
            }

            if (units.Count > 0) {
                UnitModel resultUnit = null;
                float minDist = 100000f;
                foreach (UnitModel unit in units) {
                    Vector3 distVec = unit.GetCurrentViewPosition() - model.GetCurrentViewPosition();
                    float dist = distVec.magnitude;
                    if (minDist > dist) {
                        minDist = dist;
                        resultUnit = unit;
                    }
                }
                if (resultUnit != null) return resultUnit;
            }
        }

        return null;
    }

    private void StartCast() {
        // The cleared command stops movement and attacks while casting.
        damagedUnitList.Clear();
        model.ClearCommand();
        castingTimer.StartTimer(castTime);
        castingDelayTimer.StartTimer(castingDelayTime);
        skillMentalDamageDelayTimer.StartTimer(1f);
        anim.StartCast();
        // The loop sound needs a view unit, so without one the cast runs silently.
        if (model.Unit != null) singSoundPlayer = model.Unit.PlaySoundLoop("sing");
    }

    private void FinishCast() {
        damagedUnitList.Clear();
        castingTimer.StopTimer();
        anim.FinishCast();
        // The creature idles briefly after each cast, because UniqueEscape returns early while
        // this timer runs.
        waitTimer.StartTimer(1.2f);
        if (effectObject != null) {
            Object.Destroy(effectObject);
            effectObject = null;
        }
        if (singSoundPlayer != null) {
            singSoundPlayer.Stop();
            singSoundPlayer = null;
        }
    }

    private void GiveMentalDamage() {
        List<UnitModel> addedUnits = new List<UnitModel>();
        MovableObjectNode node = model.GetMovableNode();
        PassageObjectModel passage = node.GetPassage();

        if (passage != null) {
            // Units with no hp are skipped. Creatures are hit only if escaped and not suppressed,
            // and workers also show a reaction lyric on their first hit of the cast.
            foreach (MovableObjectNode movable in passage.GetEnteredTargets(node)) {
                UnitModel target = movable.GetUnit();
                if (target.hp <= 0f) continue;
                if (!target.IsAttackTargetable()) continue;
                if (target is CreatureModel) {
                    CreatureModel creatureTarget = target as CreatureModel;
                    if (!creatureTarget.IsEscaped()) continue;
                    if (!creatureTarget.IsEscapedOnlyEscape()) continue;
                    if (creatureTarget.state == CreatureState.SUPPRESSED || creatureTarget.state == CreatureState.SUPPRESSED_RETURN) continue;
                }
                if (!damagedUnitList.Contains(target)) {
                    if (target is WorkerModel) (target as WorkerModel).GetWorkerUnit().showSpeech.ShowCreatureActionLyric(AgentLyrics.instance.GetCreatureReaction(model.metadataId).action, "Specialskill");
                    damagedUnitList.Add(target);
                }
                target.TakeDamage(model, new DamageInfo(skillDamageType, skillMentalDamage));
                addedUnits.Add(target);
            }
        }

    }

    private void MakeMovement() {
        // Picks a roaming point from the map graph on each idle call.
        model.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());
    }

    public override void OnSuppressed() {
        // Only the loop sound stops here; the effect object is left for FinishCast or
        // OnStageRelease.
        if (singSoundPlayer != null) {
            singSoundPlayer.Stop();
            singSoundPlayer = null;
        }
    }
}
