/*
 * Clears the animator's Start bool whenever the attached state is entered.
 */
using UnityEngine;

public class GameStartBehaviorButton : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("Start", false);
    }
}
