/*
 * Publishes the most recently awakened layer as a static instance. While enabled it subscribes to
 * external worker add and remove notices, and it unsubscribes on disable so no notices reach a
 * disabled layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkerLayer : MonoBehaviour, IObserver
{
    List<WorkerUnit> workerList;

    public static WorkerLayer instance { get; private set; }
    private int zCount;

    void Awake()
    {
        // Every Awake overwrites the instance, so only the last layer woken is reachable through
        // it.
        instance = this;
        workerList = new List<WorkerUnit>();
    }
    void OnEnable()
    {
        Notice.instance.Observe(NoticeName.AddExternalWorker, this);
        Notice.instance.Observe(NoticeName.RemoveExternalWorker, this);
    }
    void OnDisable()
    {
        Notice.instance.Remove(NoticeName.AddExternalWorker, this);
        Notice.instance.Remove(NoticeName.RemoveExternalWorker, this);
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.RemoveExternalWorker)
        {
        }
    }
}
