/*
 * Clears the Kill bool each time the attached animator state is entered.
 */
using UnityEngine;

public class SingingMahineBehaviour : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (animator.GetBool("Kill"))
		{
			animator.SetBool("Kill", value: false);
		}
	}
}
