/*
 * Switches the pause menu arrow between a plain arrow and a day label. The label shows the
 * one-based day that retrying or loading the checkpoint leads to.
 */
using UnityEngine;
using UnityEngine.UI;

public class EscapeMenuArrowUI : MonoBehaviour
{
	public enum ArrowType
	{
		NORMAL,
		RETRY,
		CHECKPOINT
	}

	public GameObject normalArrowNode;

	public GameObject dayArrowNode;

	public Text dayText;

	public void UpdateArrow(ArrowType arrowType)
	{
		switch (arrowType)
		{
		case ArrowType.NORMAL:
			normalArrowNode.SetActive(value: true);
			dayArrowNode.SetActive(value: false);
			break;
		case ArrowType.RETRY:
			normalArrowNode.SetActive(value: false);
			dayArrowNode.SetActive(value: true);
			// PreLoadData gives a zero-based day, so 1 is added for display.
			dayText.text = "DAY " + (GlobalGameManager.instance.PreLoadData() + 1);
			break;
		case ArrowType.CHECKPOINT:
			normalArrowNode.SetActive(value: false);
			dayArrowNode.SetActive(value: true);
			// The checkpoint day comes back offset by 10000, which is removed before adding 1. A
			// stored 10004 shows as DAY 5.
			dayText.text = "DAY " + (GlobalGameManager.instance.LoadCheckPointDay() - 10000 + 1);
			break;
		}
	}
}
