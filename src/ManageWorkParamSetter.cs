/*
 * Each time the owning animator state is entered, every listed integer parameter gets a fresh
 * random value.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ManageWorkParamSetter : StateMachineBehaviour
{
	public List<RandomSettedParam> randomSettedParams;

	[System.Serializable]
	public class RandomSettedParam {
		public string name;
		public int range;
	}

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		foreach (RandomSettedParam a in randomSettedParams){
			// The upper bound is exclusive: range 3 gives 0, 1 or 2, and range 0 or 1 always gives
			// 0.
			animator.SetInteger (a.name, Random.Range (0, a.range));
		}
	}
}
