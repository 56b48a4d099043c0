/*
 * Keeps a worker invincible and walks it to the creature's workspace node, which is cached when
 * the action is built. On its first arrival it reports to the creature through
 * OnSacrificeVictimArrived; if it dies before arriving, it reports OnSacrificeFail instead.
 * Separately, Init subscribes to Update notices, and after about three unscaled seconds AfterInit
 * unsubscribes and closes the roulette window. Execute does nothing until the worker animator's
 * StartMove flag is set. OnStageEnd clears the command, lifts invincibility and swaps the animator
 * back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Uncontrollable_Fetus : UncontrollableAction, IObserver
{
    private WorkerModel model;
    private NamelessFetus fetus;
    private MapNode workSpace;
    private bool init;
    private bool arrived;
    /// <summary>
    /// The countdown uses unscaled seconds, so the delay still passes when game time is paused or
    /// slowed.
    /// </summary>
    private float waitTime = 3;

    public Uncontrollable_Fetus(WorkerModel worker , NamelessFetus fetus)
    {
        this.model = worker;
        this.fetus = fetus;
        this.workSpace = fetus.model.GetWorkspaceNode();
    }

    public override void Init()
    {
        SetHierarchicalIndex(HierarchicalDataManager.instance.InitialSetting(HierarchicalDataManager.Uncon,GetHierachicalName()));
        // OnNotice forwards these notices to Update; AfterInit removes the subscription again.
        Notice.instance.Observe(NoticeName.Update, this);
        model.SetInvincible(true);
    }

    /// <summary>
    /// 지정한 워크스페이스로 이동시킵니다
    /// </summary>
    private void Move()
    {
        this.model.MoveToNode(this.workSpace);
    }


    /// <summary>
    /// 업데이트 메서드
    /// </summary>
    private void Update()
    {
        // 이미 이벤트가 끝났다면 종료
        if(this.init)return;

        // 업데이트를 대기하는 기간이 아직 남았다면 생략
        if(this.waitTime >= 0)this.waitTime -= Time.unscaledDeltaTime;
        // 기간이 끝났다면 이벤트를 시작
        else
        {
            // init is set before AfterInit, so any later Update notice returns at once. Example:
            // waitTime 3 keeps dropping while it is at least 0, and the event fires on the first
            // frame after it turns negative.
            this.init = true;
            this.AfterInit();
        }
    }

    /// <summary>
    /// 초기화 과정이 끝나면 자동으로 호출되는 메서드
    /// </summary>
    private void AfterInit()
    {
        // 업데이트 수신 해제
        Notice.instance.Remove(NoticeName.Update, this);

        // 룰렛창 닫기
        RouletteWindow.currentWindow.OnClose();
    }

    /// <summary>
    /// 실행 중 행동
    /// </summary>
    public override void Execute()
    {
        // 이동을 시작하지 않았다면 종료
        if (!this.model.workerAnimator.GetBool("StartMove"))return;

        // 이동 중 여부 설정
        this.model.workerAnimator.SetBool("Moving",this.model.GetMovableNode().IsMoving());

        // 이미 도착했다면 생략
        if (this.arrived)return;

        // 최초로 워크스페이스에 도착했다면 이벤트 발생
        if (this.model.GetCurrentNode() == this.workSpace)this.OnArrived();

        // 이동 중이 아니면서, 명령이 없을 경우에는 강제로 이동시킨다.
        if(!this.model.GetMovableNode().IsMoving() && this.model.GetCurrentCommand() == null)this.Move();
    }

    /// <summary>
    /// 목표 장소에 도착했을 경우
    /// </summary>
    public void OnArrived()
    {
        // 도착했다고 기록
        this.fetus.OnSacrificeVictimArrived();
        // Setting this stops OnArrived from firing twice and makes OnDie skip the failure report.
        this.arrived = true;
    }

    /// <summary>
    /// 대상이 사망했을 경우
    /// </summary>
    public override void OnDie()
    {
        // 도착하지 못한 상황에서 사망했다면 실패 처리
        if (!this.arrived)this.fetus.OnSacrificeFail();
    }

    public void OnNotice(string notice, params object[] param)
    {
        // Update is the only notice handled; any other notice is ignored.
        if (notice == NoticeName.Update) this.Update();
    }

    public override void OnStageEnd()
    {
        base.OnStageEnd();
        this.model.ClearUnconCommand();
        this.model.SetInvincible(false);
        this.model.GetWorkerUnit().animChanger.ChangeAnimator();
    }
}
