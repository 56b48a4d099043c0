/*
 * Keeps a single live inventory window that the other inventory controllers reach through the
 * static CurrentWindow, and routes equip and release requests from them to the item controller.
 * Awake replaces any earlier window and subscribes to two notices, which OnDestroy unsubscribes.
 * Start hides the window until CreateWindow reopens it, resetting the area panels, the item list
 * and the selected agent in that order. Escape closes the window except in tutorial mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Inventory
{
    public class InventoryUI : MonoBehaviour,IObserver
    {
        /// <summary>
        /// Awake sets this to the newest instance; CreateWindow reads it without a null check, so
        /// an instance must already have woken.
        /// </summary>
        private static InventoryUI _currentWindow;
        public AudioClipPlayer audioClipPlayer;
        public InventorySefiraController SefiraController;
        public InventoryItemController ItemController;
        public InventoryAgentController AgentController;
        private bool _isEnabled;
        public static InventoryUI CurrentWindow
        {
            get
            {
                return _currentWindow;
            }
        }

        public AgentModel CurrentSelectedAgent
        {
            get
            {
                return AgentController.CurrentAgent;
            } 
        }

        public bool IsEnabled 
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                // The flag and the GameObject's active state change together, so a hidden window
                // also stops running Update.
                _isEnabled = value;
                gameObject.SetActive(value);
            }
        }

        public static InventoryUI CreateWindow()
        {
            CurrentWindow.IsEnabled = true;
            CurrentWindow.SefiraController.Init();
            CurrentWindow.ItemController.Init();
            // The agent is cleared before OnOpenWindow resets the slot highlight, so a reopened
            // window starts with no agent selected.
            CurrentWindow.AgentController.SetAgent(null);
            CurrentWindow.SefiraController.OnOpenWindow();
            return CurrentWindow;
        }

        void Awake()
        {
            if(_currentWindow != null && _currentWindow.gameObject != null)
            {
                Destroy(_currentWindow.gameObject);
            }
            _currentWindow = this;
            Notice.instance.Observe(NoticeName.OnStageStart, this);
            Notice.instance.Observe(NoticeName.OnInitGameManager, this);
        }

        private void OnDestroy()
        {
            Notice.instance.Remove(NoticeName.OnStageStart, this);
            Notice.instance.Remove(NoticeName.OnInitGameManager, this);
        }

        // Use this for initialization
        void Start()
        {
            ItemController.Init();
            IsEnabled = false; 
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && GlobalGameManager.instance.gameMode != GameMode.TUTORIAL)
            {
                CloseWindow();
                return;
            }
        }

        public void CloseWindow()
        {
            IsEnabled = false;
        }

        public void OnClickEquipment(EquipmentModel equipment)
        {
            // The agent is read before the equip action and passed back to SetAgent afterwards, so
            // the agent panel is rebuilt for the same agent with their new gear.
            AgentModel agent = AgentController.CurrentAgent;
            ItemController.OnEquipAction(equipment, agent);
            audioClipPlayer.OnPlayInList(2);
            
            AgentController.SetAgent(agent);
        }

        public void ReleaseEquipment(EquipmentModel equipment,AgentModel agent)
        {
            ItemController.ForcelyRelaseEquipment(equipment, agent);
            
        }

        public void OnNotice(string notice, params object[] param)
        {
            if (notice == NoticeName.OnStageStart)
            {
                
            }
            if (notice == NoticeName.OnInitGameManager)
            {
                
            }
        }
    }
}
