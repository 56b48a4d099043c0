/*
 * Sets the animator's Kill bool back to false whenever the owning state is entered, if it was
 * true.
 */
using UnityEngine;

public class MachineBehaviour : StateMachineBehaviour
{

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.GetBool("Kill"))
            animator.SetBool("Kill", false);
    }
}
