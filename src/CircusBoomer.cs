/*
 * A wandering bomb for a circus event. After its enable delay it becomes active, faces a random
 * way and roams forever between random creature roaming points. When a valid target stays within
 * detectRange for boomFreq seconds, readyToBomb is set and the boomer hits itself with large R
 * damage. That self-damage happens only while canTakeDmg is true, and any physical hit clears
 * canTakeDmg. Break-down at zero hp switches it to the bomb phase and animation. GiveDamageInRange
 * deals the explosion to nearby units and gibs workers it would kill. Every tick the canvas gets a
 * y offset chosen by passage type and a z value set from index.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

public class CircusBoomer : BoomerCircusScript
{
    public enum BoomerState
    {
        ACTIVED,
        DEACTIVATED
    }

    public enum AnimationState
    {
        HIT,
        MOVE,
        BOMB
    }

    public enum BoomerPhase
    {
        HIT,
        MOVE,
        BOMB
    }

    /// <summary>
    /// The number of seconds a target must stay in detectRange before readyToBomb is set.
    /// </summary>
    public const float boomFreq = 2.0f;
    public const float detectRange = 3.25f;
    public const float boomRange = 7.0f;
    /// <summary>
    /// Passed as the model's speed multiplier in SetEvent.
    /// </summary>
    public const float moveSpeed = 3.0f;
    
    public const float dmgPerClick = 30.0f;
    public const float yValueFix = -18.0f;

    private const int dmg = 50;
    
    public CircusBoomerAnim animScript;
    public Text textUI;
    public SoundEffectPlayer defaultSound;

    public bool readyToBomb = false;
    private bool appearEffectMake = false;

    public int index = 0;
    public float indexZ = 0;

    private BoomerState _bState = BoomerState.DEACTIVATED;

    private BoomerPhase _phase = BoomerPhase.MOVE;

    public Timer enableDelay = new Timer();
    public Timer boomTimer = new Timer();
    /// <summary>
    /// One DamageInfo object is reused for every unit the explosion hits.
    /// </summary>
    private DamageInfo explosionDmg = new DamageInfo(RwbpType.R, dmg);
    public bool canTakeDmg = true;

    public override void SetEvent(BoomerCircusEvent bce)
    {
        randomEvent = bce;

        animScript = model.unit.anim as CircusBoomerAnim;
        animScript.SetScript(this);

        // The boomer starts deactivated. Until OnEnable runs, OnFixedUpdate only checks the enable
        // delay.
        SetActive(false);
        model.SetSpeedMult(moveSpeed);
    }

    public override bool CanTakePhsyicalDamage(UnitModel target)
    {
        return canTakeDmg;
    }

    public override void OnTakePhyisclaDamage(float damage) {
        if (model.hp <= 0) return;
        // After any hit while alive, canTakeDmg is false. That blocks further physical damage
        // through CanTakePhsyicalDamage and also stops the self-detonation.
        canTakeDmg = false;
        model.StopCommand();
        // Only a hit that leaves hp above zero plays HIT. Example: hp 30 and damage 30 skip the
        // HIT phase.
        if (model.hp > damage) {
            SetPhase(BoomerPhase.HIT);
            animScript.SetAnimation(AnimationState.HIT);
        }
    }

    public override bool IsActive()
    {
        return _bState == BoomerState.ACTIVED;
    }

    public override void Init()
    {
        base.Init();
    }

    public override void SetActive(bool state)
    {
        if (state)
            _bState = BoomerState.ACTIVED;
        else
            _bState = BoomerState.DEACTIVATED;
    }

    public override void OnFixedUpdate(StandingItemModel model) {
        // This check runs before the active check because the boomer is still deactivated here.
        // When the delay ends, the appear sound plays and OnEnable activates the boomer and starts
        // it moving.
        if (enableDelay.started && enableDelay.RunTimer()) {
            AppearEffect();
            appearEffectMake = false;
            OnEnable();
        }

        if (_bState != BoomerState.ACTIVED) return;
        if (model.hp <= 0f) return;
        if (TargetInRage(detectRange)) {
            // The timer is started only if it isn't already running, so a target that stays in
            // range doesn't restart the countdown. If no target is in range, the timer stops, and
            // a later detection starts a fresh countdown.
            if (!boomTimer.started) {
                boomTimer.StartTimer(boomFreq);
            }
        } else {
            if (boomTimer.started) {
                boomTimer.StopTimer();
            }
        }

        if (boomTimer.RunTimer()) {
            // Nothing in this class clears readyToBomb once it is set.
            readyToBomb = true;
        }

        if (CanTakePhsyicalDamage(model) && readyToBomb) {
            // The boomer detonates by damaging itself.
            model.TakeDamage(new DamageInfo(RwbpType.R, 3000));
        }

        if (Passage != null) {
            if (Passage.type == PassageType.ELEVATOR) {
                // The canvas y offset depends on the passage type. z is always indexZ.
                this.model.unit.canvas.transform.localPosition = new Vector3(0, yValueFix, indexZ);
            } else if (Passage.type == PassageType.DEPARTMENT) {
                this.model.unit.canvas.transform.localPosition = new Vector3(0, -18.4f, indexZ);
            } else {
                this.model.unit.canvas.transform.localPosition = new Vector3(0, -18.7f, indexZ);
            }
        }
    }

    public void DelayedEnable(float delay) {
        if (animScript == null) {
            Debug.Log("animscript null");
        } else if(animScript.gameObject == null) {
            Debug.Log("gameObject null");
        }

        animScript.gameObject.SetActive(true);
        appearEffectMake = true;
        // The model is reset and the view shown before the countdown starts, and activation waits
        // for the countdown.
        model.Reset();
        enableDelay.StartTimer(delay);
    }

    private void AppearEffect() {
        animScript.SoundMake("RandomEvent/BoomerCircus/Boomer/Circus_Create");
    }

    public BoomerPhase GetPhase() {
        return _phase;
    }

    public void SetPhase(BoomerPhase phase) {
        _phase = phase;
    }

    //필드에 다시 나올때 불리는 함수
    public void OnEnable()
    {
        SetActive(true);
        animScript.SetActive(true);

        // Example: index 3 gives 0.03 - 1.0 = -0.97. Each index moves the canvas by 0.01 in z.
        indexZ = index * 0.01f - 1.0f;

        _state = StandingItemState.DEFAULT;
        // A 50/50 choice of starting direction.
        if (Random.value < 0.5f)
        {
            Movable.SetDirection(UnitDirection.LEFT);
        }
        else
        {
            Movable.SetDirection(UnitDirection.RIGHT);
        }

        animScript.SetAnimation(AnimationState.MOVE);

        Move();
    }

    public bool CanRangeInCamera() {
        Vector3 camPos = Camera.main.gameObject.transform.position;
        Vector3 creaturePos = Movable.GetCurrentViewPosition();

        // Squared distance from the main camera in x and y. The boomer counts as in range when
        // that value is 30 or less.
        float x = (camPos.x - creaturePos.x);
        float y = (camPos.y - creaturePos.y);
        
        float raito = (x * x) + (y * y);
        if (raito <= 30f) {
            return true;
        }
        return false;
    }

    public bool TargetInRage(float range)
    {
        if (Passage == null) return false;
        // Returns true at the first valid target. Creatures must pass IsEscapedOnlyEscape and not
        // be in a suppression state. Inactive agents, other boomers and legs are skipped. Any
        // other unit type is logged and skipped.
        var entered = new List<MovableObjectNode>(Passage.GetEnteredTargets(Movable));
        foreach (MovableObjectNode node in entered) {
            UnitModel target = node.GetUnit();

            if (target.hp <= 0) continue;
            if (IsInRange(target, range)) {
                if (target is CreatureModel) {
                    CreatureModel creature = target as CreatureModel;
                    if (!creature.IsEscapedOnlyEscape()) continue;
                    if (creature.state == CreatureState.SUPPRESSED || creature.state == CreatureState.SUPPRESSED_RETURN) continue;
                    return true;
                } else if (target is WorkerModel) {
                    if (target is AgentModel && !(target as AgentModel).activated) continue;
                    return true;
                } else if (target is StandingItemModel) {
                    if ((target as StandingItemModel).script is BoomerCircusScript) continue;
                    if ((target as StandingItemModel).script is ChopLeg) continue;
                    return true;
                }

                Debug.Log("Invalid target in range");

            }
        }
        return false;
    }

    public void GiveDamageInRange(float range) {
        if (Passage == null) return;
        var entered = new List<MovableObjectNode>(Passage.GetEnteredTargets(Movable));
        foreach (MovableObjectNode node in entered) {
            UnitModel target = node.GetUnit();
            if (target.hp <= 0) continue;
            if (IsInRange(target, range)) {

                if (target is WorkerModel) {
                    // Example: dmg 50, defense 20 and hp 30 give 30 >= 30, so the worker is gibbed
                    // away from the boomer and then takes the shared explosionDmg.
                    if (dmg - target.physicalDefense >= target.hp) {
                        var dir = UnitDirection.LEFT;
                        var casted = (target as WorkerModel).GetCurrentViewPosition();
                        if (casted.x >= Movable.GetCurrentViewPosition().x) {
                            dir = UnitDirection.RIGHT;
                        }
                        MakeExplodeEffect(dir, target as WorkerModel, 1f);
                    }
                } else if (target is StandingItemModel) {
                    // Other boomers and legs are left out of the explosion. Creatures and any
                    // remaining units in range take the damage.
                    if ((target as StandingItemModel).script is BoomerCircusScript) continue;
                    if ((target as StandingItemModel).script is ChopLeg) continue;
                }

                target.TakeDamage(explosionDmg);
            }
        }
    }

    public void Move()
    {
        MapNode randomNode = MapGraph.instance.GetCreatureRoamingPoint();
        SetPhase(BoomerPhase.MOVE);
        // Move is both the arrival callback and the end command. Each finished walk picks a new
        // roaming point, so the roam never ends on its own.
        model.MoveToNode(randomNode, Move);
        var cmd = model.GetCurrentCmd();
        cmd.SetEndCommand(Move);
    }

    public override void OnBreakDown()
    {
        // Break-down calls do nothing while hp is positive, so only a killed boomer enters BOMB.
        if (model.hp > 0) return;
        base.OnBreakDown();
        if (animScript != null && animScript.click != null){
            animScript.click.SetActive(false);
        }
        SetPhase(BoomerPhase.BOMB);

        animScript.SetAnimation(AnimationState.BOMB);
    }

    public void MakeExplodeEffect(UnitDirection dir, WorkerModel target, float size)
    {
        ExplodeGutEffect effect = null;
        WorkerUnit unit = target.GetWorkerUnit();
        // The gibs start at the worker's view position, take their ground from the worker's node
        // y, and fly in dir. They are bound to the worker's passage when the worker has one.
        if (ExplodeGutManager.instance.MakeEffects(unit.gameObject.transform.position, ref effect))
        {
            effect.particleCount = Random.Range(3, 9);
            effect.ground = target.GetMovableNode().GetCurrentViewPosition().y;
            float x = 0;
            float y = 0;
            effect.SetEffectSize(size);
            effect.Shoot(ExplodeGutEffect.Directional.DIRECTION, dir);
            if (target.GetMovableNode().GetPassage() != null)
            {
                target.GetMovableNode().GetPassage().GetVerticalRange(ref x, ref y);
                effect.SetCurrentPassage(target.GetMovableNode().GetPassage());
            }
        }
        // The worker's view is hidden even when no effect could be made.
        unit.gameObject.SetActive(false);
    }

    public void MakeExplodeEffect(Vector3 pos, float size) {
        ExplodeGutEffect effect = null;
        if (ExplodeGutManager.instance.MakeEffects(pos, ref effect)) {
            effect.particleCount = Random.Range(3, 9);
            // The ground comes from the boomer's own passage centre, so this overload needs
            // Passage to be set. The burst spreads out from the centre instead of flying one way.
            effect.ground = Passage.centerNode.GetPosition().y;
            float x = 0;
            float y = 0;
            effect.SetEffectSize(size);
            effect.Shoot(ExplodeGutEffect.Directional.CENTRAL, null);
            if (Movable.GetPassage() != null) {
                Movable.GetPassage().GetVerticalRange(ref x, ref y);
                effect.SetCurrentPassage(Movable.GetPassage());
            }
        }
    }
}
