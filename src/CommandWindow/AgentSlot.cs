/*
 * One agent in the command window's list. SetUI binds the agent; UpdateUI (called each frame by
 * the slots) refreshes its name and greys the slot out while the agent cannot take the window's
 * order. Clicking the slot (OnClick) gives the agent the order.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CommandWindow
{
    public class AgentSlot : MonoBehaviour, IPointerClickHandler
    {
        public Text AgentName;
        public Text WorkFilterText;
        public GameObject DisabledControl;

        private AgentModel _currentAgent;

        public AgentModel CurrentAgent
        {
            get { return _currentAgent; }
        }

        public virtual void SetUI(AgentModel agent)
        {
            _currentAgent = agent;
            UpdateUI();
        }

        public virtual void UpdateUI()
        {
            if (_currentAgent == null)
            {
                return;
            }
            if (AgentName != null)
            {
                AgentName.text = _currentAgent.GetUnitName();
            }
            if (DisabledControl != null && CommandWindow.CurrentWindow != null)
            {
                DisabledControl.SetActive(!CommandWindow.CurrentWindow.CanOrder(_currentAgent));
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick();
        }

        public void OnClick()
        {
            if (_currentAgent != null && CommandWindow.CurrentWindow != null)
            {
                CommandWindow.CurrentWindow.OnAgentSelected(_currentAgent);
            }
        }
    }
}
