/*
 * The gear of an agent in a suppression slot: the names of its weapon and armour.
 */
using System;
using UnityEngine.UI;

namespace CommandWindow
{
    [Serializable]
    public class AgentEquipmentSlot
    {
        public Text WeaponName;
        public Text ArmorName;

        public void SetData(AgentModel agent)
        {
            if (WeaponName != null)
            {
                WeaponName.text = agent.Equipment.weapon == null ? string.Empty : agent.Equipment.weapon.metaInfo.Name;
            }
            if (ArmorName != null)
            {
                ArmorName.text = agent.Equipment.armor == null ? string.Empty : agent.Equipment.armor.metaInfo.Name;
            }
        }
    }
}
