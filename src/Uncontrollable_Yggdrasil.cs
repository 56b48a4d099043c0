/*
 * Pulls a charmed worker toward Yggdrasil's workspace node. After a 0.5 second pause the worker
 * keeps reissuing moves to that node, and standing on it hands the worker to script.OnArrive. Each
 * click during a stage slows the worker to 20% for one second; the fifth click freezes it, and
 * after 2 more seconds the effect is cleared and the script cancels the attraction.
 */
using UnityEngine;

public class Uncontrollable_Yggdrasil : UncontrollableAction {
    const int _neededClicked = 5;
    const float _wakeup_displayTime = 2.0f;
    WorkerModel model;
    Yggdrasil script;

    bool wakeUp = false;
    float slowTimer;
    float waitTimer = 0.5f;

    int remainClicked = _neededClicked;
    float wakeUpTimer = _wakeup_displayTime;

    public Uncontrollable_Yggdrasil(WorkerModel model, Yggdrasil script) {
        this.model = model;
        this.script = script;
        remainClicked = _neededClicked;
    }

    public override void Init() {
        model.GetMovableNode().StopMoving();
        model.StopAction();
        model.MakeCreatureEffectHead(script.model);
    }

    public override void Execute() {
        MapNode node = script.model.GetWorkspaceNode();
        // Arrival is checked before every timer, so a worker already on the node is handed over
        // even during the initial wait or after waking.
        if (model.GetCurrentNode() == node) {
            script.OnArrive(model);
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
            // Until the 2 seconds pass, StopAction below keeps the woken worker standing still
            // every frame.
            if (wakeUpTimer <= 0.0f) {
                model.ClearEffect();
                model.movementMul = 1.0f;
                script.CancelAttract(model);
            }
            model.StopAction();
            return;
        }

        // Full speed returns only after the one-second click slow has run out; each new click
        // resets slowTimer to 1.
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
        model.ClearEffect();
        script.CancelAttract(model);
    }

    public override void OnDestroy() {
        model.ClearEffect();
        script.CancelAttract(model);
        model.movementMul = 1.0f;
    }

    public override void OnClick() {
        if (wakeUp)
            return;
        if (GameManager.currentGameManager.state != GameState.STAGE)
            return;

        // With _neededClicked at 5, clicks one to four slow the worker and make an agent recoil,
        // and the fifth wakes it.
        remainClicked--;
        model.movementMul = 0.2f;
        slowTimer = 1.0f;

        if (remainClicked <= 0)
            WakeUp();
        else {
            if (model is AgentModel) {
                var agent = AgentLayer.currentLayer.GetAgent(model.instanceId);
                agent.CharRecoilInput();
            }
        }
    }

    void WakeUp() {
        wakeUp = true;
        model.movementMul = 0.0f;
    }
}
