/*
 * Department panel that stores the current Sefira, tints its fill, outline and name with that
 * department's colour, and shows up to five of its agents in the slots. SetAgentList reads
 * CurrentSefira, so SetSefira must run before it. AwakeAction attaches each slot's click handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Inventory
{
	[Serializable]
	public class InventorySefiraPanel
	{
		public Sefira CurrentSefira
		{
			get
			{
				return this._currentSefira;
			}
		}

		public void Init()
		{
			foreach (InventoryAgentSlot inventoryAgentSlot in this.slots)
			{
				// Every slot takes the colour from the current inventory window's Sefira
				// controller, not from this panel's Sefira.
				inventoryAgentSlot.SetTextureColor(InventoryUI.CurrentWindow.SefiraController.CurrentColor);
			}
		}

		public void AwakeAction()
		{
			foreach (InventoryAgentSlot inventoryAgentSlot in this.slots)
			{
				inventoryAgentSlot.AttachOnClickEvent(new InventoryAgentSlot.OnClickEvent(inventoryAgentSlot.OnClickSefiraController));
			}
		}

		public void SetSefira(Sefira current)
		{
			this._currentSefira = current;
			SefiraUIColor sefiraColor = UIColorManager.instance.GetSefiraColor(current);
			this.SefiraAreaFill.color = sefiraColor.imageColor;
			this.AreaNameText.color = sefiraColor.imageColor;
			// The Outline component is optional and is recoloured only when present.
			if (this.SefiraAreaFill.GetComponent<Outline>() != null)
			{
				this.SefiraAreaFill.GetComponent<Outline>().effectColor = sefiraColor.imageColor;
			}
			this.AreaNameText.text = LocalizeTextDataModel.instance.GetTextAppend(new string[]
			{
				current.name,
				"Name"
			});
			this.SetAgentList(sefiraColor);
		}

		public void SetAgentList(SefiraUIColor color)
		{
			List<AgentModel> agentList = this.CurrentSefira.agentList;
			int count = agentList.Count;
			// slots must hold at least five entries. Agents beyond the fifth get no slot, and
			// unused slots are hidden.
			for (int i = 0; i < 5; i++)
			{
				InventoryAgentSlot inventoryAgentSlot = this.slots[i];
				if (i < count)
				{
					inventoryAgentSlot.SetAgent(agentList[i]);
					inventoryAgentSlot.gameObject.SetActive(true);
				}
				else
				{
					inventoryAgentSlot.gameObject.SetActive(false);
				}
			}
		}

		private Sefira _currentSefira;

		public GameObject ActiveControl;

		public Image SefiraAreaFill;

		public Text AreaNameText;

		public List<InventoryAgentSlot> slots;
	}
}
