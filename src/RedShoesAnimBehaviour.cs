/*
 * Clears both the Return and Found animator flags when a state is entered with Return set, so the
 * next pass starts with both false.
 */
using UnityEngine;

public class RedShoesAnimBehaviour : StateMachineBehaviour
{

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.GetBool("Return"))
        {
            animator.SetBool("Return", false);
            animator.SetBool("Found", false);
        }
    }
}
