/*
 * One row of the item list, holding every copy of one equipment type and a row of agent slots, one
 * per copy, that show who owns each copy. SetModel binds the type and its copies, wires each agent
 * slot's click to OnClickAgentSlot, then draws the name, grade, owners and requirements.
 * UpdateList swaps in a new copy list and redraws the owners. Clicks are checked against the
 * window's selected agent and turned into an equip, a swap or a forced release, all sent through
 * InventoryUI.CurrentWindow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Inventory
{
    public class InventorySlot : MonoBehaviour
    {

        [Header("Common")]
        public Text Grade;
        public Image Icon;
        public Text Name;
        public Button TooltipButton;
        [Space(10)]
        public List<InventoryAgentSlot> ownerSlot;
        public InventoryRequireLayout requireLayout;

        private EquipmentTypeInfo _info;
        public EquipmentTypeInfo Info
        {
            get
            {
                return _info;
            }
        }
        public RectTransform RectTransform
        {
            get
            {
                return GetComponent<RectTransform>();
            }
        }
        [System.NonSerialized]
        public List<EquipmentModel> equipments;

        [System.NonSerialized]
        public List<AgentModel> owners;

        public void Awake()
        {
        }

        public void SetModel(EquipmentTypeInfo info, List<EquipmentModel> items)
        {
            _info = info;
            equipments = items;
            foreach (InventoryAgentSlot slot in ownerSlot)
            {
                slot.AttachOnClickEvent(OnClickAgentSlot);
                slot.AttachNotice();
                slot.SetInfo(this);
            }
            UpdateUI();
            CheckOwner();
            RequireInit(info);
        }

        public void UpdateList(List<EquipmentModel> items)
        {
            equipments = items;
            CheckOwner();
            RequireInit(null);
        }

        public virtual void UpdateUI()
        {
            Name.text = Info.Name;
            InventoryItemController.SetGradeText(Info.Grade, Grade);
            ApplyPortrait();
        }

        /// <summary>
        /// A null info falls back to Info, so UpdateList reuses the type bound by SetModel.
        /// </summary>
        public virtual void RequireInit(EquipmentTypeInfo info = null)
        {
            foreach (InventoryAgentSlot slot in ownerSlot)
            {
                if (info == null)
                {
                    info = Info;
                }
                slot.SetRequireInfo(info);
            }

        }

        public virtual void ApplyPortrait()
        {
        }

        /// <summary>
        /// Finds the copy by the slot's agent, not by the slot's own position. GetAgentSlotIndex
        /// gives -1 when no slot shows that agent, and the list indexer then throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public EquipmentModel GetEquipmentModel(InventoryAgentSlot slot)
        {
            int index = GetAgentSlotIndex(slot.Model);
            return equipments[index];
        }

        public EquipmentModel GetDummyEquipmentModel()
        {
            return equipments[0];
        }

        public virtual void CheckOwner()
        {
            // owners holds only owners that are AgentModel, so owners.Count can be lower than the
            // number of copies that have some owner.
            List<AgentModel> ownerList = new List<AgentModel>();
            foreach (EquipmentModel equipment in equipments)
            {
                if (equipment.owner != null && equipment.owner is AgentModel)
                {
                    ownerList.Add(equipment.owner as AgentModel);
                }
            }
            owners = ownerList;
            int count = equipments.Count;
            // Slot i mirrors copy i. With 2 copies and 4 slots, slots 0 and 1 show their agent
            // owner or empty, and slots 2 and 3 are disabled. A copy whose owner is not an agent
            // shows as empty.
            for (int i = 0; i < ownerSlot.Count; i++)
            {
                InventoryAgentSlot slot = ownerSlot[i];

                if (i < count)
                {
                    slot.SetActive(true);
                    EquipmentModel equipment = equipments[i];

                    if(equipment.owner != null)
                    {
                        if(equipment.owner is AgentModel)
                        {
                            slot.SetAgent(equipment.owner as AgentModel);
                        }
                        else
                        {
                            slot.SetEmpty();
                        }
                    }
                    else
                    {
                        slot.SetEmpty();
                    }
                }
                else
                {
                    slot.SetDisabled();
                }
                slot.UpdateTexture();
            }
        }

        public virtual void OnClickAgentSlot(InventoryAgentSlot slot)
        {
            EquipmentModel owned = null;
            AgentModel target = slot.Model;
            AgentModel selected = InventoryUI.CurrentWindow.CurrentSelectedAgent;
            if (target != null)
            {
                // Suppose the selected agent already holds a copy of this type. Clicking their own
                // slot sends that copy to OnClickEquipment, and clicking another agent's slot
                // sends that agent's copy instead, unless it is the same copy. Any error in that
                // swap is logged and the click ends.
                if (CheckOwner(selected, out owned))
                {
                    if (selected == target)
                    {
                        InventoryUI.CurrentWindow.OnClickEquipment(owned);
                        return;
                    }
                    else
                    {
                        try
                        {
                            EquipmentModel toInvoke = equipments[GetAgentSlotIndex(target)];
                            if (owned == toInvoke)
                                return;
                            InventoryUI.CurrentWindow.OnClickEquipment(toInvoke);
                        }
                        catch (Exception err)
                        {
                            Debug.LogError(err);
                        }
                        return;
                    }
                }

                // If the clicked agent owns a copy, it is released by force and the click goes on
                // below to offer the copy behind that slot to the selected agent.
                if (CheckOwner(target, out owned))
                {
                    if (owned != null)
                    {
                        InventoryUI.CurrentWindow.ReleaseEquipment(owned, target);
                    }
                }
                else
                {
                    if (target == selected)
                    {
                        return;
                    }
                }
            }

            // The copy at the clicked slot's position goes to OnClickEquipment only when its
            // requirements pass for the selected agent.
            owned = equipments[ownerSlot.IndexOf(slot)];
            
            if (CheckRequire(owned, selected))
            {
                InventoryUI.CurrentWindow.OnClickEquipment(owned);
            }
            return;
            
            
        }

        /// <summary>
        /// Linear search over the slots: an agent shown in slot 2 of 4 gives 2, while no match
        /// leaves index at 4, equal to Count, which becomes -1.
        /// </summary>
        public int GetAgentSlotIndex(AgentModel agent)
        {
            int index = 0;
            foreach (InventoryAgentSlot slot in ownerSlot)
            {
                if (slot.Model == agent)
                {
                    break;
                }
                index++;
            }
            if (index == ownerSlot.Count)
            {
                index = -1;
            }
            return index;
        }

        public bool CheckRequire(EquipmentModel equipment, AgentModel target)
        {
            return equipment.CheckRequire(target); 
        }

        public bool CheckOwner(AgentModel target)
        {
            // Reads the owners list built by CheckOwner(), so it reflects ownership as of the last
            // CheckOwner call.
            return owners.Contains(target);
        }

        public bool CheckOwner(AgentModel target,out EquipmentModel owned)
        {
            if(CheckOwner(target) == true)
            {
                owned = GetOwnedEquipment(target);
                return true;
            }
            else
            {
                owned = null;
                return false;
            }
        }

        public EquipmentModel GetOwnedEquipment(AgentModel agent)
        {
            EquipmentModel equipment = null;

            foreach (EquipmentModel equip in equipments)
            {

                if (equip.owner == agent)
                {
                    equipment = equip;
                    break;
                }
            }
            return equipment;
        }

        public bool GetUnownedEquipment(out EquipmentModel equip)
        {
            // When every copy has an agent owner, nothing is free. Otherwise the first copy with
            // no owner at all is returned, and a copy held by a non-agent owner is never returned.
            if(owners.Count == equipments.Count)
            {
                equip = null;
                return false;
            }

            foreach(EquipmentModel equipment in equipments)
            {
                if(equipment.owner == null)
                {
                    equip = equipment;
                    return true;
                }
            }
            equip = null;
            return false;
        }

        public static int SortCompare(InventorySlot a, InventorySlot b)
        {
            return a.Info.id.CompareTo(b.Info.id);
        }

        private void LateUpdate()
        {
            foreach(InventoryAgentSlot slot in ownerSlot)
            {
                slot.UpdateTexture();
            }
        }
    }
}
