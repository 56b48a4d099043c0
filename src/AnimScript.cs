/*
 * The base of the animation scripts that sit on a unit's animated object (CreatureAnimScript and
 * the creatures' own). It holds the object's Animator and a hit stop: while motionDelay runs the
 * animator is held, and once it has run out the animator plays at defaultSpeed again. Subclasses
 * that drive more than one animator restore those themselves in their FixedUpdate.
 */
using UnityEngine;

public class AnimScript : MonoBehaviour
{
    public Animator animator;

    /// <summary>
    /// Seconds the animation is still held; 0 or less when it plays.
    /// </summary>
    protected float motionDelay;

    /// <summary>
    /// The speed the animator plays at when it is not held.
    /// </summary>
    protected float defaultSpeed = 1f;

    protected virtual void FixedUpdate()
    {
        if (motionDelay <= 0f)
        {
            return;
        }
        motionDelay -= Time.fixedDeltaTime;
        if (motionDelay <= 0f && animator != null)
        {
            animator.speed = defaultSpeed;
        }
    }
}
