/*
 * One-shot timer on its own new GameObject. It adds Time.deltaTime each fixed step, and once the
 * total reaches goalTime it disables itself, invokes the callback and destroys the object.
 * ExpandTime moves the deadline later if called before it fires.
 */
using UnityEngine;

public class TimerCallback : MonoBehaviour
{
    float elapsedTime;
    float goalTime;

    Callback callback;

    private void FixedUpdate()
    {
        this.elapsedTime += Time.deltaTime;
        if (this.goalTime <= this.elapsedTime)
        {
            // The component is disabled first, so no further fixed step can fire the callback
            // again before the deferred Destroy takes effect.
            this.enabled = false;
            this.callback();
            Destroy(this.gameObject);
        }
    }

    public static TimerCallback Create(float time, Callback callback)
    {
        GameObject obj = new GameObject();
        TimerCallback timer = obj.AddComponent<TimerCallback>();
        timer.goalTime = time;
        timer.elapsedTime = 0;
        timer.callback = callback;
        return timer;
    }
    public static TimerCallback Create(float time, GameObject parent, Callback callback)
    {
        GameObject obj = new GameObject();
        TimerCallback timer = obj.AddComponent<TimerCallback>();
        timer.goalTime = time;
        timer.elapsedTime = 0;
        timer.callback = callback;
        obj.transform.SetParent(parent.transform);
        return timer;
    }
    public void ExpandTime(float value)
    {
        goalTime += value;
    }
}
