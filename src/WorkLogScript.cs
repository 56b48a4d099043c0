/*
 * Keeps a narration log panel matched to one target creature: assigning the target rebuilds the
 * panel from that creature's narration list, and while enabled it appends AddNarrationLog messages
 * meant for the current target. All text goes through the LoggingScript on the same GameObject,
 * fetched in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorkLogScript : MonoBehaviour, IObserver
{
    private CreatureModel _currentTargetCreature;

    public CreatureModel currentTargetCreature
    {
        get { return _currentTargetCreature; }
        set
        {
            // Stored before SetLogList runs, since the rebuild reads this field.
            _currentTargetCreature = value;
            SetLogList();
        }
    }

    [HideInInspector] public LoggingScript script;

    void Awake()
    {
        script = gameObject.GetComponent<LoggingScript>();
    }

    void OnEnable()
    {
        Notice.instance.Observe(NoticeName.AddNarrationLog, this);
    }

    void OnDisable()
    {
        Notice.instance.Remove(NoticeName.AddNarrationLog, this);
    }

    public void AddText(string message)
    {
        script.MakeText(message);
        script.Sort();
    }

    public void SetLogList()
    {
        script.DeleteAll();
        foreach (string log in _currentTargetCreature.narrationList)
        {
            script.MakeText(log);
        }
        script.Sort();
    }

    public void OnTargetCreatureUpdate()
    {
        SetLogList();
    }

    public void OnNotice(string notice, params object[] param)
    {
        // Expects the message in param[0] and the creature in param[1], compared by reference.
        if (NoticeName.AddNarrationLog == notice && (object)currentTargetCreature == (CreatureModel)param[1])
        {
            AddText((string)param[0]);
        }
    }
}
