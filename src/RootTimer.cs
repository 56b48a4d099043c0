/*
 * Sends a named notice over and over at a fixed interval. AddTimer registers a name with a tick
 * length in seconds. On each physics step every timer adds the step time, and a timer whose total
 * passes its tick subtracts the tick and sends the notice with its name.
 */
using UnityEngine;
using System.Collections.Generic;

public class RootTimer : MonoBehaviour
{
    private float elapsedTime = 0;

    private List<Timer> timers = new List<Timer>();

    public class Timer
    {
        public string name;
        public float elapsedTime;
        public float tick;

        public Timer(string name, float tick)
        {
            this.name = name;
            this.elapsedTime = 0f;
            this.tick = tick;
        }
    }

    public void AddTimer(string noticeName, float tick)
    {
        timers.Add(new Timer(noticeName, tick));
    }

    /// <summary>
    /// Removes only the first timer with this name; the break is needed because changing the list
    /// would break the foreach that is still running.
    /// </summary>
    public void RemoveTimer(string noticeName)
    {
        foreach(var timer in timers)
        {
            if(timer.name == noticeName)
            {
                timers.Remove(timer);
                break;
            }
        }
    }

    /// <summary>
    /// Subtracting the tick keeps the overshoot: a tick of 1.0 with a total of 1.02 leaves 0.02.
    /// Each timer sends at most one notice per step.
    /// </summary>
    private void FixedUpdate()
    {
        float deltaTime = Time.deltaTime;
        foreach(var temp in timers)
        {
            temp.elapsedTime += deltaTime;
            if(temp.elapsedTime > temp.tick)
            {
                temp.elapsedTime -= temp.tick;
                Notice.instance.Send(temp.name);
            }
        }
    }
}
