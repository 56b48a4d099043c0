/*
 * Drives one department slot in the protocol window. Init sets what the slot shows from a
 * SlotState, UpdateData fills the agent, officer and enemy labels, and OnClick asks the window
 * whether the department may be picked. The selection lives in IsSelected, whose setter swaps the
 * default and selected frames and toggles the selected marker, so the visuals always follow the
 * flag. OnOpenWindow clears the selection each time the window opens.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Rabbit
{
    public class RabbitProtocolSefiraSlot : MonoBehaviour
    {
        public SefiraEnum sefiraEnum;
        public Text areaName;
        public Text agents;
        public Text officers;
        public Text enermys;
        public GameObject selectedObject;
        public Image _selectedFrame;
        public Image _defaultFrame;
        public Text _notAvailableText;

        private bool _isSelected;
        public SlotState state;

        /// <summary>
        /// Read from SefiraManager on every access rather than cached, so it always matches the
        /// manager's current entry for sefiraEnum.
        /// </summary>
        public Sefira Sefira
        {
            get
            {
                return SefiraManager.instance.GetSefira(sefiraEnum);
            }
        }
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            // Private, so only OnOpenWindow and OnClick change the selection.
            private set
            {
                _isSelected = value;
                if (_isSelected)
                {
                    _defaultFrame.enabled = false;
                    _selectedFrame.enabled = true;
                    selectedObject.SetActive(true);
                }
                else
                {
                    _defaultFrame.enabled = true;
                    _selectedFrame.enabled = false;
                    selectedObject.SetActive(false);
                }
            }
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        /// <summary>
        /// The area name is set before the switch, so even a NOTOPENED slot gets it before being
        /// hidden. States outside the three cases change nothing but the name and the stored state.
        /// </summary>
        public void Init(SlotState state)
        {
            var sefira = Sefira;
            this.state = state;
            areaName.text = LocalizeTextDataModel.instance.GetTextAppend(sefira.name, "Name");
            switch (state)
            {
                case SlotState.ACTIVATED:
                    gameObject.SetActive(true);
                    _notAvailableText.gameObject.SetActive(false);
                    _defaultFrame.color = Color.white;
                    agents.gameObject.SetActive(true);
                    officers.gameObject.SetActive(true);
                    enermys.gameObject.SetActive(true);
                    break;
                case SlotState.NOTAVAILABLE:
                    _notAvailableText.text = LocalizeTextDataModel.instance.GetText("Rabbit_SefiraSlot_LowLevel");
                    _notAvailableText.gameObject.SetActive(true);
                    agents.gameObject.SetActive(false);
                    officers.gameObject.SetActive(false);
                    enermys.gameObject.SetActive(false);
                    // RabbitProtocolWindow.Window must already exist when a NOTAVAILABLE slot is
                    // initialised, since the frame colour is read from it.
                    _defaultFrame.color = RabbitProtocolWindow.Window.NotAvailableColor;
                    break;
                case SlotState.NOTOPENED:
                    gameObject.SetActive(false);
                    break;
                default:
                    break;
            }
        }

        public void UpdateData(RabbitProtocolWindow.SefiraInfo list)
        {
            // The format is Key + Data
            agents.text = string.Format("{0} {1}{2}", LocalizeTextDataModel.instance.GetText("Rabbit_SefiraSlot_Agent"), list.AgentCount, string.Empty);
            officers.text = string.Format("{0} {1}{2}", LocalizeTextDataModel.instance.GetText("Rabbit_SefiraSlot_Officer"), list.OfficerCount, string.Empty);
            enermys.text = string.Format("{0} {1}{2}", LocalizeTextDataModel.instance.GetText("Rabbit_SefiraSlot_Enemy"), list.EnermyCount, string.Empty);
        }

        public void OnOpenWindow()
        {
            IsSelected = false;
        }
        public void OnClick()
        {
            // Clicks on NOTAVAILABLE or NOTOPENED slots are ignored.
            if (state != SlotState.ACTIVATED) return;
            // The window gets the current selection and returns the state the slot should now
            // have. Passing false and getting true selects it. A refusal returns the same value,
            // so nothing changes.
            var result = RabbitProtocolWindow.Window.OnTrySelectArea(sefiraEnum, IsSelected);
            // The setter, and its frame updates, run only when the state actually changes.
            if (IsSelected != result)
            {
                IsSelected = result;
            }
        }
    }
}
