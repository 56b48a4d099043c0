/*
 * Hides every arrow in Arrows whenever this component is enabled, and again on any explicit Init
 * call.
 */
using UnityEngine;

public class ArrowManager : MonoBehaviour
{
	public void Init()
	{
		for (int i = 0; i < this.Arrows.Length; i++)
		{
			this.Arrows[i].SetActive(false);
		}
	}

	private void OnEnable()
	{
		this.Init();
	}

	public Arrow[] Arrows;
}
