/*
 * Shows an agent's gear in a window row: the names of its weapon and armour and their grades.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [Serializable]
    public class AgentEquipmentSlot
    {
        public Text WeaponName;
        public Text WeaponGrade;
        public Text ArmorName;
        public Text ArmorGrade;

        public void SetData(AgentModel agent)
        {
            EquipmentModel weapon = agent.Equipment.weapon;
            EquipmentModel armor = agent.Equipment.armor;
            WeaponName.text = weapon == null ? string.Empty : weapon.metaInfo.Name;
            WeaponGrade.text = weapon == null ? string.Empty : weapon.metaInfo.Grade;
            ArmorName.text = armor == null ? string.Empty : armor.metaInfo.Name;
            ArmorGrade.text = armor == null ? string.Empty : armor.metaInfo.Grade;
        }
    }
}
