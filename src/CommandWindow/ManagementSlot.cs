/*
 * Fills a command-window agent slot for management work. SetUI writes the agent's four stat levels
 * into localized tooltips, SetCreature shows the normal or kit work panel based on the creature's
 * work type, and OnSelectWork passes the chosen skill to workData. Update calls UpdateUI every
 * frame, which re-feeds workData with the current agent and rechecks the selected skill.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace CommandWindow
{
	public class ManagementSlot : AgentSlot
	{
		public override void SetUI(AgentModel agent)
		{
			base.SetUI(agent);
			this.workData.SetData(agent);
			for (int i = 0; i < this.tooltips.Length; i++)
			{
				string text = LocalizeTextDataModel.instance.GetText(this.tooltips[i].ID);
				string text2 = "?";
				// The tooltip index fixes the stat: 0 is fortitude, 1 prudence, 2 temperance and 3
				// justice; any further tooltip shows "?".
				switch (i)
				{
					case 0:
						text2 = agent.fortitudeLevel.ToString();
						break;
					case 1:
						text2 = agent.prudenceLevel.ToString();
						break;
					case 2:
						text2 = agent.temperanceLevel.ToString();
						break;
					case 3:
						text2 = agent.justiceLevel.ToString();
						break;
					default:
						break;
				}
				// The localized text acts as a format string, and the level fills its first
				// placeholder.
				string text3 = string.Format(text, text2);
				this.tooltips[i].SetDynamicTooltip(text3);
			}
		}

		public void SetCreature(CreatureModel creature)
		{
			this.workData.SetCreature(creature);
			if (creature.metaInfo.creatureWorkType == CreatureWorkType.KIT)
			{
				this.normalWork.SetActive(false);
				this.kitWork.SetActive(true);
				return;
			}
			this.normalWork.SetActive(true);
			this.kitWork.SetActive(false);
		}

		public void OnSelectWork(SkillTypeInfo skill)
		{
			this.workData.SetCurrentWork(skill);
		}

		private void Update()
		{
			this.UpdateUI();
		}

		public override void UpdateUI()
		{
			base.UpdateUI();
			if (this.CurrentAgent != null)
			{
				this.workData.SetData(this.CurrentAgent);
			}
			this.workData.CheckCurrentSkill();
		}

		public WorkData workData;

		[Header("CreatureType")]
		public GameObject normalWork;

		public GameObject kitWork;

		[Header("Stat Level Tooltip")]
		public TooltipMouseOver[] tooltips;
	}
}
