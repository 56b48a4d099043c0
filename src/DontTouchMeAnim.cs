/*
 * Keeps the DontTouchMe script given to it; PlayAnimation logs and sets the Touch flag, which
 * nothing here clears.
 */
using UnityEngine;

public class DontTouchMeAnim : CreatureAnimScript
{
    DontTouchMe creatureScript;

    public void SetCreatureScript(DontTouchMe srt)
    {
        creatureScript = srt;
    }

    public void OnClickCreature()
    {

    }

    public void PlayAnimation()
    {
        UnityEngine.Debug.Log("PlayAnimation");
        animator.SetBool("Touch", true);
    }
}
