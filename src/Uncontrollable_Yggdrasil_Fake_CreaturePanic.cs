/*
 * Runs a two-stage fake panic for a worker blessed by Yggdrasil. The ready stage forces B-type
 * panic on agents and shows the panic face and animation. Once the worker is in a non-isolated
 * passage, it holds still for waitTime seconds and then replaces itself with the panic stage. The
 * panic stage plays the panic animator with PanicType 2 and roams between creature roaming points.
 * After a random 10 to 20 second timer, while the worker is in a passage, it stops the worker and
 * adds YggdrasilSuicideBuf. In both stages, death removes the worker from the script's blessed
 * list.
 */
using UnityEngine;

public class Uncontrollable_Yggdrasil_Fake_PanicReady : UncontrollableAction {
    WorkerModel worker;
    Yggdrasil script;
    float elapsedTime;
    float waitTime = 1f;

    public Uncontrollable_Yggdrasil_Fake_PanicReady(WorkerModel worker, Yggdrasil script) {
        this.worker = worker;
        this.script = script;
        elapsedTime = 0.0f;

        if (worker is AgentModel) {
            var agent = worker as AgentModel;
            agent.forcelyPanicType = RwbpType.B;   // 얘가 겪을 이상현상을 B로.
        }
    }
    public override void Init()
    {
        if (worker.haltUpdate)
            worker.ReleaseUpdate();

        if (!(worker is AgentModel)) {
            waitTime = 1f;
        }

        worker.SetWorkerFaceType(WorkerSprite.WorkerFaceType.PANIC);
        worker.SetPanicAnim(true);
    }

    public override void Execute() {
        var passage = worker.GetMovableNode().GetPassage();
        // Outside a usable passage the worker is sent toward a random node of its current sefira,
        // and the wait timer does not advance.
        if (passage == null || passage.IsIsolate()) {
            if (!worker.GetMovableNode().IsMoving())
                worker.MoveToNode(MapGraph.instance.GetSepiraNodeByRandom(worker.currentSefira));//랜덤한 세피라로 이동
            return;
        }

        // 일단 일정 시간 멈춰서 기다려준다.
        worker.StopAction();
        elapsedTime += Time.deltaTime;
        // Only frames spent stopped in a valid passage count, so a waitTime of 1 means one second
        // standing there.
        if (elapsedTime > waitTime)
            StartPanicAction();
    }
    public void StartPanicAction() {
        worker.SetUncontrollableAction(new Uncontrollable_Yggdrasil_Fake_Panic(worker, script));
    }

    public override void OnDie() {
        base.OnDie();
        script.RemoveBlessedWorker (worker);
    }
}

public class Uncontrollable_Yggdrasil_Fake_Panic : UncontrollableAction {
    WorkerModel worker;
    Yggdrasil script;
    const float suicideTimeMin = 10f, suicideTimeMax = 20f;
    /// <summary>
    /// Every read returns a new random value between 10 and 20; it is read once, in the
    /// constructor.
    /// </summary>
    float SuicideTime { get { return Random.Range(suicideTimeMin, suicideTimeMax); } }
    Timer suicideTimer = new Timer();

    public Uncontrollable_Yggdrasil_Fake_Panic(WorkerModel worker, Yggdrasil script) {
        this.worker = worker;
        this.script = script;

        suicideTimer.StartTimer(SuicideTime);
    }

    public override void Init()
    {
        worker.GetWorkerUnit().animChanger.ChangeAnimator(WorkerSpine.AnimatorName.AgentPanic, true);
        worker.workerAnimator.SetInteger("PanicType", 2);
        worker.GetWorkerUnit().spriteSetter.SetPanicShadow(true, RwbpType.B);
    }
    public override void Execute() {
        base.Execute();
        if (worker == null)
            return;
        if (worker.IsDead()) {
            suicideTimer.StopTimer();
            return;
        }

        // 일단 적당히 돌아다니게 한다.
        if (!worker.GetMovableNode().IsMoving())
            worker.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());

        // Because of short-circuiting, RunTimer is evaluated only while currentPassage is
        // non-null, so the buff is only ever added inside a passage.
        if (    worker.GetMovableNode().currentPassage != null 
                && suicideTimer.RunTimer()) {
            worker.GetMovableNode().StopMoving();
            worker.AddUnitBuf(new YggdrasilSuicideBuf(worker, script));
        }//10~20초 후 자살하는 버프를 붙임
    }

    public override void OnDie() {
        base.OnDie();
        script.RemoveBlessedWorker(worker);
    }
}
