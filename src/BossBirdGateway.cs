/*
 * A gate item with two jobs, both run from fixed update. Every second it deals W damage to the
 * workers in its passage who are alive, not panicking and have no unconAction. Every five seconds
 * it orders each of the three linked birds that is not already in MOVETOGATE to move to the gate's
 * current node. SetBirds must be called before the first bird check, because that check uses all
 * three references. Each call to OnEnterBird raises the gate one level, LV1 to LV2 to LV3, and
 * passes the new level to the animation; LV3 is final.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossBirdGateway : StandingItemScriptBase
{
    private const float mentalDamage = 2f;
    private const float mentalDamageFreq = 1f;
    private const float stateCheckFreq = 5f;

    public enum GateWayState
    {
        LV1,
        LV2,
        LV3,
    }

    /// <summary>
    /// Starts at LV1, the enum's default value.
    /// </summary>
    private GateWayState __GatewayState;
    public GateWayState gateWayState
    {
        get { return __GatewayState; }
    }

    private Timer mentalDamageTimer = new Timer();
    private Timer stateChecker = new Timer();
    

    private BigBird bigBird;
    private SmallBird smallBird;
    private LongBird longBird;

    public BossBirdGatewayAnim animScript
    {
        get { return _animScript as BossBirdGatewayAnim; }
    }

    public override void Init()
    {
        base.Init();
        model.GetMovableNode().SetDirection(UnitDirection.LEFT);
        // Both timers start here. The first drain comes one period (1 s) after Init and the first
        // bird check comes five seconds after.
        mentalDamageTimer.StartTimer(mentalDamageFreq);
        stateChecker.StartTimer(stateCheckFreq);
    }

    public void SetBirds(BigBird big, SmallBird small, LongBird _long)
    {
        bigBird = big;
        smallBird = small;
        longBird = _long;

    }
    public void OnEnterBird()
    {
        switch (gateWayState)
        {
            case GateWayState.LV1:
                __GatewayState = GateWayState.LV2;
                OnSetState();
                break;
            case GateWayState.LV2:
                __GatewayState = GateWayState.LV3;
                OnSetState();
                break;
            case GateWayState.LV3:
                break;
        }
    }

    private void OnSetState()
    {
        animScript.OnEnterBird(gateWayState);
    }

    private void BirdsCheck()
    {
        MapNode curNode = Movable.GetCurrentNode();
        // Birds already in MOVETOGATE keep their current order. Only the others are sent to the
        // gate's node.
        if (bigBird.OtherBirdState != BossBird.OtherBirdState.MOVETOGATE)
        {
            bigBird.MakeMoveToGate(curNode);
        }

        if (smallBird.OtherBirdState != BossBird.OtherBirdState.MOVETOGATE)
        {
            smallBird.MakeMoveToGate(curNode);
        }

        if (longBird.OtherBirdState != BossBird.OtherBirdState.MOVETOGATE)
        {
            longBird.MakeMoveToGate(curNode);
        }
    }

    public override void OnFixedUpdate(StandingItemModel model) {
        // Both timer checks wait until the gate has a passage.
        if (Passage == null) return;
        if (stateChecker.RunTimer())
        {
            // The timer restarts before the check, so checks keep a fixed five-second spacing.
            stateChecker.StartTimer(stateCheckFreq);
            BirdsCheck();
            Debug.Log("Check");
        }
        if (mentalDamageTimer.RunTimer()) {
            mentalDamageTimer.StartTimer(mentalDamageFreq);
            TakeNearMentalDamage();
        }
    }

    private void TakeNearMentalDamage() {
        MovableObjectNode[] entered = Passage.GetEnteredTargets(Movable);
        List<WorkerModel> targets = new List<WorkerModel>();

        foreach (MovableObjectNode node in entered) {
            UnitModel target = node.GetUnit();
            if (target is WorkerModel) {
                WorkerModel worker = target as WorkerModel;
                if (worker.IsDead()) continue;
                if (worker.IsPanic()) continue;
                if (worker.unconAction != null) continue;
                // Contains keeps each worker in the list only once, even if several entered nodes
                // return the same unit. So nobody takes the 2 damage twice in one tick.
                if (targets.Contains(worker)) continue;
                targets.Add(worker);
            }
        }

        foreach (WorkerModel worker in targets) {
            worker.TakeDamage(new DamageInfo(RwbpType.W, mentalDamage));
        }

    }

    public override string GetName()
    {
        return name;
    }

    public override void SetName(string str)
    {
        base.SetName(str);

    }

    public override bool HasName()
    {
        return true;
    }


}
