/*
 * Applies the same click-to-wake attraction as the Yggdrasil action, aimed at YoungPrince's
 * workspace node. After a 0.5 second wait the worker keeps reissuing moves to the node, and
 * prince.OnArrive takes over on arrival. A click slows the worker to 20% for a second, and the
 * fifth click freezes it for 2 seconds before CancelAttract. Init only adds the head effect, which
 * is cleared in OnDestroy.
 */
using UnityEngine;

public class Uncontrollable_YoungPrince : UncontrollableAction {
    const int _neededClicked = 5;
    const float _wakeup_displayTime = 2.0f;
    WorkerModel model;
    YoungPrince prince;

    bool wakeUp = false;
    float slowTimer;
    float waitTimer = 0.5f;

    int remainClicked = _neededClicked;
    float wakeUpTimer = _wakeup_displayTime;

    public Uncontrollable_YoungPrince(WorkerModel model, YoungPrince prince) {
        this.model = model;
        this.prince = prince;
        remainClicked = _neededClicked;
    }

    public override void Init() {
        model.MakeCreatureEffectHead(prince.model);
    }

    public override void Execute() {
        MapNode node = prince.model.GetWorkspaceNode();
        // Arrival is tested before any timer, so the handover happens even during the wait or the
        // wake-up display.
        if (model.GetCurrentNode() == node) {
            prince.OnArrive(model);
            return;
        }

        // 대기 처리
        if (waitTimer > 0.0f) {
            waitTimer -= Time.deltaTime;
            return;
        }

        // 깨어난 직후
        if (wakeUp) {
            wakeUpTimer -= Time.deltaTime;
            // After the 2-second display speed is restored and the prince releases the worker;
            // until then StopAction holds it in place each frame.
            if (wakeUpTimer <= 0.0f) {
                model.movementMul = 1.0f;
                prince.CancelAttract(model);
            }
            model.StopAction();
            return;
        }

        if (slowTimer > 0.0f)
            slowTimer -= Time.deltaTime;
        else
            model.movementMul = 1.0f;

        if (!model.GetMovableNode().IsMoving()) {
            model.StopAction();
            model.MoveToNode(node);
        }
    }

    public override void OnDie() {
        prince.CancelAttract(model);
    }

    public override void OnDestroy() {
        model.ClearEffect();
        prince.CancelAttract(model);
        model.movementMul = 1.0f;
    }

    public override void OnClick() {
        if (wakeUp)
            return;
        if (GameManager.currentGameManager.state != GameState.STAGE)
            return;

        // Five clicks are needed: the first four slow the worker and make an agent recoil, and the
        // fifth wakes it.
        remainClicked--;
        model.movementMul = 0.2f;
        slowTimer = 1.0f;

        if (remainClicked <= 0)
            WakeUp();
        else if (model is AgentModel) {
            var agent = AgentLayer.currentLayer.GetAgent(model.instanceId);
            agent.CharRecoilInput();
        }
    }

    void WakeUp() {
        wakeUp = true;
        model.movementMul = 0.0f;
    }
}
