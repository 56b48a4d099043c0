/*
 * The protocol window that calls the rabbit team in: one slot per department, with its living
 * agents, officers and enemies (escaped creatures). The player picks the departments and confirms;
 * each picked department gets a squad (RabbitManager.CreateRabbitSquad). A squad's corridors are
 * tinted while it operates (ApplyFilter, under its sector) until the squad is cleared.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Rabbit
{
    public class RabbitProtocolWindow : MonoBehaviour
    {
        public class SefiraInfo
        {
            public int AgentCount;
            public int OfficerCount;
            public int EnermyCount;
        }

        /// <summary>
        /// The least open level of a department that can take a squad.
        /// </summary>
        public const int squadOpenLevel = 4;

        private static RabbitProtocolWindow _window;

        public static RabbitProtocolWindow Window
        {
            get { return _window; }
        }

        public GameObject ActiveControl;
        public Color NotAvailableColor = Color.gray;
        public List<RabbitProtocolSefiraSlot> slots = new List<RabbitProtocolSefiraSlot>();

        private readonly List<SefiraEnum> _selected = new List<SefiraEnum>();
        private readonly Dictionary<string, List<SefiraFilterMgr>> _filters = new Dictionary<string, List<SefiraFilterMgr>>();

        private void Awake()
        {
            _window = this;
            ActiveControl.SetActive(false);
        }

        private void OnDestroy()
        {
            if (_window == this)
            {
                _window = null;
            }
        }

        public void OpenWindow()
        {
            _selected.Clear();
            ActiveControl.SetActive(true);
            foreach (RabbitProtocolSefiraSlot slot in slots)
            {
                slot.Init(GetSlotState(slot.sefiraEnum));
                slot.OnOpenWindow();
                if (slot.state == SlotState.ACTIVATED)
                {
                    slot.UpdateData(GetSefiraInfo(slot.sefiraEnum));
                }
            }
        }

        public void CloseWindow()
        {
            ActiveControl.SetActive(false);
        }

        public static SlotState GetSlotState(SefiraEnum sefira)
        {
            if (sefira != SefiraEnum.KETHER && !SefiraManager.instance.IsOpened(sefira))
            {
                return SlotState.NOTOPENED;
            }
            if (sefira != SefiraEnum.KETHER && SefiraManager.instance.GetSefiraOpenLevel(sefira) < squadOpenLevel)
            {
                return SlotState.NOTAVAILABLE;
            }
            return SlotState.ACTIVATED;
        }

        public static SefiraInfo GetSefiraInfo(SefiraEnum sefiraEnum)
        {
            SefiraInfo info = new SefiraInfo();
            Sefira sefira = SefiraManager.instance.GetSefira(sefiraEnum);
            if (sefira == null)
            {
                return info;
            }
            info.AgentCount = sefira.agentList.FindAll(a => !a.IsDead()).Count;
            info.OfficerCount = sefira.officerList.FindAll(o => !o.IsDead()).Count;
            foreach (CreatureModel creature in CreatureManager.instance.GetCreatureList())
            {
                if (creature.sefira == sefira && creature.IsEscaped())
                {
                    info.EnermyCount++;
                }
            }
            return info;
        }

        /// <summary>
        /// A slot asks to change its selection (selected: whether it is selected now); returns
        /// whether it is selected after. A department that has a squad already cannot be picked.
        /// </summary>
        public bool OnTrySelectArea(SefiraEnum sefira, bool selected)
        {
            if (selected)
            {
                _selected.Remove(sefira);
                return false;
            }
            if (RabbitManager.instance.ExistsSquad(sefira) || GetSlotState(sefira) != SlotState.ACTIVATED)
            {
                return false;
            }
            _selected.Add(sefira);
            return true;
        }

        /// <summary>
        /// Sends a squad to every department picked.
        /// </summary>
        public void OnClickConfirm()
        {
            foreach (SefiraEnum sefira in _selected)
            {
                RabbitManager.instance.CreateRabbitSquad(sefira, int.MaxValue);
            }
            _selected.Clear();
            CloseWindow();
        }

        public void ApplyFilter(string sector, List<SefiraFilterMgr> filters)
        {
            List<SefiraFilterMgr> list;
            if (!_filters.TryGetValue(sector, out list))
            {
                list = new List<SefiraFilterMgr>();
                _filters.Add(sector, list);
            }
            list.AddRange(filters);
        }

        /// <summary>
        /// Takes away the tint of sector's corridors.
        /// </summary>
        public void ClearFilter(string sector)
        {
            List<SefiraFilterMgr> list;
            if (!_filters.TryGetValue(sector, out list))
            {
                return;
            }
            foreach (SefiraFilterMgr filter in list)
            {
                if (filter != null)
                {
                    Destroy(filter.gameObject);
                }
            }
            _filters.Remove(sector);
        }
    }
}
