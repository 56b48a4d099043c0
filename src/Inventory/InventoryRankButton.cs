/*
 * Sort button for one risk level. Hovering highlights it unless it is selected, and clicking
 * toggles its selection and asks the controller to sort by its level. OnChangeButton highlights
 * the button matching the given index and resets all others.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Inventory
{
	public class InventoryRankButton : MonoBehaviour
	{
		public void Init()
		{
			Frame.color = NormalColor;
			Text.color = NormalColor;
			Black.gameObject.SetActive(true);
			IsSelected = false;
		}

		public void OnPointerEnter(BaseEventData bData)
		{
			if (IsSelected)
			{
				return;
			}
			SetAreaColor();
		}

		public void OnPointerExit(BaseEventData bData)
		{
			if (IsSelected)
			{
				return;
			}
			Init();
		}

		public void OnPointerClick(BaseEventData bData)
		{
			if (IsSelected)
			{
				// A second click on a selected button clears it, but the sort call below still
				// runs with the same level.
				Init();
			}
			else
			{
				IsSelected = true;
				Black.SetActive(false);
			}
			controller.OnClickSort((int)riskLevel);
		}

		public void OnChangeButton(int index)
		{
			if (index != (int)riskLevel)
			{
				Init();
				return;
			}
			SetAreaColor();
		}

		private void SetAreaColor()
		{
			Frame.color = AreaColor;
			Text.color = AreaColor;
		}

		public GameObject Black;

		public Image Frame;

		public Text Text;

		public Color AreaColor;

		public Color NormalColor;

		public RiskLevel riskLevel;

		public InventoryItemController controller;

		public bool IsSelected;
	}
}
