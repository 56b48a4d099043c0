/*
 * Receives animation events on the animated object and passes each one unchanged to the linked
 * WorkerDeadScript, which does the actual work.
 */
using UnityEngine;

public class WorkerDeadEvent : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before any event fires, because every method here calls it without a null
    /// check.
    /// </summary>
    public WorkerDeadScript script;

    public void OnEventCalled(int i)
    {
        script.OnEventCalled(i);
    }

    public void SetFaceSprite(Sprite sprite)
    {
        script.SetFaceSprite(sprite);
    }

    public void SetFaceSpriteDefault()
    {
        script.SetFaceSpriteDefault();
    }

    public void DestroyObject()
    {
        script.DestroyObject();
    }

    public void PlaySound(string src)
    {
        script.PlaySound(src);
    }

    public void SetHeadSprite()
    {
        script.SetHeadSprite();
    }
    
}
