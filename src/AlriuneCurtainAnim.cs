/*
 * Receives animator events for the curtain effect; only SoundMake acts, playing a one-shot sound
 * at this object's position, and every other callback is empty.
 */
using UnityEngine;

public class AlriuneCurtainAnim : MonoBehaviour, IAnimatorEventCalled
{
    public void AgentReset()
    {
    }

    public void AnimatorEventInit()
    {
    }

    public void AttackCalled(int i)
    {
    }

    public void AttackDamageTimeCalled()
    {
    }

    public void CreatureAnimCall(int i, CreatureBase script)
    {
    }

    public void OnCalled()
    {
    }

    public void OnCalled(int i)
    {
    }

    public void SimpleReset()
    {
    }

    public void SoundMake(string src)
    {
        SoundEffectPlayer.PlayOnce(src, transform.position);
    }
}
