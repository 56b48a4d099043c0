/*
 * A countdown run by its owner's update: StartTimer sets the time and starts it, each RunTimer call
 * adds the frame's scaled time and answers true once the time is reached. With autoStop (the
 * default) the timer then stops and resets, and the end command, if one is set, runs once.
 */
using UnityEngine;

public class Timer
{
    public delegate void OnTimerRunningEnd();

    public float elapsed = 0f;
    public float maxTime = 0f;
    public bool started = false;
    public bool autoStop = true;

    protected OnTimerRunningEnd endCmd = null;

    /// <summary>
    /// The share of the time that has passed: 0 at the start, 1 at the end.
    /// </summary>
    public float Rate
    {
        get
        {
            if (maxTime <= 0f)
            {
                return 1f;
            }
            return elapsed / maxTime;
        }
    }

    public float GetRate()
    {
        return Rate;
    }

    public void StartTimer(float time)
    {
        maxTime = time;
        StartTimer();
    }

    /// <summary>
    /// Starts again from zero with the time last set.
    /// </summary>
    public void StartTimer()
    {
        elapsed = 0f;
        started = true;
    }

    public virtual bool RunTimer()
    {
        if (!started) return false;
        elapsed += Time.deltaTime;
        if (elapsed >= maxTime)
        {
            if (autoStop)
            {
                elapsed = 0f;
                started = false;
                if (endCmd != null)
                {
                    OnTimerRunningEnd cmd = endCmd;
                    endCmd = null;
                    cmd();
                }
            }
            return true;
        }
        return false;
    }

    public void StopTimer()
    {
        started = false;
        elapsed = 0f;
    }

    public void SetEndCmd(OnTimerRunningEnd cmd)
    {
        endCmd = cmd;
    }
}
