/*
 * Destroys its own GameObject once accumulated time passes destroyTime, then Unity's OnDestroy
 * runs the optional callback given through SetDestroyEvent.
 */
using UnityEngine;

public class AutoDestroyer : MonoBehaviour
{
    public float destroyTime = 1f;
    private float elapsedTime = 0;

    private OnDestroyEvent destroyEvent = null;

    public void SetDestroyEvent(OnDestroyEvent e)
    {
        destroyEvent = e;
    }
    void FixedUpdate()
    {
        this.elapsedTime += Time.deltaTime;
        // The check is strictly greater, so even a destroyTime of 0 waits one step.
        if (elapsedTime > destroyTime)
            GameObject.Destroy(this.gameObject);
    }

    public void OnDestroy()
    {
        if (this.destroyEvent != null)
            this.destroyEvent();
    }

    public delegate void OnDestroyEvent();
}
