/*
 * A falling-leg hazard for a random event. After SetEvent wires up the animation script,
 * SetPassage picks the allowed nodes on a passage and places the leg on one of them. DelayedEnable
 * then starts the first countdown. When a countdown ends, the leg attacks. GiveDamage deals 50 R
 * to valid units within range and gibs workers the hit would kill. While an attack can be
 * cancelled, three clicks ask the animation to cancel it. EndAttack moves the leg to another
 * random allowed node and rearms it with a 9 to 12 second delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
using System.Linq;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class ChopLeg : StandingItemScriptBase
{
    /// <summary>
    /// The number of clicks during one attack needed before a cancel is requested.
    /// </summary>
    private const int clickMax = 3;
    public const float Damage = 50f;

    public FallingLegEvent randomEvent;
    public ChopLegAnim animScript;
    public string allocatedSefira;
    private float delayMin = 9.0f;
    private float delayMax = 12.0f;

    private PassageObjectModel currentPassage;
    public Timer attackDelay = new Timer();
    private List<MapNode> movNodes = new List<MapNode>();

    /// <summary>
    /// Distance from each end of the passage inside which nodes are not used as spots for the leg.
    /// </summary>
    private float deleteRange = 1f;
    /// <summary>
    /// This value is squared before the comparison in GetRangeTargets.
    /// </summary>
    private float attackRange = 4.0f;
    private int currentClickCount = 0;

    public float currentGateOpenSpeed = 20.0f;
    public bool canCancel = false;

    private Timer clickTimer = new Timer();

    public enum LegPhase
    {
        IDLE,
        APPEAR,
        ATTACK,
        RETURN,
        DISAPPEAR,
    }

    public enum LegState
    {
        ACTIVATED,
        DEACTIVATED
    }

    public enum LegType
    {
        A,
        B,
    }

    private LegPhase _phase = LegPhase.IDLE;
    public LegPhase phase
    {
        get { return _phase; }
    }

    private LegType _type;
    public LegType type
    {
        get { return _type; }
    }

    /// <summary>
    /// This is a property, so every read draws a new random delay between delayMin and delayMax.
    /// </summary>
    private float attackDelayTime {
        get { return Random.Range(delayMin, delayMax); }
    }

    public void SetEvent(FallingLegEvent fle)
    {
        randomEvent = fle;

        animScript = model.unit.anim as ChopLegAnim;
        animScript.SetScript(this);
        // The canvas stays hidden until StartAttack shows it, and EndAttack hides it again.
        animScript.unit.canvas.gameObject.SetActive(false);
    }

    public void SetType(LegType type) {
        _type = type;
    }

    public override void OnFixedUpdate(StandingItemModel model)
    {
        // The started check keeps the leg idle until something arms attackDelay, either
        // DelayedEnable or EndAttack.
        if (attackDelay.started && attackDelay.RunTimer())
        {
            StartAttack();
        }
    }

    public void DelayedEnable(float value) {
        
        animScript.unit.gameObject.SetActive(true);
        attackDelay.StartTimer(value);
    }

    public void SetPassage(PassageObjectModel targetPassage)
    {
        model.blockScaling = true;
        Movable.SetCurrentNode(targetPassage.centerNode);
        Movable.SetDirection(UnitDirection.RIGHT);
        currentPassage = targetPassage;
        SetNodes();
        Debug.Log(movNodes.Count);

        var height = targetPassage.height;
        animScript.SetHeight(height);
        SetRandomPosition();
    }

    public void SetNodes() {
        foreach (var node in currentPassage.GetNodeList()) {
            movNodes.Add(node);
        }

        // Sorting by x makes index 0 and the last index the passage's two ends, and makes Count /
        // 2 the middle.
        movNodes.Sort(MapNode.CompareByX);

        List<MapNode> limitedNodes = new List<MapNode>();

        // On the Yesod passage only the three middle nodes are used. Example: with 7 nodes, center
        // is 3, so nodes 2, 3 and 4 are kept. This branch assumes at least three nodes.
        if (currentPassage.GetSefiraName() == SefiraManager.instance.GetSefira("Yesod").indexString) {
            int center = movNodes.Count / 2;
            limitedNodes.Add(movNodes[center - 1]);
            limitedNodes.Add(movNodes[center]);
            limitedNodes.Add(movNodes[center + 1]);
        } else {
            var firstNode = movNodes[0];
            var secondNode = movNodes[movNodes.Count - 1];
            var startX = firstNode.GetPosition().x + deleteRange;
            var endX = secondNode.GetPosition().x - deleteRange;

            // The loop bounds leave out both end nodes. Inner nodes within deleteRange of either
            // end are dropped too. Example: with ends at x 0 and 10, only nodes where 1 < x < 9
            // are kept.
            for (int i = 1; i < movNodes.Count - 1; i++) {
                var currentX = movNodes[i].GetPosition().x;
                 if ( currentX <= startX || currentX >= endX) {
                    continue;
                }else{
                    limitedNodes.Add(movNodes[i]);
                }
            }
        }

        // From here on, movNodes holds only the allowed spots. SetRandomPosition picks from this
        // list, so the list must not be empty.
        movNodes = limitedNodes;
    }
    
    public void StartAttack()
    {
        animScript.unit.canvas.gameObject.SetActive(true);
        animScript.StartAttack();
        // The cancel window opens with the attack. The click count resets so clicks from an
        // earlier attack don't carry over.
        canCancel = true;
        currentClickCount = 0;
        _phase = LegPhase.ATTACK;
    }
    
    public void EndAttack()
    {
        animScript.unit.canvas.gameObject.SetActive(false);
        // Rearming here closes the loop: when the new delay runs out, OnFixedUpdate calls
        // StartAttack again.
        attackDelay.StartTimer(attackDelayTime);
        _phase = LegPhase.IDLE;

        
        SetRandomPosition();
    }

    public void SetRandomPosition() {
        // The int overload of Random.Range excludes its maximum, so the index is anywhere from 0
        // to Count - 1.
        var targetNode = movNodes[Random.Range(0, movNodes.Count)];
        Movable.SetCurrentNode(targetNode);
    }

    public void OnAppearEnd() {
        EndAttack();
    }

    public void GiveDamage() {
        // The camera recoils only for type A, and only when CheckCameraRange passes.
        if (CheckCameraRange() && type == LegType.A) {
            CameraMover.instance.Recoil(1);
        }

        var targets = GetRangeTargets();
        bool makeSound = false;

        foreach (var target in targets) {
            // makeSound limits each hit to one sound however many targets there are. Both types
            // build a path, but only type B plays it here.
            if (!makeSound) {
                makeSound = true;
                string path = "RandomEvent/Outter/";
                if (type == LegType.A) {
                    path += "Smash_Hit";
                } else {
                    path += "Grap_Hit";
                }

                if(type == LegType.B){
                    var sep = SoundEffectPlayer.PlayOnce(path, target.GetCurrentViewPosition());
                    sep.src.volume = 1f;
                }

            }



            if (target.IsAttackTargetable()) {
                if (target is WorkerModel) {
                    // Kill prediction runs before the damage is applied. Example: defense 10 and
                    // hp 30 give calc 40, and 30 - 40 <= 0, so the gib effect is made and then the
                    // 50 R damage lands.
                    float calc = Damage - (target as WorkerModel).physicalDefense;
                    if (target.hp - calc <= 0) MakeWorkerEffect(target);
                }

                target.TakeDamage(new DamageInfo(RwbpType.R, Damage));
            }
        }
    }

    private void MakeWorkerEffect(UnitModel target) {
        var targetPos = target.GetCurrentViewPosition();
        var direction = UnitDirection.RIGHT;
        var calcPos = Movable.GetCurrentViewPosition();

        // Gibs fly away from the leg: to the right when the worker is at or to the right of the
        // leg, otherwise to the left.
        if (calcPos.x <= targetPos.x) {
            direction = UnitDirection.RIGHT;
        } else {
            direction = UnitDirection.LEFT;
        }

        ExplodeGutEffect effect = null;
        if (ExplodeGutManager.instance.MakeEffects(targetPos, ref effect)) {
            effect.particleCount = Random.Range(4, 7);
            effect.ground = targetPos.y;
            effect.SetEffectSize(1f);
            effect.forceFactor = 2f;
            effect.SetCurrentPassage(target.GetMovableNode().currentPassage);
            effect.Shoot(ExplodeGutEffect.Directional.DIRECTION, direction);
        }

        if (target is WorkerModel) {
            var worker = target as WorkerModel;
            // Only the worker's view object is hidden here. The model still takes the damage on
            // the next line.
            worker.GetWorkerUnit().gameObject.SetActive(false);
        }
    }

    public List<UnitModel> GetRangeTargets() {
        List<UnitModel> nearTargets = GetNearTargets();
        List<UnitModel> targets = new List<UnitModel>();

        // Comparing squared values avoids a square root. With attackRange 4, units pass at a
        // squared distance of 16 or less. Units with no movable node are skipped.
        if (nearTargets != null && nearTargets.Count != 0) {
            float sqrRange = attackRange * attackRange;

            foreach (UnitModel target in nearTargets) {
                if (target.GetMovableNode() == null) continue;
                float distance = Movable.GetDistanceDouble(target.GetMovableNode());
                if (distance <= sqrRange) {
                    targets.Add(target);
                }
            }
        }
        return targets;
    }

    public List<UnitModel> GetNearTargets() {
        List<UnitModel> guys = new List<UnitModel>();
        MovableObjectNode[] entered = currentPassage.GetEnteredTargets(Movable);

        foreach (MovableObjectNode node in entered) {
            UnitModel target = node.GetUnit();
            // Skipped units: duplicates, units with hp 0 or less, creatures that are not escaped
            // or are being suppressed, agents that are not activated, and flood tentacles and
            // other legs.
            if (guys.Contains(target)) continue;
            if (target.hp <= 0) continue;
            if (target is CreatureModel) {
                CreatureModel creature = target as CreatureModel;
                if (!creature.IsEscaped()) continue;
                if (creature.state == CreatureState.SUPPRESSED || creature.state == CreatureState.SUPPRESSED_RETURN) continue;
            } else if (target is WorkerModel) {
                if( target is AgentModel && !(target as AgentModel).activated ) continue;

            } else if (target is StandingItemModel) {
                var item = target as StandingItemModel;
                var script = item.script;
                if (script is FloodTentacle) continue;
                if (script is ChopLeg) continue;
            }

            guys.Add(target);
        }

        return guys;
    }

    public void OnCancelFail() {
        // Closes the cancel window, so later clicks in this attack do nothing.
        canCancel = false;
        animScript.ResetCursor();
    }

    public void OnClick() {
        if (!canCancel) return;
        
        currentClickCount++;
        // On the third click the count goes back to 0 and the animation is asked to cancel.
        if (currentClickCount >= clickMax) {
            currentClickCount = 0;
            animScript.CancelAttack();
        }
    }
}
