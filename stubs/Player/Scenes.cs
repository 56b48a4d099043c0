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
            ["StoryV2"] = new[] { "ManualUI", "StoryUI,DayStoryPlayer" },
            // The story archive; no line of the game loads it by name, the player starts there.
            ["StoryViewer"] = new[] { "ManualUI", "AudioSource,StoryBgm", "StoryViewer" },
            ["Main"] = new[] { "Camera,CameraMover", "GameManager", "SefiraMapLayer", "CreatureLayer", "AgentLayer", "OfficerLayer", "RabbitLayer", "UIEffectManager", "EffectLayer", "ExplodeGutManager", "BackgroundLayer", "RandomEventLayer", "GameSceneController", "GameStatusUI.GameStatusUI", "EscapeUI", "Inventory.InventoryUI", "CommandWindow.CommandWindow", "LoadingMap", "MaxObservation" },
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
                    text = WindowBuilder.Part<UnityEngine.UI.Text>(screen.dayEndScene.transform, "Text" + i),
                    bg = WindowBuilder.Part<UnityEngine.UI.Image>(screen.dayEndScene.transform, "Back" + i).gameObject,
                }).ToArray();
                screen.storyEndScene.texts = Enumerable.Range(0, 9).Select(i => new StoryEndScene.TextObject
                {
                    text = WindowBuilder.Part<UnityEngine.UI.Text>(screen.storyEndScene.transform, "Text" + i),
                    index = i,
                }).ToArray();
                screen.titleEndScene.texts = Enumerable.Range(0, 9).Select(i => new TitleEndScene.TextObject
                {
                    text = WindowBuilder.Part<UnityEngine.UI.Text>(screen.titleEndScene.transform, "Text" + i),
                    index = i,
                }).ToArray();
            },
            ["StoryV2"] = () => StoryParts(UnityEngine.Object.FindObjectOfType<StoryUI>()),
            ["StoryViewer"] = () =>
            {
                var viewer = UnityEngine.Object.FindObjectOfType<StoryViewer>();
                // The archive's story screen is a whole canvas of its own, wired as a root is.
                UnityEngine.Object.Destroy(viewer.storyUI.gameObject);
                viewer.storyUI = (StoryUI)CreateRoot(typeof(StoryUI));
                WindowBuilder.Part<DayUnitButton>(viewer.transform, "DayTextUnit_Day")._interactable = true;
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
        };

        static bool buildingPrefab;
        static GameObject BuildPrefab(string path)
        {
            var entry = Prefabs.FirstOrDefault(p => p.Key.EndsWith("/") ? path.StartsWith(p.Key) : path == p.Key);
            if (entry.Key == null) return null;
            var go = Runtime.NewAsset(path.Substring(path.LastIndexOf('/') + 1));
            go.AddComponent<RectTransform>();
            buildingPrefab = true;
            try
            {
                foreach (var name in entry.Value.Split(','))
                {
                    var c = go.AddComponent(ComponentType(name));
                    Wire(c, 0);
                    if (RootParts.TryGetValue(c.GetType(), out var parts)) parts(c);
                }
            }
            finally { buildingPrefab = false; }
            return go;
        }

        /// <summary>The parts a root component's prefab holds that it reads as it wakes.</summary>
        static readonly Dictionary<Type, Action<Component>> RootParts = new Dictionary<Type, Action<Component>>
        {
            // The siren is an image.
            [typeof(UIEffectManager)] = c => ((UIEffectManager)c).Siren.AddComponent<UnityEngine.UI.Image>(),
            // The advisor's message text carries the outline its popup switches on and off.
            [typeof(GameStatusUI.GameStatusUI)] = c =>
                ((GameStatusUI.GameStatusUI)c).conversationController.messageText.gameObject.AddComponent<UnityEngine.UI.Outline>(),
            // The maximum observation's answer boxes with their hover overlays, and the check's texts.
            [typeof(MaxObservation)] = c =>
            {
                var observation = (MaxObservation)c;
                observation.selectBox.AddRange(WindowBuilder.Parts<UnityEngine.UI.Text>(observation.ProcessSetion.transform, "Select", 3));
                observation.SelectOverlay = WindowBuilder.Parts<UnityEngine.UI.Image>(observation.ProcessSetion.transform, "SelectOverlay", 3);
                observation.OverlayText = WindowBuilder.Parts<UnityEngine.UI.Text>(observation.CheckSection.transform, "CheckText", 3);
            },
            // The command window's four work buttons and its special work's, the list its agent slots
            // go in, and the gear texts of its suppression slot.
            [typeof(CommandWindow.CommandWindow)] = c =>
            {
                var window = (CommandWindow.CommandWindow)c;
                window.WorkButton = WindowBuilder.Parts<UnityEngine.UI.Button>(window.transform, "WorkButton", 5);
                window.SlotParent = WindowBuilder.Part<RectTransform>(window.transform, "SlotParent");
                WindowBuilder.Wire(window.SuppressSlotPrefab.equipment, window.SuppressSlotPrefab, 1);
            },
        };

        /// <summary>The story screen's leader list, speak log and the manual beside it.</summary>
        public static void StoryParts(StoryUI story)
        {
            story.sefiraInfoUI.targetLayout = WindowBuilder.Part<RectTransform>(story.sefiraInfoUI.transform, "Layout");
            WindowBuilder.Part<StorySefiraInfoItemUI>(story.sefiraInfoUI.transform, "infoItemPrefab");
            story.speakLogUI.gameObject.SetActive(false);
            story.speakLogUI.speakLogItemPrefab.AddComponent<RectTransform>();
            WindowBuilder.Part<StoryLogItemUI>(story.speakLogUI.transform, "speakLogItemPrefab");
            story.speakLogUI.speakLogLayout = WindowBuilder.Part<RectTransform>(story.speakLogUI.transform, "Layout");
            ManualParts(ManualUI.Instance);
            // A click on the dialogue box moves the story on.
            WindowBuilder.Part<UnityEngine.UI.Button>(story.transform, "dialogueUI").onClick.AddListener(story.OnClickDialogue);
        }

        /// <summary>The manual's slot prefabs and its main category's button.</summary>
        public static void ManualParts(ManualUI manual)
        {
            manual.mainCategorySlot.Add(WindowBuilder.Part<Manual.CategorySlot>(manual.transform, "MainCategory1"));
            foreach (var prefab in new[] { manual.subOjbect, manual.nodeObject, manual.textSlot, manual.labelSlot }) prefab.AddComponent<RectTransform>();
            WindowBuilder.Part<Manual.CategorySlot>(manual.transform, "subOjbect");
            WindowBuilder.Part<Manual.NodeCategorySlot>(manual.transform, "nodeObject");
            WindowBuilder.Part<Manual.ManualTextSlot>(manual.transform, "textSlot");
            WindowBuilder.Part<Manual.ManualLabel>(manual.transform, "labelSlot");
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
                RegisterDay(); RegisterGear(); RegisterTitle(); RegisterEvents();
            }
            Runtime.SceneBuilder = Build;
            Runtime.PrefabBuilder = BuildPrefab;
            UnityEngine.SceneManagement.SceneManager.BuildScenes = Roots.Keys.ToArray();
        }

        static bool registered;

        /// <summary>Adds root components to a scene (made, when missing, as an empty scene).</summary>
        static void AddRoots(string scene, params string[] roots) =>
            Roots[scene] = (Roots.TryGetValue(scene, out var had) ? had : new string[0]).Concat(roots).ToArray();

        /// <summary>Adds parts to a scene, set up after its roots and the parts already named.</summary>
        static void AddParts(string scene, Action parts) =>
            SceneParts[scene] = SceneParts.TryGetValue(scene, out var had) ? had + parts : parts;

        /// <summary>A part of an object: the child named name holding component T, made when missing.</summary>
        public static T Part<T>(Transform parent, string name) where T : Component => WindowBuilder.Part<T>(parent, name);

        /// <summary>count parts of type T named name0, name1...</summary>
        public static T[] Parts<T>(Transform parent, string name, int count) where T : Component => WindowBuilder.Parts<T>(parent, name, count);

        public static bool Build(string scene)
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
            Component c = null;
            foreach (var type in types)
            {
                c = go.AddComponent(type);
                Wire(c, 0);
                if (RootParts.TryGetValue(type, out var parts)) parts(c);
            }
            go.SetActive(true);
            return c;
        }

        const int MaxDepth = 2;
        static void Wire(object target, int depth)
        {
            for (var t = target.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Runtime.IsSerialized(f) || f.GetValue(target) != null) continue;
                    object v = Default(f.FieldType, target as Component, f.Name, depth);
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
                if (owner == null || depth >= MaxDepth || type.IsAbstract || type == typeof(Component) || type == typeof(Transform) || type == typeof(MonoBehaviour)) return null;
                var child = buildingPrefab ? Runtime.NewAsset(name) : new GameObject(name);
                child.transform.SetParent(owner.transform, false);
                // The loading screen's panels stand hidden in the scene until one is chosen.
                if (typeof(LoadingScene).IsAssignableFrom(type)) child.SetActive(false);
                if (type == typeof(GameObject)) return child;
                var c = type == typeof(RectTransform) ? child.AddComponent<RectTransform>() : child.AddComponent(type);
                Wire(c, depth + 1);
                return c;
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return null;
            if (type.IsClass && !type.IsAbstract && type.IsSerializable && type.Assembly == Game)
            {
                // As the engine's serializer does, a class with no parameterless constructor is made without one.
                var o = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
                if (depth < MaxDepth) Wire(o, depth + 1);
                return o;
            }
            return null;
        }
    }
}
