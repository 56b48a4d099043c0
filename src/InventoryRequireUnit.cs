/*
 * Fills a requirement label with a stat name and a sized grade, or with the name alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryRequireUnit : MonoBehaviour
{
	public void SetText(string statType, string grade, int gradeFontSize = 30)
	{
		StatType.text = statType;
		Grade.text = grade;
		Grade.fontSize = gradeFontSize;
	}

	public void SetText(string statType)
	{
		StatType.text = statType;
		Grade.text = string.Empty;
		// Without a grade, the name moves to x 0 and keeps its y.
		this.StatType.rectTransform.anchoredPosition = new Vector2(0f, this.StatType.rectTransform.anchoredPosition.y);
	}

	public Text StatType;

	public Text Grade;
}
