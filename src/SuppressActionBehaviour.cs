/*
 * Resets the animator's SuppressAction integer to zero whenever a state using this behaviour is
 * entered, logging when it was nonzero.
 */
using UnityEngine;

public class SuppressActionBehaviour : StateMachineBehaviour {
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (animator.GetInteger("SuppressAction") != 0)
        {
            Debug.Log("SetParam to Zero");
            animator.SetInteger("SuppressAction", 0);
        }
	}
}
