/*
 * Orders the commands of a standing item, with the head being the one that runs, in the same way
 * as the unit command queue. Execute ticks the head and advances when it finishes, SetCommand
 * replaces everything, AddFirst interrupts, and AddLast appends for later. Clearing differs in
 * that it tolerates the queue being changed while its commands are being stopped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 기본적으로 claw 기계와 이용용도가 비슷함, 명시한 역할외에는 비슷.
/// </summary>
public class StandingCommandQueue
{
    private LinkedList<StandingCommand> queue;
    private StandingItemModel actor;

    public StandingCommandQueue(StandingItemModel actor)
    {
        queue = new LinkedList<StandingCommand>();
        this.actor = actor;
    }

    public StandingCommand GetCurrentCmd()
    {
        if (queue.Count <= 0)
        {
            return null;
        }
        return queue.First.Value;
    }
    /// <summary>
    /// claw기계용 업데이트문. claw기계가 순차/조건급행 두방식중 순차처리를 사용하기 때문에 순차장에서는 굳이 순차급행처리로 하지 않음.
    /// </summary>
    /// <param name="model">현재 claw기계모델</param>
    public void Execute(StandingItemModel model)
    {
        if (queue.Count > 0)
        {
            StandingCommand cmd = queue.First.Value;
            cmd.Execute();
            // Advances only if the finished command is still the head, since its Execute may have
            // changed the queue.
            if (cmd.isFinished && queue.Count > 0 && queue.First.Value == cmd)
            {
                queue.RemoveFirst();
                cmd.OnStop();
                cmd.OnDestroy();
                if (queue.Count > 0)
                {
                    queue.First.Value.OnStart();
                }
            }
        }
    }

    public void Clear()
    {
        ClearQueue();
        queue.Clear();
    }

    private void ClearQueue()
    {
        List<StandingCommand> removeList = new List<StandingCommand>();
        try
        {
            // If a command's OnStop or OnDestroy alters the list, the enumerator throws
            // InvalidOperationException on its next step.
            foreach (StandingCommand cmd in queue)
            {
                cmd.isFinished = true;
                cmd.OnStop();
                cmd.OnDestroy();
                removeList.Add(cmd);
            }
        }
        catch (System.InvalidOperationException e)
        {
            Debug.Log(e);
            // Drops the commands already handled and retries on what remains, so none is stopped
            // or destroyed twice. Clear then empties whatever is left.
            foreach (StandingCommand cmd in removeList)
            {
                queue.Remove(cmd);
            }
            ClearQueue();
        }
        catch (System.StackOverflowException e)
        {
            Debug.LogError(e);
        }
    }
    #region cmd_control
    /// <summary>
    /// 허공에 명령세팅하기
    /// </summary>
    /// <param name="cmd">큐에 적용할 명령</param>
    public void SetCommand(StandingCommand cmd)
    {
        Clear();
        queue.AddFirst(cmd);
        cmd.OnInit(actor);
        cmd.OnStart();
    }
    //현재 큐에 있는 커맨드들을 대신할 커맨드를 적용하는 함수.
    public void AddFirst(StandingCommand cmd)
    {
        if (queue.Count > 0)
        {
            // The current head is stopped but stays queued, and it restarts once the new command
            // finishes.
            queue.First.Value.OnStop();
        }
        queue.AddFirst(cmd);
        cmd.OnInit(actor);
        cmd.OnStart();
    }
    /// <summary>
    /// 현재시점에서 적용된 커맨드 이후에 이어서 적용할 커맨드 붙이기
    /// </summary>
    /// <param name="cmd">큐에 적용할 명령</param>
    public void AddLast(StandingCommand cmd)
    {
        // Started here if it is the head, else by Execute after every command ahead of it has finished.
        bool wasEmpty = queue.Count == 0;
        queue.AddLast(cmd);
        cmd.OnInit(actor);
        if (wasEmpty)
        {
            cmd.OnStart();
        }
    }
    #endregion
}
