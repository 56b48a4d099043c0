/*
 * Carries out the death animation's events: it swaps face and head sprites, plays sounds at the
 * object's position, destroys the object, and hands numbered events to a callback. Events arrive
 * through WorkerDeadEvent, and the callback is stored by SetEventMethod.
 */
using UnityEngine;

public class WorkerDeadScript : MonoBehaviour
{

    public delegate void EventMethod(int index);

    public EventMethod eventMethod;

    [HideInInspector]
    public WorkerSpriteSet spriteSet;

    public Animator anim;

    public SpriteRenderer Hair;
    public SpriteRenderer Face;
    public SpriteRenderer Body;
    public SpriteRenderer RightUpArm;
    public SpriteRenderer RightDownArm;
    public SpriteRenderer LeftUpArm;
    public SpriteRenderer LeftDownArm;
    public SpriteRenderer RightUpLeg;
    public SpriteRenderer RightDownLeg;
    public SpriteRenderer LeftUpLeg;
    public SpriteRenderer LeftDownLeg;
    public SpriteRenderer Symbol;
    public SpriteRenderer Head;
    
    Sprite defaultFace;

    public Sprite headSprite;

    public void Init(WorkerModel model)
    {
    }

    /// <summary>
    /// Replaces any callback set earlier, so only the most recent method receives events.
    /// </summary>
    public void SetEventMethod(EventMethod method)
    {
        eventMethod = method;
    }

    /// <summary>
    /// Events that arrive before a callback is set are dropped silently.
    /// </summary>
    public void OnEventCalled(int i)
    {
        if (eventMethod != null)
            eventMethod.Invoke(i);
    }

    /// <summary>
    /// If no Face renderer is assigned, the call does nothing instead of throwing.
    /// </summary>
    public void SetFaceSprite(Sprite sprite)
    {
        if(Face != null)
        {
            Face.sprite = sprite;
        }
    }

    public void SetFaceSpriteDefault()
    {
        if (Face != null)
        {
            Face.sprite = defaultFace;
        }
    }

    /// <summary>
    /// Destroys the whole GameObject, not just this component, so the animation and its renderers
    /// go with it.
    /// </summary>
    public void DestroyObject()
    {
        Destroy(this.gameObject);
    }

    public void PlaySound(string src)
    {
        SoundEffectPlayer.PlayOnce(src, this.transform.position);
    }

    /// <summary>
    /// Swaps the sprite only when both the sprite and the renderer are set; otherwise the head
    /// keeps its current sprite.
    /// </summary>
    public void SetHeadSprite()
    {
        if(headSprite != null && Head != null)
        {
            Head.sprite = headSprite;
        }
            
    }
}
