/*
 * Animator state callback that logs on entering and leaving a state, and on exit writes a new
 * random value between 0 and 1 to the Atk float parameter.
 */
using UnityEngine;

public class FengYunAnimStateBehavior : StateMachineBehaviour {

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        Debug.Log("2");
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        base.OnStateExit(animator, stateInfo, layerIndex);
        animator.SetFloat("Atk", Random.Range(0.0f, 1.0f));
        Debug.Log("3");
    }
}
