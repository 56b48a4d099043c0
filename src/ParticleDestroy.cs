using UnityEngine;

/// <summary>
/// Destroys an object after it goes away
/// </summary>
public class ParticleDestroy : MonoBehaviour
{
    private float elapsed;
    private float total;
    private bool clockStarted;

    /// <summary>
    /// Called when a particle effect has been played. Will destroy the object
    /// </summary>
    public void DestroyNow()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Called when a particle effect has been played. Will destroy the object after certain amount of time
    /// </summary>
    public void DelayedDestroy(float time)
    {
        SetClock(time);
    }

    /// <summary>
    /// The timer only runs once SetClock has been called; until then the object lives indefinitely.
    /// </summary>
    public void FixedUpdate()
    {
        // Fixed update is called at intervals. 
        // Useful since we dont really need a particle to constantly check whether it should be destroyed
        if (clockStarted)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so elapsed counts game
            // seconds scaled by timeScale.
            elapsed += Time.deltaTime;
            if (elapsed > total)
            {
                DestroyNow();
            }
        }
    }

    /// <summary>
    /// Starts a timer until the particle destroys itself. Use for one time use things like coins that should die after lying around for awhile
    /// </summary>
    /// <param name="time"></param>
    public void SetClock(float time)
    {
        // Calling this again restarts the count from zero with the new total rather than adding to
        // the old one.
        clockStarted = true;
        total = time;
        elapsed = 0;
    }
}
