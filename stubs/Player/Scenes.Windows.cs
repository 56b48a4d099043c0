// The stand-in player's scene table, part 11: the management day's windows (deployment, hiring, research, inventory).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterWindows()
        {
            // The preparation phase: the deployment window stands in Main, shown until its start button.
            AddRoots("Main", "AudioClipPlayer,DeployUI");
            RootParts[typeof(DeployUI)] = c => DeployParts((DeployUI)c);
            RootParts[typeof(Inventory.InventoryUI)] = c => InventoryParts((Inventory.InventoryUI)c);
            AddParts("Main", () =>
            {
                WindowPrefabs();
                // The spare list's hire and customize buttons call the agent window's handlers.
                var info = UnityEngine.Object.FindObjectOfType<AgentInfoWindow>() ?? (AgentInfoWindow)CreateRoot(typeof(AgentInfoWindow));
                CustomizingParts(info.customizingWindow);
                info.customizingWindow.Close();
                info.CloseWindow();
                var list = DeployUI.instance.agentList;
                list.HireButton.onClick.AddListener(info.OnClickHire);
                list.Customizing.onClick.AddListener(info.OnClickCustomize);
            });
        }

        /// <summary>The deployment window's canvas with the spare list, a panel for each department, the research window and the buttons.</summary>
        static void DeployParts(DeployUI deploy)
        {
            var canvas = deploy.canvas.transform;
            StandIn(canvas, deploy.agentList, deploy.sefiraList, deploy.researchWindow);
            var list = deploy.agentList;
            list.scroll.scrollRect = list.scrollRect;
            Part<Button>(canvas, "StartButton").onClick.AddListener(deploy.OnClickStartGame);
            Part<Button>(canvas, "InventoryButton").onClick.AddListener(() => Inventory.InventoryUI.CreateWindow());

            // Each department's panel takes dropped agents and holds maxAgentCount slots; its research button opens its researches.
            var research = deploy.researchWindow;
            foreach (var sefira in SefiraLevelData.Upper.Concat(SefiraLevelData.Middle).Concat(SefiraLevelData.Lower).Distinct())
            {
                var panel = Part<SefiraPanel>(deploy.sefiraList.transform, "SefiraPanel_" + sefira);
                panel.dropScript = OwnPart<Drop>(panel.dropScript, panel);
                panel.slots.AddRange(Parts<DeploySefiraAgentSlot>(panel.transform, "Slot", SefiraPanel.maxAgentCount));
                foreach (var slot in panel.slots)
                {
                    // The agent's grade, name and portrait are shown on the slot's character panel (hidden while empty or locked).
                    StandIn(slot.CharacterPanel, slot.ui.Grade, slot.ui.GradeText, slot.ui.AgentName, slot.ui.setter);
                    slot.dragScript = OwnDrag(slot.dragScript, slot);
                    On(slot.gameObject, EventTriggerType.PointerEnter, _ => slot.OnPointerEnter());
                    On(slot.gameObject, EventTriggerType.PointerExit, _ => slot.OnPointerExit());
                    On(slot.gameObject, EventTriggerType.PointerClick, slot.OnPointerClick);
                }
                deploy.sefiraList.sefiraPanels.Add(new DeploySefiraList.SefiraPanelData { script = panel, targetSefira = sefira });
                Part<Button>(panel.transform, "ResearchButton").onClick.AddListener(() =>
                {
                    research.gameObject.SetActive(true);
                    research.Init(sefira);
                });
            }

            // The research window: its panels, each dragged by itself onto the research slot, and the confirm button.
            for (int i = 0; i < ResearchWindow.maxPanelCount; i++)
            {
                var panel = Part<ResearchPanel>(research.panelParent, "ResearchPanel" + i);
                panel.dragScript = OwnDrag(panel.dragScript, panel);
                On(panel.gameObject, EventTriggerType.PointerEnter, _ => panel.OnPointerEnter());
                On(panel.gameObject, EventTriggerType.PointerExit, _ => panel.OnPointerExit());
                On(panel.gameObject, EventTriggerType.PointerClick, _ => panel.OnPointerClick());
                research.panels.Add(panel);
                panel.gameObject.SetActive(false);
            }
            research.dropTarget.containter = Part<Image>(research.dropTarget.transform, "Frame");
            research.dropTarget.highlightEffect = true;
            Part<Button>(research.transform, "ResearchConfirmButton").onClick.AddListener(() => research.OnClickConfirm());
            research.gameObject.SetActive(false);
        }

        /// <summary>The customizing window's four stat rows (grade, cost, points, minus and plus buttons), its look and confirm buttons.</summary>
        static void CustomizingParts(Customizing.CustomizingWindow window)
        {
            var stat = window.statUI;
            var rows = new[] { "R", "W", "B", "P" };
            var controllers = new[] { stat.RStat, stat.WStat, stat.BStat, stat.PStat };
            for (int i = 0; i < rows.Length; i++)
            {
                var row = controllers[i];
                row.GradeText = Named(row.GradeText, rows[i] + "Grade");
                row.CostText = Named(row.CostText, rows[i] + "Cost");
                row.PointText = Named(row.PointText, rows[i] + "Point");
                row.Minus = Named(row.Minus, rows[i] + "Minus");
                row.Plus = Named(row.Plus, rows[i] + "Plus");
            }
            Part<Button>(window.transform, "AppearanceButton").onClick.AddListener(window.OnClickAppearance);
            Part<Button>(window.transform, "HireConfirmButton").onClick.AddListener(() => window.OnClickConfirm());
        }

        /// <summary>The inventory's tabs (its area buttons and department panels are its sefira controller's parts).</summary>
        static void InventoryParts(Inventory.InventoryUI inventory)
        {
            var items = inventory.ItemController;
            Part<Button>(inventory.transform, "WeaponTab").onClick.AddListener(() => items.OnClickTab((int)Inventory.InventoryItemType.WEAPON));
            Part<Button>(inventory.transform, "ArmorTab").onClick.AddListener(() => items.OnClickTab((int)Inventory.InventoryItemType.ARMOR));
            // The chosen agent's name, grade and gear stand in its panel, hidden while no agent is chosen.
            var agent = inventory.AgentController;
            StandIn(agent.ActiveControl.transform, agent.AgentName, agent.Grade, agent.WeaponName, agent.ArmorName);
        }

        /// <summary>A component on the owner's own object in place of the child part the wiring made for it.</summary>
        static T OwnPart<T>(T made, Component owner) where T : Component
        {
            if (made != null && made.gameObject != owner.gameObject) UnityEngine.Object.DestroyImmediate(made.gameObject);
            return owner.GetComponent<T>() ?? owner.gameObject.AddComponent<T>();
        }

        /// <summary>The owner's own drag handle: a drag on the owner's object lifts what the owner gives.</summary>
        static Drag OwnDrag(Drag made, Component owner)
        {
            var drag = OwnPart(made, owner);
            drag.eventTarget = owner.gameObject;
            return drag;
        }

        /// <summary>
        /// The parts the deployment screen's prefabs hold once built: a spare card is dragged by itself.
        /// The prefab builder is wrapped once for each install of the scene table.
        /// </summary>
        static void WindowPrefabs()
        {
            if (Runtime.PrefabBuilder == (Func<string, GameObject>)WindowPrefab) return;
            builtPrefab = Runtime.PrefabBuilder;
            Runtime.PrefabBuilder = WindowPrefab;
        }

        static Func<string, GameObject> builtPrefab;

        static GameObject WindowPrefab(string path)
        {
            var go = builtPrefab(path);
            var card = go == null ? null : go.GetComponent<DeployAgentSlot>();
            if (card != null)
            {
                card.drag = OwnDrag(card.drag, card);
                Named(card.ui.setter, "CardPortrait").gameObject.AddComponent<CardPortraitEvents>();
            }
            return go;
        }

        /// <summary>
        /// The card prefab's portrait events, which a copy of the prefab keeps: pointing at the portrait
        /// shows the card's agent in the agent window, a click pins it.
        /// </summary>
        sealed class CardPortraitEvents : MonoBehaviour
        {
            void Awake()
            {
                var card = GetComponentInParent<DeployAgentSlot>();
                On(gameObject, EventTriggerType.PointerEnter, _ => card.OnEnterPortrait());
                On(gameObject, EventTriggerType.PointerExit, _ => card.OnExitPortrait());
                On(gameObject, EventTriggerType.PointerClick, _ => card.OnClickPortrait());
            }
        }

        /// <summary>An event of the object's trigger calls the handler, as a scene's event trigger does.</summary>
        static void On(GameObject go, EventTriggerType type, Action<BaseEventData> handler)
        {
            var trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddListener(d => handler(d));
            trigger.triggers.Add(entry);
        }

        /// <summary>A wired part under the name the input lines use for it.</summary>
        static T Named<T>(T part, string name) where T : Component
        {
            part.name = name;
            return part;
        }
    }
}
