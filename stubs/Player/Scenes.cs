// Stand-in for the engine's scene files: each scene the game loads is known only by the list of its
// root components. Building a scene makes one GameObject per root component, named after it, and
// gives the component what the engine's serializer gives a component of a scene: no null lists,
// arrays, curves or serializable classes, and a child object for each referenced component.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The boot scene: static data and the map load here, then the intro plays.</summary>
        public const string Boot = "Intro";

        public static readonly Dictionary<string, string[]> Roots = new Dictionary<string, string[]>
        {
            ["Intro"] = new[] { "GlobalGameManager", "GlobalAudioManager", "StartSceneRoot", "IntroPlayer" },
            ["PAXIntro"] = new[] { "IntroPlayer" },
            ["NewTitleScene"] = new[] { "Camera,TitleCameraAnim" },
            ["AlterTitleScene"] = new[] { "Camera,TitleCameraAnim" },
            ["StoryV2"] = new[] { "UIColorManager", "CursorManager", "ManualUI", "StoryUI,DayStoryPlayer", "EscapeUI" },
            // The story archive; no line of the game loads it by name, the player starts there.
            ["StoryViewer"] = new[] { "UIColorManager", "CursorManager", "ManualUI", "AudioSource,StoryBgm", "StoryViewer" },
            ["Main"] = new[] { "Camera,CameraMover", "UIColorManager", "IconManager", "CursorManager", "RectTransform,OverlayManager", "UnitMouseEventManager", "GameManager", "SefiraMapLayer", "CreatureLayer", "AgentLayer", "OfficerLayer", "RabbitLayer", "UIEffectManager", "EffectLayer", "ExplodeGutManager", "BackgroundLayer", "RandomEventLayer", "GameSceneController", "GameStatusUI.GameStatusUI", "EscapeUI", "Inventory.InventoryUI", "CommandWindow.CommandWindow", "LoadingMap", "MaxObservation", "RectTransform,ResultScreen", "RectTransform,Rabbit.RabbitProtocolWindow", "RectTransform,CreatureInfoWindow", "RectTransform,OptionUI", "RectTransform,AgentInfoWindow" },
            ["Credit"] = new[] { "Credit.CreditSceneController" },
        };

        /// <summary>
        /// The parts a scene's objects hold from their prefabs (slot and row prefabs, layouts),
        /// which the serializer's defaults don't give; set up after the roots, before their Start.
        /// </summary>
        public static readonly Dictionary<string, Action> SceneParts = new Dictionary<string, Action>
        {
            ["Intro"] = () =>
            {
                // The loading panels' lines: the day-end panel's seven, each on its background,
                // the story-end panel's eight and its status line, and the title-end panel's nine.
                var screen = GlobalGameManager.instance.loadingScreen;
                screen.dayEndScene.texts = Enumerable.Range(0, 7).Select(i => new DayEndScene.TextObject
                {
                    text = Part<UnityEngine.UI.Text>(screen.dayEndScene.transform, "Text" + i),
                    bg = Part<UnityEngine.UI.Image>(screen.dayEndScene.transform, "Back" + i).gameObject,
                }).ToArray();
                screen.storyEndScene.texts = Enumerable.Range(0, 9).Select(i => new StoryEndScene.TextObject
                {
                    text = Part<UnityEngine.UI.Text>(screen.storyEndScene.transform, "Text" + i),
                    index = i,
                }).ToArray();
                screen.titleEndScene.texts = Enumerable.Range(0, 9).Select(i => new TitleEndScene.TextObject
                {
                    text = Part<UnityEngine.UI.Text>(screen.titleEndScene.transform, "Text" + i),
                    index = i,
                }).ToArray();
            },
            ["StoryV2"] = () => StoryParts(UnityEngine.Object.FindObjectOfType<StoryUI>()),
            ["StoryViewer"] = () =>
            {
                var viewer = UnityEngine.Object.FindObjectOfType<StoryViewer>();
                // The archive's story screen is a whole canvas of its own, wired as a root is.
                UnityEngine.Object.DestroyImmediate(viewer.storyUI.gameObject);
                viewer.storyUI = (StoryUI)CreateRoot(typeof(StoryUI));
                Part<DayUnitButton>(viewer.transform, "DayTextUnit_Day")._interactable = true;
                StoryParts(viewer.storyUI);
            },
        };

        /// <summary>
        /// The prefabs whose components the game's code reads once it has loaded them, by resource
        /// path (a path ending in '/' stands for the whole folder): their root components, wired as
        /// a scene's are. Any other prefab is a blank placeholder.
        /// </summary>
        public static readonly Dictionary<string, string> Prefabs = new Dictionary<string, string>
        {
            ["Prefabs/StandingCGs/"] = "StoryStandingCGUI",
            ["Prefabs/UIComponent/Manual/ManualLabelText"] = "UI.Text",
            ["Prefabs/UIComponent/DeployAgentSlot"] = "DeployAgentSlot",
            ["Prefabs/UIComponent/FloatingPortrait"] = "FloatingPortraitScript",
            ["Prefabs/UIComponent/FloatingResearch"] = "ResearchPanel",
            ["Prefabs/Story/NextGuide"] = "Animator",
            ["Prefabs/Unit/RabbitUnit"] = "RabbitUnit",
            ["Prefabs/Effect/Bullet/"] = "GlobalBullet.GlobalBulletEffect",
            // A standing item's unit, and beside it the animation its script works with.
            ["Prefabs/StandingItem/"] = "StandingItemUnit",
            ["Prefabs/StandingItem/ChopLeg"] = "StandingItemUnit,ChopLegAnim",
            ["Prefabs/StandingItem/ChopLegA"] = "StandingItemUnit,ChopLegAnim",
            ["Prefabs/StandingItem/ChopLegB"] = "StandingItemUnit,ChopLegAnim",
            ["Prefabs/StandingItem/ChopLegC"] = "StandingItemUnit,ChopLegAnim",
            ["Prefabs/StandingItem/DaughterBugAnim"] = "StandingItemUnit,DaughterBugAnim",
            ["Prefabs/StandingItem/HordeOfBugs/MotherBug"] = "StandingItemUnit,MotherBugAnim",
            ["Prefabs/StandingItem/TastyBugs/GrandBug"] = "StandingItemUnit,GrandmaBugAnim",
            ["Prefabs/StandingItem/TastyBugs/TastyBug_A"] = "StandingItemUnit,TastyBugAnim",
            ["Prefabs/StandingItem/TastyBugs/TastyBug_B"] = "StandingItemUnit,TastyBugAnim",
            ["Prefabs/StandingItem/FloodRestTentacle_A"] = "StandingItemUnit,FloodRestTentacleAnim",
            ["Prefabs/StandingItem/FloodRestTentacle_B"] = "StandingItemUnit,FloodRestTentacleAnim",
            ["Prefabs/StandingItem/FloodRestTentacle_C"] = "StandingItemUnit,FloodRestTentacleAnim",
            ["Prefabs/StandingItem/BoomerCircus/CircusTent"] = "StandingItemUnit,CircusTentAnim",
            ["Prefabs/StandingItem/BoomerCircus/CircusBoomer"] = "StandingItemUnit,CircusBoomerAnim",
        };

        static bool buildingPrefab;
        static GameObject BuildPrefab(string path)
        {
            // The prefab's own entry, else its nearest folder's.
            var entry = Prefabs.Where(p => p.Key.EndsWith("/") ? path.StartsWith(p.Key) : path == p.Key).OrderByDescending(p => p.Key.EndsWith("/") ? p.Key.Length : int.MaxValue).FirstOrDefault();
            if (entry.Key == null) return null;
            return NewPrefab(path.Substring(path.LastIndexOf('/') + 1), entry.Value.Split(',').Select(ComponentType).ToArray()).gameObject;
        }

        /// <summary>A prefab asset named name carrying the components, wired with their parts as a prefab holds them
        /// (for a window's row or slot prefab); returns the last component.</summary>
        internal static Component NewPrefab(string name, params Type[] types)
        {
            var go = Runtime.NewAsset(name);
            go.AddComponent<RectTransform>();
            bool was = buildingPrefab;
            buildingPrefab = true;
            try { return AddWired(go, types); }
            finally { buildingPrefab = was; }
        }

        /// <summary>A prefab a field refers to: an asset carrying the components (wired, with their parts), in the
        /// place of the scene object the wiring gave the field.</summary>
        static T PrefabOf<T>(UnityEngine.Object wired, params Type[] others) where T : Component
        {
            var go = wired as GameObject ?? ((Component)wired).gameObject;
            string name = go.name;
            UnityEngine.Object.DestroyImmediate(go);
            var prefab = NewPrefab(name, others.Concat(new[] { typeof(T) }).ToArray());
            return prefab.GetComponent<T>();
        }

        /// <summary>Adds the components to go, each wired as a scene or prefab holds it, with its root parts.</summary>
        static Component AddWired(GameObject go, Type[] types, int depth = 0)
        {
            Component c = null;
            foreach (var type in types)
            {
                c = go.AddComponent(type);
                Wire(c, c, depth);
                // A component holds its own parts and those of the classes it extends.
                for (var t = type; t != null && t.Assembly == Game; t = t.BaseType)
                    if (RootParts.TryGetValue(t, out var parts)) parts(c);
            }
            return c;
        }

        /// <summary>The parts a root component's (or a prefab's component's) prefab holds that it reads as it wakes.</summary>
        static readonly Dictionary<Type, Action<Component>> RootParts = new Dictionary<Type, Action<Component>>
        {
            // The siren is an image.
            [typeof(UIEffectManager)] = c => ((UIEffectManager)c).Siren.AddComponent<UnityEngine.UI.Image>(),
            // The advisor's message text carries the outline its popup switches on and off.
            [typeof(GameStatusUI.GameStatusUI)] = c =>
                ((GameStatusUI.GameStatusUI)c).conversationController.messageText.gameObject.AddComponent<UnityEngine.UI.Outline>(),
            // A log's line prefab is a line of text.
            [typeof(LoggingScript)] = c =>
            {
                var log = (LoggingScript)c;
                if (!(log.item.transform is RectTransform)) log.item.AddComponent<RectTransform>();
                Part<LogItemScript>(log.transform, log.item.name);
            },
            // The windows' row and slot prefabs and the rows they hold.
            [typeof(ResultScreen)] = c => ((ResultScreen)c).agentSlotPrefab = PrefabOf<ResultScreenAgentSlot>(((ResultScreen)c).agentSlotPrefab),
            [typeof(ResultScreenAgentSlot)] = c =>
            {
                var slot = (ResultScreenAgentSlot)c;
                slot.oldStatTxt = Parts<UnityEngine.UI.Text>(slot.transform, "OldStat", 10);
                slot.newStatTxt = Parts<UnityEngine.UI.Text>(slot.transform, "NewStat", 10);
                slot.statChangedArrows = Parts<RectTransform>(slot.transform, "Arrow", 10).Select(t => t.gameObject).ToArray();
            },
            // The rabbit protocol's department slots (the two halves of Tiphereth share one), a click
            // picking one, and its confirm button, which sends the squads.
            [typeof(Rabbit.RabbitProtocolWindow)] = c =>
            {
                var window = (Rabbit.RabbitProtocolWindow)c;
                for (int i = 0; i <= (int)SefiraEnum.KETHER; i++)
                {
                    if ((SefiraEnum)i == SefiraEnum.TIPERERTH2) continue;
                    var slot = Part<Rabbit.RabbitProtocolSefiraSlot>(window.ActiveControl.transform, "Slot" + i);
                    slot.sefiraEnum = (SefiraEnum)i;
                    slot.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(slot.OnClick);
                    window.slots.Add(slot);
                }
                Part<UnityEngine.UI.Button>(window.ActiveControl.transform, "RabbitConfirmButton").onClick.AddListener(window.OnClickConfirm);
            },
            // The creature window's works (R, W, B, P), caretaking notes (each after the one before),
            // feeling states and defense rows.
            [typeof(CreatureInfoWindow)] = c =>
            {
                var window = (CreatureInfoWindow)c;
                var works = Parts<CreatureInfo.CreatureInfoWorkSlot>(window.workRoot.transform, "WorkSlot", 4);
                for (int i = 0; i < works.Length; i++) works[i].workType = (RwbpType)(i + 1);
                window.workRoot.workSlots.AddRange(works);
                var notes = window.caretakingRoot.slots;
                notes.AddRange(Parts<CreatureInfo.CreatureInfoCaretakingSlot>(window.caretakingRoot.scroll.transform, "CaretakingSlot", CreatureInfoWindow.caretakingSlotCount));
                for (int i = 1; i < notes.Count; i++) notes[i].PrevSlot = notes[i - 1];
                window.statRoot.slots.AddRange(Parts<CreatureInfo.CreatureInfoStatFeelingStateSlot>(window.statRoot.transform, "FeelingStateSlot", 3));
                window.escapeRoot.DefenseType = Parts<UnityEngine.UI.Text>(window.escapeRoot.transform, "DefenseType", 4);
                window.escapeRoot.DefenseFactor = Parts<UnityEngine.UI.Text>(window.escapeRoot.transform, "DefenseFactor", 4);
                // The sections it opens for a creature stand in its normal view, a tool creature's in its tool view.
                StandIn(window.normalRoot.transform, window.statRoot, window.escapeRoot, window.workRoot, window.caretakingRoot.scroll);
                StandIn(window.kitRoot.transform, window.kitStatRoot);
            },
            [typeof(CreatureInfo.CreatureInfoWorkSlot)] = c =>
                ((CreatureInfo.CreatureInfoWorkSlot)c).ProbText = Parts<UnityEngine.UI.Text>(c.transform, "Prob", CreatureInfo.CreatureInfoWorkSlot.levelCount),
            // The agent window's four stat levels, with its name, grade, health, mind and gear, in its normal view.
            [typeof(AgentInfoWindow)] = c =>
            {
                var window = (AgentInfoWindow)c;
                window.StatLevel = Parts<UnityEngine.UI.Text>(window.normalRoot.transform, "StatLevel", 4);
                StandIn(window.normalRoot.transform, window.AgentName, window.Grade, window.Hp, window.Mental, window.Weapon, window.Armor);
            },
            [typeof(ResearchWindow)] = c => ((ResearchWindow)c).panelPrefab = PrefabOf<ResearchPanel>(((ResearchWindow)c).panelPrefab),
            // A research panel's picture lies under its texts.
            [typeof(ResearchPanel)] = c => Part<UnityEngine.UI.Image>(c.transform, "Texture").transform.SetAsFirstSibling(),
            [typeof(Inventory.InventoryItemController)] = c =>
            {
                var items = (Inventory.InventoryItemController)c;
                items.slotPrefab = PrefabOf<Inventory.InventorySlot>(items.slotPrefab);
                items.ownerSlotPrefab = PrefabOf<Inventory.InventoryAgentSlot>(items.ownerSlotPrefab);
            },
            [typeof(Inventory.InventoryRequireLayout)] = c =>
                ((Inventory.InventoryRequireLayout)c).RequireUnits = Parts<InventoryRequireUnit>(((Inventory.InventoryRequireLayout)c).ActiveControl.transform, "Require", Inventory.InventoryRequireLayout.maxRequireCount),
            // The inventory's three area buttons, and a panel of five agent slots for each department of the largest area.
            [typeof(Inventory.InventorySefiraController)] = c =>
            {
                var sefiras = (Inventory.InventorySefiraController)c;
                sefiras.AreaMoveButton = Parts<UnityEngine.UI.Button>(c.transform, "AreaMoveButton", 3);
                foreach (var button in sefiras.AreaMoveButton) button.image = Part<UnityEngine.UI.Image>(c.transform, button.name);
                int count = Mathf.Max(SefiraLevelData.Upper.Length, SefiraLevelData.Middle.Length, SefiraLevelData.Lower.Length);
                for (int i = 0; i < count; i++)
                {
                    var root = Part<RectTransform>(c.transform, "SefiraPanel" + i);
                    var panel = new Inventory.InventorySefiraPanel { ActiveControl = root.gameObject };
                    Wire(panel, root, 1);
                    panel.slots.AddRange(Parts<Inventory.InventoryAgentSlot>(root, "AgentSlot", 5));
                    sefiras.panels.Add(panel);
                }
            },
            // The roulette's row prefab: an image with the worker's name.
            [typeof(RouletteWindow)] = c =>
                ((RouletteWindow)c).textItem = PrefabOf<RouletteItem>(((RouletteWindow)c).textItem, typeof(UnityEngine.UI.Image)).gameObject,
            // The narration's box is the text it writes.
            [typeof(NarrationDiagDisplay)] = c => c.gameObject.AddComponent<UnityEngine.UI.Text>(),
            // A standing item's animation, where its prefab carries one beside the unit, is the unit's.
            [typeof(StandingItemAnim)] = c =>
            {
                var unit = c.GetComponent<StandingItemUnit>();
                if (unit == null) return;
                if (unit.anim != null && unit.anim != c) UnityEngine.Object.DestroyImmediate(unit.anim.gameObject);
                unit.anim = (StandingItemAnim)c;
            },
            // The maximum observation's answer boxes with their hover overlays, a click on a box answering it;
            // the check's yes and no (CheckText0, CheckText1); the arrow, whose click turns the page.
            [typeof(MaxObservation)] = c =>
            {
                var observation = (MaxObservation)c;
                observation.normalColor = Color.white;
                observation.selectBox.AddRange(Parts<UnityEngine.UI.Text>(observation.ProcessSetion.transform, "Select", 3));
                for (int i = 0; i < observation.selectBox.Count; i++)
                {
                    int index = i;
                    observation.selectBox[i].gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => observation.Select(index));
                }
                observation.SelectOverlay = Parts<UnityEngine.UI.Image>(observation.ProcessSetion.transform, "SelectOverlay", 3);
                observation.OverlayText = Parts<UnityEngine.UI.Text>(observation.CheckSection.transform, "CheckText", 2);
                observation.OverlayText[0].gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(observation.OnCheckYes);
                observation.OverlayText[1].gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(observation.OnCheckNo);
                observation.arrow.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(observation.ProcessDesc);
                // The check, the pages and the arrow, the creature's number and the clock stand in Root, which shows only
                // while an observation is open; the page's text stands in the pages.
                StandIn(observation.Root.transform, observation.CheckSection.transform, observation.ProcessSetion.transform, observation.arrow.transform, observation.CreatureIndex, observation.CreatureSerialNumber, observation.CurrentTime);
                StandIn(observation.ProcessSetion.transform, observation.descTextBox);
            },
            // The command window's four work buttons and its special work's, and the list its agent slots go in (shown while
            // it is open), and the gear texts of its suppression slot.
            [typeof(CommandWindow.CommandWindow)] = c =>
            {
                var window = (CommandWindow.CommandWindow)c;
                window.WorkButton = Parts<UnityEngine.UI.Button>(window.ActiveControl.transform, "WorkButton", 5);
                window.SlotParent = Part<RectTransform>(window.ActiveControl.transform, "SlotParent");
                Wire(window.SuppressSlotPrefab.equipment, window.SuppressSlotPrefab, 1);
                // Its department bar's ten selectors, and the suppression region's attack-type marks (N, R, W, B, P)
                // and defense rows (R, W, B, P).
                var bar = window.SefiraController.ActiveControl.transform;
                window.SefiraController.SefiraColor.AddRange(Enumerable.Range(0, 10).Select(i =>
                {
                    var selector = Part<SefiraMovementUnit>(bar, "Sefira" + i);   // a click lists that department's agents
                    selector.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(selector.OnClick);
                    return selector.gameObject.AddComponent<UnityEngine.UI.Image>();
                }));
                var suppress = window.SuppressRegion;
                suppress.RWBPAttackType = Parts<RectTransform>(suppress.ActiveControl.transform, "AttackType", 5).Select(t => t.gameObject).ToArray();
                suppress.DefenseType = Parts<UnityEngine.UI.Text>(suppress.ActiveControl.transform, "DefenseType", 4);
                suppress.DefenseFactor = Parts<UnityEngine.UI.Text>(suppress.ActiveControl.transform, "DefenseFactor", 4);
                // Each region's texts and pictures stand in it: only the region shown holds the target's.
                var kit = window.KitRegion;
                foreach (var region in new[] { window.ManagementRegion, kit, suppress }) StandIn(region.ActiveControl.transform, region.TargetImage, region.TargetName);
                StandIn(kit.ActiveControl.transform, kit.CodeNo, kit.RiskLevel, kit.UseCountTitleText, kit.UseCountText, kit.ObserveLevelText, kit.ObserveLevelZeroImage);
                StandIn(suppress.ActiveControl.transform, suppress.CodeNo, suppress.Name, suppress.RiskLevel, suppress.Portrait);
                // The regions and the department bar (its arrows, name and frame) stand in the window, hidden as it closes.
                var areas = window.SefiraController;
                StandIn(window.ActiveControl.transform, window.ManagementRegion.ActiveControl.transform, kit.ActiveControl.transform, suppress.ActiveControl.transform, bar, areas.LeftArrow, areas.RightArrow, areas.AreaName, areas.FrameControl);
            },
        };

        /// <summary>The story screen's leader list, speak log and the manual beside it.</summary>
        internal static void StoryParts(StoryUI story)
        {
            story.sefiraInfoUI.targetLayout = Part<RectTransform>(story.sefiraInfoUI.transform, "Layout");
            Part<StorySefiraInfoItemUI>(story.sefiraInfoUI.transform, "infoItemPrefab");
            story.speakLogUI.gameObject.SetActive(false);
            story.speakLogUI.speakLogItemPrefab.AddComponent<RectTransform>();
            Part<StoryLogItemUI>(story.speakLogUI.transform, "speakLogItemPrefab");
            story.speakLogUI.speakLogLayout = Part<RectTransform>(story.speakLogUI.transform, "Layout");
            ManualParts(ManualUI.Instance);
            // A click on the dialogue box moves the story on.
            Part<UnityEngine.UI.Button>(story.transform, "dialogueUI").onClick.AddListener(story.OnClickDialogue);
            Part<UnityEngine.UI.Button>(story.dialogueUI.transform, "dialogueSkipUI").onClick.AddListener(story.OnClickSkip);
            // The ending's canvas (its movie) stands hidden until a story's ending command shows it.
            story.endingCanvas.gameObject.SetActive(false);
        }

        /// <summary>The manual's slot prefabs and its main category's button.</summary>
        public static void ManualParts(ManualUI manual)
        {
            manual.mainCategorySlot.Add(Part<Manual.CategorySlot>(manual.transform, "MainCategory1"));
            foreach (var prefab in new[] { manual.subOjbect, manual.nodeObject, manual.textSlot, manual.labelSlot }) prefab.AddComponent<RectTransform>();
            Part<Manual.CategorySlot>(manual.transform, "subOjbect");
            Part<Manual.NodeCategorySlot>(manual.transform, "nodeObject");
            Part<Manual.ManualTextSlot>(manual.transform, "textSlot");
            Part<Manual.ManualLabel>(manual.transform, "labelSlot");
            manual.labelSlot.AddComponent<UnityEngine.UI.VerticalLayoutGroup>();
        }

        static Assembly game;
        static Assembly Game => game ?? (game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp") ?? Assembly.Load("Assembly-CSharp"));

        /// <summary>A component type by name: the game's, else the engine's (e.g. "Camera", "UI.Text").</summary>
        static Type ComponentType(string name) => Game.GetType(name) ?? typeof(Camera).Assembly.GetType("UnityEngine." + name);

        /// <summary>Installs the scene table into the engine stand-in.</summary>
        public static void Install()
        {
            if (!registered)
            {
                registered = true;
                // Each part's scene objects, parts and prefabs stand in a file of its own (Scenes.*.cs).
                RegisterWindows(); RegisterDayWindows(); RegisterCreatures(); RegisterEffects();
                RegisterDay(); RegisterViews(); RegisterGear(); RegisterTitle(); RegisterEvents(); RegisterSound();
                RegisterCores();
                // The tutorial scenes are the day's scene with their steps: registered after the day's parts.
                RegisterTutorial();
            }
            Runtime.SceneBuilder = Build;
            Runtime.PrefabBuilder = BuildPrefab;
            // A scene loaded behind the loading screen comes once its panel has played; the old scene goes at once.
            Runtime.SceneLoadHeld = () => GlobalGameManager.instance != null && GlobalGameManager.instance.loadingScreen.isLoading && GlobalGameManager.instance.loadingScreen.currentLoadingScene.isLoading;
            UnityEngine.SceneManagement.SceneManager.BuildScenes = Roots.Keys.ToArray();
        }

        static bool registered;

        /// <summary>Adds root components to a scene (made, when missing, as an empty scene).</summary>
        static void AddRoots(string scene, params string[] roots) =>
            Roots[scene] = (Roots.TryGetValue(scene, out var had) ? had : new string[0]).Concat(roots).ToArray();

        /// <summary>Adds parts to a scene, set up after its roots and the parts already named.</summary>
        static void AddParts(string scene, Action parts) =>
            SceneParts[scene] = SceneParts.TryGetValue(scene, out var had) ? had + parts : parts;

        /// <summary>A part of an object: the child named name holding component T (wired, with its parts), made when missing.</summary>
        public static T Part<T>(Transform parent, string name) where T : Component
        {
            var child = parent.Find(name);
            GameObject go;
            if (child != null) go = child.gameObject;
            else
            {
                go = buildingPrefab ? Runtime.NewAsset(name) : new GameObject(name);
                go.AddComponent<RectTransform>();
                go.transform.SetParent(parent, false);
            }
            var component = go.GetComponent<T>();
            if (component != null) return component;
            // Woken only once its parts are there, as a scene's component is.
            bool active = go.activeSelf;
            go.SetActive(false);
            component = (T)AddWired(go, new[] { typeof(T) }, 1);
            go.SetActive(active);
            return component;
        }

        /// <summary>Puts the parts in the holder, where the code that shows and hides the holder expects them.</summary>
        static void StandIn(Transform holder, params Component[] parts)
        {
            foreach (var part in parts) part.transform.SetParent(holder, false);
        }

        /// <summary>count parts of type T named name0, name1...</summary>
        public static T[] Parts<T>(Transform parent, string name, int count) where T : Component =>
            Enumerable.Range(0, count).Select(i => Part<T>(parent, name + i)).ToArray();

        static bool Build(string scene)
        {
            if (!Roots.TryGetValue(scene, out var roots)) return false;
            foreach (var root in roots)
            {
                // "A,B" is one object carrying both components (e.g. the camera and its mover).
                var types = root.Split(',').Select(ComponentType).ToArray();
                if (types.Any(t => t == null)) { Debug.LogWarning("[Scene] root component " + root + " is not in the build"); continue; }
                CreateRoot(types);
            }
            if (SceneParts.TryGetValue(scene, out var parts)) parts();
            return true;
        }

        /// <summary>Makes a root object carrying the components, wired as a scene would hold them.</summary>
        public static Component CreateRoot(params Type[] types)
        {
            var go = new GameObject(types[types.Length - 1].Name);
            go.SetActive(false);
            if (types.Contains(typeof(Camera))) go.tag = "MainCamera";
            var c = AddWired(go, types);
            go.SetActive(true);
            return c;
        }

        /// <summary>
        /// Gives every serialized field of target that is still null what the engine's serializer gives it:
        /// empty strings, lists and arrays, curves, a new instance of a serializable class, and a child object of
        /// owner for a component or game object (to MaxDepth; a UI object's children are UI objects).
        /// </summary>
        const int MaxDepth = 4;
        static void Wire(object target, Component owner, int depth)
        {
            for (var t = target.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Runtime.IsSerialized(f) || f.GetValue(target) != null) continue;
                    object v = Default(f.FieldType, owner, f.Name, depth);
                    if (v != null) f.SetValue(target, v);
                }
        }

        static object Default(Type type, Component owner, string name, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(AnimationCurve)) return new AnimationCurve();
            if (type == typeof(Gradient)) return new Gradient();
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                // A field of the owner's own type links a sibling (the previous slot of a chain), which the scene sets.
                if (owner == null || depth >= MaxDepth || type.IsAbstract || type == typeof(Component) || type == typeof(Transform) || type == typeof(MonoBehaviour) || type == owner.GetType()) return null;
                var child = buildingPrefab ? Runtime.NewAsset(name) : new GameObject(name);
                if (owner.transform is RectTransform) child.AddComponent<RectTransform>();
                child.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject)) return child;
                if (type == typeof(RectTransform)) return child.GetComponent<RectTransform>() ?? child.AddComponent<RectTransform>();
                // Woken only once its parts are there; the loading screen's panels stand hidden until one is chosen.
                child.SetActive(false);
                var c = AddWired(child, new[] { type }, depth + 1);
                child.SetActive(!typeof(LoadingScene).IsAssignableFrom(type));
                return c;
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return null;
            if (type.IsClass && !type.IsAbstract && type.IsSerializable && type.Assembly == Game)
            {
                // As the engine's serializer does, a class with no parameterless constructor is made without one.
                var o = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
                if (depth < MaxDepth) Wire(o, owner, depth + 1);
                return o;
            }
            return null;
        }
    }
}
