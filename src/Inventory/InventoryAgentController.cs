/*
 * The agent panel of the inventory: the agent chosen in the department panels, with its grade and
 * the gear it wears. Choosing an agent tells the item slots (OnInventoryAgentChanged), which then
 * show which gear the agent may take.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Inventory
{
    public class InventoryAgentController : MonoBehaviour
    {
        public GameObject ActiveControl;
        public Text AgentName;
        public Text Grade;
        public Text WeaponName;
        public Text ArmorName;

        private AgentModel _currentAgent;

        public AgentModel CurrentAgent
        {
            get { return _currentAgent; }
        }

        /// <summary>
        /// Shows agent, or empties the panel for null.
        /// </summary>
        public void SetAgent(AgentModel agent)
        {
            _currentAgent = agent;
            ActiveControl.SetActive(agent != null);
            if (agent != null)
            {
                AgentName.text = agent.GetUnitName();
                Grade.text = AgentModel.GetLevelGradeText(agent);
                WeaponName.text = agent.Equipment.weapon == null ? string.Empty : agent.Equipment.weapon.metaInfo.Name;
                ArmorName.text = agent.Equipment.armor == null ? string.Empty : agent.Equipment.armor.metaInfo.Name;
            }
            Notice.instance.Send(NoticeName.OnInventoryAgentChanged, agent);
        }
    }
}
