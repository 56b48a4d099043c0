/*
 * On entering this animator state, clears the Work and Kill bools if they are set, and logs when
 * Kill was set.
 */
using UnityEngine;

public class OneBadBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.GetBool("Work"))
        {
            animator.SetBool("Work", false);
        }
        if (animator.GetBool("Kill"))
        {
            Debug.Log("adsfadfs");
            animator.SetBool("Kill", false);
        }
    }
}
