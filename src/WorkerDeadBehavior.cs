/*
 * Picks a random DeadType from 1 to 4 on entering the state, since integer Random.Range excludes
 * 5.
 */
using UnityEngine;

//Worker death animation
public class WorkerDeadBehavior : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger("DeadType", Random.Range(1, 5));
    }
}
