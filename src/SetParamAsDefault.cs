/*
 * Restores every bool, int and float parameter of an animator to its controller default whenever
 * the attached state is entered. Init must run first, to copy the defaults from
 * animator.parameters into list. OnStateEnter then writes them back, and calling it before Init
 * throws because list is still null.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetParamAsDefault : StateMachineBehaviour
{
	/// <summary>
	/// One copied parameter. Only the default field that matches type is filled.
	/// </summary>
	private class ParamItem
	{
		public string name;

		public int intdef;

		public bool booldef;

		public float floatdef;

		public AnimatorControllerParameterType type = AnimatorControllerParameterType.Bool;
	}

	private List<ParamItem> list;

	public void Init(Animator animator)
	{
		// Each call rebuilds the copy from scratch, so calling Init again does not duplicate
		// entries.
		list = new List<ParamItem>();
		AnimatorControllerParameter[] parameters = animator.parameters;
		for (int i = 0; i < parameters.Length; i++)
		{
			AnimatorControllerParameter animatorControllerParameter = parameters[i];
			ParamItem paramItem = new ParamItem();
			paramItem.name = animatorControllerParameter.name;
			paramItem.type = animatorControllerParameter.type;
			switch (animatorControllerParameter.type)
			{
			case AnimatorControllerParameterType.Bool:
				paramItem.booldef = animatorControllerParameter.defaultBool;
				break;
			case AnimatorControllerParameterType.Int:
				paramItem.intdef = animatorControllerParameter.defaultInt;
				break;
			case AnimatorControllerParameterType.Float:
				paramItem.floatdef = animatorControllerParameter.defaultFloat;
				break;
			// Trigger parameters have no default to store, so they are skipped and never reset.
			default:
				continue;
			}
			list.Add(paramItem);
		}
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		foreach (ParamItem item in list)
		{
			switch (item.type)
			{
			case AnimatorControllerParameterType.Bool:
				animator.SetBool(item.name, item.booldef);
				break;
			case AnimatorControllerParameterType.Int:
				animator.SetInteger(item.name, item.intdef);
				break;
			case AnimatorControllerParameterType.Float:
				animator.SetFloat(item.name, item.floatdef);
				break;
			}
		}
	}
}
