/*
 * Holds a sefira and, on click, asks the current command window to move to it; the value is DUMMY
 * until SetSefira runs.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;

public class SefiraMovementUnit : MonoBehaviour
{
	public void SetSefira(SefiraEnum sefira)
	{
		this.currentSefira = sefira;
	}

	public void OnClick()
	{
		CommandWindow.CommandWindow.CurrentWindow.OnSefiraMove(this.currentSefira);
	}

	public SefiraEnum currentSefira = SefiraEnum.DUMMY;
}
