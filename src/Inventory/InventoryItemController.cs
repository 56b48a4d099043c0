/*
 * The item list of the inventory: one slot per kind of gear of the open tab (weapons or armour),
 * holding every copy of that kind in stock, optionally only those of one grade (the rank buttons).
 * It gives and takes gear: a weapon or armour given to an agent replaces the one it wore, and a
 * copy worn by another agent is taken from that agent first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Inventory
{
    public class InventoryItemController : MonoBehaviour
    {
        private const string slotName = "InventorySlot";

        public RectTransform listParent;
        public InventorySlot slotPrefab;
        public InventoryAgentSlot ownerSlotPrefab;
        public Color NormalEquip = Color.white;
        public Color FailEqiup = Color.red;
        public List<InventoryRankButton> rankButtons = new List<InventoryRankButton>();

        /// <summary>
        /// One row for each kind of gear (by id), made when the kind is first shown and kept for it.
        /// </summary>
        private readonly Dictionary<int, InventorySlot> _slots = new Dictionary<int, InventorySlot>();
        private InventoryItemType _currentType = InventoryItemType.WEAPON;

        /// <summary>
        /// The grade shown alone (RiskLevel value), -1 for all.
        /// </summary>
        private int _sortLevel = -1;

        /// <summary>
        /// Writes a gear grade ("1" to "5") as its risk level, in that level's colour.
        /// </summary>
        public static void SetGradeText(string grade, Text text)
        {
            int value;
            if (!int.TryParse(grade, out value) || value < 1 || value > 5)
            {
                text.text = grade;
                return;
            }
            RiskLevel level = (RiskLevel)(value - 1);
            text.text = level.ToString();
            text.color = UIColorManager.instance.GetRiskColor(level);
        }

        /// <summary>
        /// Rebuilds the list from the stock.
        /// </summary>
        public void Init()
        {
            Dictionary<int, List<EquipmentModel>> kinds = new Dictionary<int, List<EquipmentModel>>();
            List<EquipmentTypeInfo> infos = new List<EquipmentTypeInfo>();
            foreach (EquipmentModel equipment in InventoryModel.Instance.GetAllEquipmentList())
            {
                EquipmentTypeInfo info = equipment.metaInfo;
                if (!IsShown(info))
                {
                    continue;
                }
                List<EquipmentModel> copies;
                if (!kinds.TryGetValue(info.id, out copies))
                {
                    copies = new List<EquipmentModel>();
                    kinds.Add(info.id, copies);
                    infos.Add(info);
                }
                copies.Add(equipment);
            }
            infos.Sort((a, b) => a.id.CompareTo(b.id));
            for (int i = 0; i < infos.Count; i++)
            {
                InventorySlot slot;
                if (!_slots.TryGetValue(infos[i].id, out slot))
                {
                    slot = Instantiate(slotPrefab, listParent);
                    slot.name = slotName + _slots.Count;
                    _slots.Add(infos[i].id, slot);
                }
                slot.transform.SetSiblingIndex(i);
                List<EquipmentModel> copies = kinds[infos[i].id];
                while (slot.ownerSlot.Count < copies.Count)
                {
                    InventoryAgentSlot owner = Instantiate(ownerSlotPrefab, slot.transform);
                    owner.name = "Owner" + slot.ownerSlot.Count;
                    slot.ownerSlot.Add(owner);
                    if (slot.Info != null)
                    {
                        // A row already set up wires only the owner slot it gains.
                        owner.AttachOnClickEvent(slot.OnClickAgentSlot);
                        owner.AttachNotice();
                        owner.SetInfo(slot);
                    }
                }
                slot.gameObject.SetActive(true);
                if (slot.Info == null)
                {
                    slot.SetModel(infos[i], copies);
                }
                else
                {
                    slot.UpdateList(copies);
                }
            }
            foreach (KeyValuePair<int, InventorySlot> row in _slots)
            {
                if (!kinds.ContainsKey(row.Key))
                {
                    row.Value.gameObject.SetActive(false);
                }
            }
        }

        public void OnClickTab(int type)
        {
            _currentType = (InventoryItemType)type;
            Init();
            Notice.instance.Send(NoticeName.OnChangeInventoryTap, new InventoryItemTypeObject(_currentType));
        }

        /// <summary>
        /// A rank button: shows only that grade, or all again when the grade was shown alone.
        /// </summary>
        public void OnClickSort(int riskLevel)
        {
            _sortLevel = _sortLevel == riskLevel ? -1 : riskLevel;
            foreach (InventoryRankButton button in rankButtons)
            {
                button.OnChangeButton(_sortLevel);
            }
            Init();
        }

        /// <summary>
        /// The player gave equipment to agent: a piece the agent already wears is taken off,
        /// anything else is put on if the agent meets its requirements.
        /// </summary>
        public void OnEquipAction(EquipmentModel equipment, AgentModel agent)
        {
            if (equipment == null || agent == null)
            {
                return;
            }
            if (equipment.owner == agent)
            {
                ForcelyRelaseEquipment(equipment, agent);
                return;
            }
            if (!equipment.CheckRequire(agent))
            {
                return;
            }
            AgentModel former = equipment.owner as AgentModel;
            if (former != null)
            {
                Release(equipment, former);
            }
            if (equipment is WeaponModel)
            {
                agent.SetWeapon((WeaponModel)equipment);
            }
            else if (equipment is ArmorModel)
            {
                agent.SetArmor((ArmorModel)equipment);
            }
            Refresh();
        }

        public void ForcelyRelaseEquipment(EquipmentModel equipment, AgentModel agent)
        {
            Release(equipment, agent);
            Refresh();
        }

        /// <summary>
        /// Paints the owner slots that show agent in color.
        /// </summary>
        public void CheckAgentContains(AgentModel agent, Color color)
        {
            foreach (InventorySlot slot in _slots.Values)
            {
                foreach (InventoryAgentSlot owner in slot.ownerSlot)
                {
                    if (agent != null && owner.Model == agent)
                    {
                        owner.SetTextureColor(color);
                    }
                }
            }
        }

        private bool IsShown(EquipmentTypeInfo info)
        {
            if (_currentType == InventoryItemType.WEAPON && info.type != EquipmentTypeInfo.EquipmentType.WEAPON)
            {
                return false;
            }
            if (_currentType == InventoryItemType.ARMOR && info.type != EquipmentTypeInfo.EquipmentType.ARMOR)
            {
                return false;
            }
            int grade;
            return _sortLevel < 0 || (int.TryParse(info.Grade, out grade) && grade - 1 == _sortLevel);
        }

        private static void Release(EquipmentModel equipment, AgentModel agent)
        {
            if (agent.Equipment.weapon == equipment)
            {
                agent.SetWeapon(null);
            }
            else if (agent.Equipment.armor == equipment)
            {
                agent.SetArmor(null);
            }
        }

        private void Refresh()
        {
            foreach (InventorySlot slot in _slots.Values)
            {
                if (slot.gameObject.activeSelf)
                {
                    slot.CheckOwner();
                }
            }
        }
    }
}
