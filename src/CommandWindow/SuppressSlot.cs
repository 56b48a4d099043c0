/*
 * Fills a command-window agent slot for suppression work. SetUI shows the agent's equipment, a
 * localized filter label and one defense tooltip per damage type. Update refreshes only the
 * equipment every frame through UpdateUI.
 */
using System;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace CommandWindow
{
	public class SuppressSlot : AgentSlot
	{
		public override void SetUI(AgentModel agent)
		{
			base.SetUI(agent);
			this.equipment.SetData(agent);
			this.WorkFilterText.text = LocalizeTextDataModel.instance.GetText("AgentState_KitOrderManagement");
			for (int i = 0; i < this.tooltips.Length; i++)
			{
				string text = LocalizeTextDataModel.instance.GetText(this.tooltips[i].ID);
				// Tooltip i maps to RwbpType value i + 1, so the first tooltip reads type 1 and
				// enum value 0 is never requested.
				string defenseTypeText = this.GetDefenseTypeText(agent.defense, (RwbpType)(i + 1));
				string text2 = string.Format(text, defenseTypeText);
				this.tooltips[i].SetDynamicTooltip(text2);
			}
		}

		private void Update()
		{
			this.UpdateUI();
		}

		/// <summary>
		/// The per-frame refresh updates only the equipment, so the tooltips and filter label keep
		/// what SetUI last wrote.
		/// </summary>
		public override void UpdateUI()
		{
			base.UpdateUI();
			if (this.CurrentAgent != null)
			{
				this.equipment.SetData(this.CurrentAgent);
			}
		}

		private string GetDefenseTypeText(DefenseInfo def, RwbpType t)
		{
			DefenseInfo.Type defenseType = def.GetDefenseType(t);
			string text = "?";
			// Each defense type maps to one localization key, and any other type keeps "?".
			switch (defenseType)
			{
				case DefenseInfo.Type.IMMUNE:
					text = LocalizeTextDataModel.instance.GetText("DefenseType_Immune");
					break;
				case DefenseInfo.Type.RESISTANCE:
					text = LocalizeTextDataModel.instance.GetText("DefenseType_Resist");
					break;
				case DefenseInfo.Type.ENDURE:
					text = LocalizeTextDataModel.instance.GetText("DefenseType_Endure");
					break;
				case DefenseInfo.Type.WEAKNESS:
					text = LocalizeTextDataModel.instance.GetText("DefenseType_Weak");
					break;
				case DefenseInfo.Type.NONE:
					text = LocalizeTextDataModel.instance.GetText("DefenseType_None");
					break;
				case DefenseInfo.Type.SUPER_WEAKNESS:
					text = LocalizeTextDataModel.instance.GetText("DefenseType_SuperWeak");
					break;
			}
			return text;
		}

		public AgentEquipmentSlot equipment;

		[Header("Defense Tooltip")]
		public TooltipMouseOver[] tooltips;
	}
}
