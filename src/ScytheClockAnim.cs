/*
 * Spins five clock needles once per physics step. SetScript only stores the logic object, and the
 * event callbacks have empty bodies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScytheClockAnim : CreatureAnimScript, IAnimatorEventCalled
{

    ScytheClock script;
    public List<Transform> needles;

    public void SetScript(ScytheClock sc)
    {
        script = sc;
    }

    public void OnCalled()
    {
    }

    public void OnCalled(int i)
    {
    }

    public void AgentReset()
    {
    }

    public void SimpleReset()
    {
    }

    public void AnimatorEventInit()
    {
    }
    public void CreatureAnimCall(int i, CreatureBase script)
    {
    }

    public void AttackCalled(int i)
    {
    }

    public void AttackDamageTimeCalled()
    {
    }

    public void SoundMake(string src)
    {
    }

    void FixedUpdate()
    {
        // Angles are degrees per fixed step, and needles needs at least five entries. Needle 0
        // turns 1 to 3 degrees per step, and needles 1 to 3 turn backwards at constant rates.
        needles[0].Rotate(0, 0, UnityEngine.Random.Range(1.0f,3.0f));
        needles[1].Rotate(0, 0, -0.1f);
        needles[2].Rotate(0, 0, -2f);
        needles[3].Rotate(0, 0, -10f);
        float rand = UnityEngine.Random.Range(0f, 8f);
        // Draws of 3 or less become zero, so needle 4 stays still on about three eighths of steps
        // and otherwise jumps 3 to 8 degrees.
        if(rand <= 3f)
        {
            rand = 0;
        }
        needles[4].Rotate(0, 0, rand);
    }
}
