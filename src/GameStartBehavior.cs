/*
 * Clears the animator's GameStart bool whenever the attached state is entered.
 */
using UnityEngine;

public class GameStartBehavior : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("GameStart", false);
    }
}
