/*
 * The system log of the day's screen: every narration a creature adds (AddNarrationLog), newest
 * last, the oldest dropped beyond maxLogCount.
 */
using System.Collections.Generic;
using UnityEngine;

public class SystemLogScript : MonoBehaviour, IObserver
{
    public const int maxLogCount = 30;

    public LoggingScript logger;

    private readonly List<string> _logs = new List<string>();

    /// <summary>
    /// Narrations are received only while the object is enabled, and any sent while it is disabled
    /// are neither kept nor shown.
    /// </summary>
    private void OnEnable()
    {
        Notice.instance.Observe(NoticeName.AddNarrationLog, this);
    }

    private void OnDisable()
    {
        Notice.instance.Remove(NoticeName.AddNarrationLog, this);
    }

    public void OnNotice(string notice, params object[] param)
    {
        // Notices with no parameters, or with a first parameter that is not a string, are ignored.
        if (notice == NoticeName.AddNarrationLog && param.Length > 0 && param[0] is string)
        {
            AddLog((string)param[0]);
        }
    }

    public void AddLog(string text)
    {
        _logs.Add(text);
        // Each call adds one entry, so removing index 0 once keeps the count at most maxLogCount.
        // The 31st entry drops the first.
        if (_logs.Count > maxLogCount)
        {
            _logs.RemoveAt(0);
        }
        // The entry is kept in _logs even when there is no logger or item to show it.
        if (logger != null && logger.item != null)
        {
            logger.MakeText(text);
            logger.Sort();
        }
    }
}
