/*
 * On entering the animator state, picks a random variation number and a random playback speed.
 */
using System;
using UnityEngine;

public class ElevatorState : StateMachineBehaviour {
	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
	{
		// The int Range excludes its max, so num is 1, 2 or 3.
		animator.SetInteger ("num", UnityEngine.Random.Range (1, 4));
		// The float Range is inclusive, so speed lies between 0.75 and 1.2.
		animator.speed = UnityEngine.Random.Range(0.75f, 1.2f);

	}

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 	{

	}

}
