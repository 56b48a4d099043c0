// The stand-in player's scene table, part 15: the tutorial scenes and the story archive's day buttons.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterTutorial()
        {
            // Each tutorial scene is the day's scene with the tutorial manager, which holds the steps
            // of the three scenes in a group each and shows the group of the scene being played.
            for (int step = 1; step <= 3; step++)
            {
                Roots["Tutorial_" + step] = Roots["Main"].Concat(new[] { "TutorialManager" }).ToArray();
                SceneParts["Tutorial_" + step] = SceneParts["Main"];
            }
            RootParts[typeof(TutorialManager)] = c => TutorialParts((TutorialManager)c);
            // The inventory's close button, the one way out of it in the tutorial (where Escape leaves it open).
            RootParts.TryGetValue(typeof(Inventory.InventoryUI), out var inventoryParts);
            RootParts[typeof(Inventory.InventoryUI)] = c =>
            {
                inventoryParts?.Invoke(c);
                Part<Button>(c.transform, "InventoryCloseButton").onClick.AddListener(((Inventory.InventoryUI)c).CloseWindow);
            };

            // The archive's day button prefab: its trigger hands the pointer's events to the button.
            AddParts("StoryViewer", () =>
                UnityEngine.Object.FindObjectOfType<StoryViewer>().DayTextUnit_Day.AddComponent<DayUnitEvents>());
        }

        /// <summary>The day button prefab's event trigger, which each copy of the prefab keeps.</summary>
        sealed class DayUnitEvents : MonoBehaviour
        {
            void Awake()
            {
                var button = GetComponent<DayUnitButton>();
                On(gameObject, EventTriggerType.PointerEnter, _ => button.OnPointerEnter());
                On(gameObject, EventTriggerType.PointerExit, _ => button.OnPointerExit());
                On(gameObject, EventTriggerType.PointerDown, _ => button.OnPointerPressed());
                On(gameObject, EventTriggerType.PointerUp, _ => button.OnPointerUp());
                On(gameObject, EventTriggerType.PointerClick, _ => button.OnClick());
            }
        }

        /// <summary>
        /// The tutorial manager's prefab: the pop-up offering the next scene and the quit prompt with their
        /// buttons, three arrows, and a group of steps for each scene (hidden until the manager shows one).
        /// </summary>
        static void TutorialParts(TutorialManager manager)
        {
            manager.popUp.AddComponent<Canvas>();
            Part<Button>(manager.popUp.transform, "PopUpYes").onClick.AddListener(manager.OnClickYes_PopUp);
            Part<Button>(manager.popUp.transform, "PopUpNo").onClick.AddListener(manager.OnClickNo_PopUp);
            Part<Button>(manager.escape.transform, "EscapeYes").onClick.AddListener(manager.OnClickYes_Escape);
            Part<Button>(manager.escape.transform, "EscapeNo").onClick.AddListener(manager.OnClickNo_Escape);
            manager.ArrowManager.Arrows = Parts<Arrow>(manager.ArrowManager.transform, "Arrow", 3);
            manager.tutorialObjs = Enumerable.Range(1, 3).Select(i =>
            {
                var group = Part<RectTransform>(manager.transform, "Tutorial" + i).gameObject;
                group.SetActive(false);
                return group;
            }).ToArray();
            StepsOfScene1(manager.tutorialObjs[0].transform);
            StepsOfScene2(manager.tutorialObjs[1].transform);
            StepsOfScene3(manager.tutorialObjs[2].transform);
        }

        /// <summary>A step of a scene's group, with its order, arrows (n) and the canvases it raises (canvases).</summary>
        static T Step<T>(Transform group, int arrows = 0, int canvases = 0, bool pause = true) where T : Tutorial =>
            (T)Step(typeof(T), group, arrows, canvases, pause);

        /// <summary>A step by its class's name (a class the game keeps to itself).</summary>
        static Tutorial Step(Type type, Transform group, int arrows = 0, int canvases = 0, bool pause = true)
        {
            int order = group.childCount;
            var go = Part<RectTransform>(group, "Step" + order).gameObject;
            go.SetActive(false);
            var step = (Tutorial)AddWired(go, new[] { type }, 1);
            go.SetActive(true);
            step.Order = order;
            step.ArrowTargets = new GameObject[arrows];
            step.ArrowDirections = new ArrowDirection[arrows];
            step.targetCanvas = new Canvas[canvases];
            // A step that waits on the day's play leaves the game running.
            if (!pause) step.pauseTimer = 0f;
            return step;
        }

        static void Say(Transform group, int count = 1, int arrows = 0)
        {
            for (int i = 0; i < count; i++) Step<ClickTutorial>(group, arrows);
        }

        /// <summary>The first scene: the camera, an agent, a work on the creature and its record.</summary>
        static void StepsOfScene1(Transform g)
        {
            Say(g, 2);
            Step<CameraMoveTutorial>(g, pause: false);
            Say(g);
            Step<SelectAgentTutorial>(g, 1);
            Say(g);
            Step<IsolateTutorial>(g, 1, 1);
            Step<WorkTutorial>(g);
            Step<WorkAllocateTutorial>(g, pause: false);
            Step<EnterWorkTutorial>(g, pause: false);
            Step<WorkTickTutorial>(g, 1, pause: false);
            Say(g);
            Step<WorkEndTutorial>(g, pause: false).isWorkTickTutorial = false;
            Say(g);
            Say(g, 2, 1);                                   // 14 and 15: the progress bar and the cubes
            Step<WorkCoolEndTutorial>(g, pause: false);
            Step<EncyclopediaTutorial>(g, 1, 1);
            Step<CreatureDescTutorial>(g);
            Step<EncyclopediaTutorial>(g).isActive = false;
            Say(g);
            Step<IsolateTutorial>(g, 1, 1);
            Step<WorkTutorial>(g);
            Step<WorkAllocateTutorial>(g, pause: false);
            Step<WorkTickTutorial>(g, pause: false).isFirst = false;
            Step<WorkEndTutorial>(g, pause: false).isWorkTickTutorial = false;
            Say(g);
            Step<EscapeUITutorial>(g);
            Say(g);
            Step<TimerForTutorial>(g);
            Say(g, 10);
            Say(g, 2, 1);                                   // 40 and 41: the room's overload
        }

        /// <summary>The second scene: hiring, research and gear before the day, the day's gear and its end.</summary>
        static void StepsOfScene2(Transform g)
        {
            Say(g);
            Step<HireButtonTutorial>(g);
            Step<HireReinforcementTutorial>(g);
            Step<ReinforceAcceptTutorial>(g);
            Step<DeployAgentTutorial>(g);
            Step<ResearchTutorial>(g);
            Step<ResearchAccepTutorial>(g);
            Step<InventoryButtonTutorial>(g);
            Step<InventoryTapTutorial>(g);
            Step<SelectAgentInInventoryTutorial>(g);
            Step<EquipTutorial>(g).type = EquipmentTypeInfo.EquipmentType.ARMOR;
            Step<InventoryTapTutorial>(g).type = Inventory.InventoryItemType.WEAPON;
            Step<EquipTutorial>(g).type = EquipmentTypeInfo.EquipmentType.WEAPON;
            Step<EquipAllTutorial>(g);
            Step<InventoryCloseTutorial>(g);
            Step<ManagementStartTutorial>(g);
            Say(g);
            Step<MakeEgoTutorial>(g, pause: false);
            Step(ComponentType("DayCompleteTutorial"), g, pause: false);
            Step<NextDayTutorial>(g);
            Step<NextDayAcceptTutorial>(g);
        }

        /// <summary>The third scene: the creature's escape and its suppression, a panic and the recall.</summary>
        static void StepsOfScene3(Transform g)
        {
            Say(g);
            Say(g, 1, 1);                                   // 1: the room's counter
            Step<ZoomTutorial>(g, pause: false);
            Step<EncyclopediaOpenTutorial>(g).targetArea = UnityEngine.Object.FindObjectOfType<CreatureInfoWindow>()?.statRoot;
            Step<IsolateTutorial>(g, 1, 1);
            Step<WorkTutorial>(g).targetWork = 4;
            Step<WorkAllocateTutorial>(g, pause: false);
            Step<WorkEndTutorial>(g, pause: false).isWorkTickTutorial = false;
            Step<CreatureEscapeTutorial>(g, 1, pause: false);
            Step<SelectAgentsTutorial>(g, 3);
            Step<ClickEscapedCreatureTutorial>(g, 2, 1);
            Step<SuppressClickCommandTutorial>(g, 1);
            Step<SuppressCommandTutorial>(g);
            // The worked agent met it at its door; the horror heard here is that of the agents sent at it.
            Step<EncounterCreatureTutorial>(g, pause: false);
            Step<AgentAttackTutorial>(g, 1, pause: false);
            Step<SuppressCreatureTutorial>(g, 1, pause: false);
            Step<PanicAgentMoveTutorial>(g, pause: false);
            Step<ClickPanickedAgentTutorial>(g, 1);
            Step<SuppressPanicCommandTutorial>(g, pause: false);
            Step<PanicReturnTutorial>(g, pause: false);
            Step<ClickRecallTutorial>(g, 1, 1);
            Step<AgentMoveEndTutorial>(g, pause: false).TargetSefira = SefiraEnum.MALKUT;
            Step(ComponentType("AgentMoveCommandTutorial"), g, 1);
            Say(g);
        }
    }
}
