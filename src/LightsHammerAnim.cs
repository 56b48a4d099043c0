/*
 * Forwards an integer to the animator's State parameter so logic code picks the state.
 */
using UnityEngine;

public class LightsHammerAnim : CreatureAnimScript
{
    public GameObject effect;

    public void SetState(int state)
    {
        animator.SetInteger("State", state);
    }
}
