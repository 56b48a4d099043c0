/*
 * Drives the department panels of the inventory screen: it shows the opened departments of one
 * area (upper, middle or lower), sets up the area buttons, and tracks which agent slot is
 * highlighted as the selected staff member. Init draws the area DeployUI is currently on and
 * blocks clicks on areas with no opened department. OnClickMoveArea redraws for another area.
 * OnSelectAgent passes the chosen agent to the window's agent controller and recolours that
 * agent's entries through the item controller, toggling off when the same agent is picked twice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Inventory
{
    public class InventorySefiraController : MonoBehaviour
    {
        public Image CurrentAreaFill;
        public Text CurrentAreaText;
        public Button UpperArrow;
        public Button LowerArrow;
        public Button[] AreaMoveButton;

        [Header("SefiraSlots")]
        public List<InventorySefiraPanel> panels;
        public Color SelectedColor;
        public Color CurrentColor;
        
        private InventoryAgentSlot _currentSelected;
        private SefiraLevel _currentSefiraLevel;
        

        /// <summary>
        /// The middle area counts as opened once TIPERERTH1 is; the lower area counts once BINAH or
        /// CHOKHMAH is.
        /// </summary>
        bool IsMiddleAreaOpened
        {
            get
            {
                return SefiraManager.instance.IsOpened(SefiraEnum.TIPERERTH1);
            }
        }

        bool IsLowerAreaOpened
        {
            get
            {
                return SefiraManager.instance.IsOpened(SefiraEnum.BINAH) || SefiraManager.instance.IsOpened(SefiraEnum.CHOKHMAH);
            }
        }

        public void OnOpenWindow()
        {
            if (_currentSelected != null)
            {
                _currentSelected.SetTextureColor(CurrentColor);
                _currentSelected = null;
            }
        }

        public void Init()
        {
            SetSefiraPanel(DeployUI.instance.CurrentLevel);
            foreach (InventorySefiraPanel panel in panels)
            {
                panel.Init();
            }

            // Turning off raycastTarget makes a button ignore clicks without greying it out.
            // Button 0, the upper area, always takes clicks.
            if (IsMiddleAreaOpened == true)
            {
                AreaMoveButton[1].image.raycastTarget = true;
            }
            else
            {
                AreaMoveButton[1].image.raycastTarget = false;
            }
            if (IsLowerAreaOpened == true)
            {
                AreaMoveButton[2].image.raycastTarget = true;
            }
            else
            {
                AreaMoveButton[2].image.raycastTarget = false;
            }
            AreaMoveButton[0].image.raycastTarget = true;

        }


        public void SetSefiraPanel(SefiraLevel level)
        {
            _currentSefiraLevel = level;
            List<SefiraEnum> array = new List<SefiraEnum>();
            // CurrentColor is reloaded from the deploy colour set on every redraw, and deselected
            // slots fall back to it.
            CurrentColor = DeployUI.instance.DeployColorSet[0];
            if (level == SefiraLevel.UP)
            {
                foreach (SefiraEnum item in SefiraLevelData.Upper)
                {
                    if (SefiraManager.instance.IsOpened(item) == true)
                    {
                        array.Add(item);
                    }
                }
            }
            else if (level == SefiraLevel.MIDDILE)
            {
                foreach (SefiraEnum item in SefiraLevelData.Middle)
                {
                    if (SefiraManager.instance.IsOpened(item) == true)
                    {
                        array.Add(item);
                    }
                }
            }
            else
            {
                // Any level other than UP and MIDDILE draws the lower list, where DAAT is skipped
                // even when it is opened.
                foreach (SefiraEnum item in SefiraLevelData.Lower)
                {
                    if (SefiraManager.instance.IsOpened(item) == true)
                    {
                        if (item == SefiraEnum.DAAT)
                            continue;
                        array.Add(item);
                    }
                }
            }

            // Panels are filled in order and the rest are hidden: with 3 opened departments and 5
            // panels, panels 0 to 2 show them and panels 3 and 4 are turned off.
            for (int i = 0; i < panels.Count; i++)
            {
                InventorySefiraPanel panel = panels[i];

                if (i < array.Count)
                {
                    panel.SetSefira(SefiraManager.instance.GetSefira(array[i]));
                    panel.ActiveControl.SetActive(true);
                }
                else
                {
                    panel.ActiveControl.SetActive(false);
                }

            }

            // The button for the area now shown can't be pressed again. The other two stay
            // interactable even when their area is closed, so OnClickMoveArea checks that itself.
            switch (level)
            {
                case SefiraLevel.UP:
                    AreaMoveButton[0].interactable = false;
                    AreaMoveButton[1].interactable = true;
                    AreaMoveButton[2].interactable = true;
                    break;
                case SefiraLevel.MIDDILE:
                    AreaMoveButton[0].interactable = true;
                    AreaMoveButton[1].interactable = false;
                    AreaMoveButton[2].interactable = true;
                    break;
                case SefiraLevel.DOWN:
                    AreaMoveButton[0].interactable = true;
                    AreaMoveButton[1].interactable = true;
                    AreaMoveButton[2].interactable = false;
                    break;
            }



        }


        public void OnClickMoveArea(int i)
        {
            // The button index is cast straight to SefiraLevel, so it must follow the same UP,
            // MIDDILE, DOWN order as the buttons in SetSefiraPanel.
            SefiraLevel level = (SefiraLevel)i;
            if (level == SefiraLevel.MIDDILE && !IsMiddleAreaOpened)
                return;
            if (level == SefiraLevel.DOWN && !IsLowerAreaOpened)
                return;

            // Sound 5 plays only for an allowed area change; refused clicks return silently above.
            InventoryUI.CurrentWindow.audioClipPlayer.OnPlayInList(5);
            SetSefiraPanel(level);
        }


        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        void Awake()
        {
            foreach (InventorySefiraPanel panel in panels)
            {
                panel.AwakeAction();
            }
        }

        public void OnSelectAgent(InventoryAgentSlot slot)
        {
            // The previous slot is restored first. Its highlight returns to CurrentColor, and its
            // agent's item entries are recoloured with the agent's department colour, or with
            // CurrentColor when the agent has no department.
            if (_currentSelected != null)
            {
                _currentSelected.SetTextureColor(CurrentColor);
                if (_currentSelected.Model.GetCurrentSefira() != null)
                    InventoryUI.CurrentWindow.ItemController.CheckAgentContains(_currentSelected.Model, UIColorManager.instance.GetSefiraColor(_currentSelected.Model.GetCurrentSefira()).imageColor);
                else
                    InventoryUI.CurrentWindow.ItemController.CheckAgentContains(_currentSelected.Model, this.CurrentColor);
                // Clicking the agent who is already selected acts as a toggle that clears the
                // selection and empties the agent panel.
                if (_currentSelected.Model == slot.Model)
                {
                    InventoryUI.CurrentWindow.AgentController.SetAgent(null);
                    _currentSelected = null;
                    return;
                }
            }

            slot.SetTextureColor(this.SelectedColor);
            _currentSelected = slot;
            InventoryUI.CurrentWindow.AgentController.SetAgent(slot.Model);
            InventoryUI.CurrentWindow.ItemController.CheckAgentContains(slot.Model, SelectedColor);
        }
    }
}
