/*
 * Each frame, shows the up and down arrows only when this content is taller than the viewport by
 * at least spacing, and hides each arrow near its end.
 */
using UnityEngine;

public class InventoryScrollArrowController : MonoBehaviour
{
	public RectTransform RectTr
	{
		get
		{
			return base.GetComponent<RectTransform>();
		}
	}

	public void Update()
	{
		// For example, content 500 high in a 300 viewport gives 200, so the lower arrow hides once
		// y passes 180.
		float num = this.RectTr.sizeDelta.y - this.ScrollRect.sizeDelta.y;
		if (num < this.spacing)
		{
			this.UpperArrow.gameObject.SetActive(false);
			this.LowerArrow.gameObject.SetActive(false);
			return;
		}
		float y = this.RectTr.anchoredPosition.y;
		if (y < this.spacing)
		{
			this.UpperArrow.gameObject.SetActive(false);
		}
		else
		{
			this.UpperArrow.gameObject.SetActive(true);
		}
		if (y > num - this.spacing)
		{
			this.LowerArrow.gameObject.SetActive(false);
			return;
		}
		this.LowerArrow.gameObject.SetActive(true);
	}

	public RectTransform ScrollRect;

	public GameObject UpperArrow;

	public GameObject LowerArrow;

	public float spacing = 20f;
}
