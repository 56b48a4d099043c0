// The stand-in player's scene table, part 11: the day's other windows (info windows, roulette, bullets, escape menu, options, manual).
using System;
using System.Linq;
using CreatureInfo;
using GlobalBullet;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterDayWindows()
        {
            // The interface's input and its helpers, the roulette, the manager's bullets, the manual
            // and the music its volume sliders read.
            AddRoots("Main", "EventSystems.EventSystem", "UIActivateManager", "OverlappedUIManager", "RouletteWindow", "GlobalBullet.GlobalBulletWindow", "ManualUI", "BgmManager");
            // A special attack's row in the creature's record.
            Prefabs["Prefabs/UIComponent/CreatureInfo/DamageSlot"] = "CreatureInfo.CreatureInfoEscapePatternSlot";
            // The roulette's row (a worker's name on an image, a row's height high, the name turning from white
            // to red when chosen), kept out of the strip as a prefab; its canvas, seen by the interface camera,
            // with the marker its choice is read under; its buttons; the spin's run-up, loop, slowing and snap.
            RootParts[typeof(RouletteWindow)] = c =>
            {
                var roulette = (RouletteWindow)c;
                Part<Image>(roulette.panel, "textItem");
                var row = Part<RouletteItem>(roulette.panel, "textItem");
                row.rect.sizeDelta = new Vector2(400f, roulette.unitRectHeight);
                row.startColor = Color.white;
                row.selectedColor = Color.red;
                roulette.textItem = row.gameObject;
                roulette.textItem.transform.SetParent(null, false);
                // Its animator is on its own object, which hears the animator's events, and runs while the day is paused.
                UnityEngine.Object.DestroyImmediate(roulette.anim.gameObject);
                roulette.anim = roulette.gameObject.AddComponent<Animator>();
                roulette.anim.updateMode = AnimatorUpdateMode.UnscaledTime;
                roulette.prewarm = 0.5f;
                roulette.loopRange = new Vector2(1f, 2f);
                roulette.loopSpeedRange = new Vector2(20f, 40f);
                roulette.stopTime = new Vector2(0.5f, 1f);
                roulette.endTime = 1f;
                roulette.findingSpeed = new Vector2(10f, 2f);
                var canvas = roulette.gameObject.AddComponent<Canvas>();
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.worldCamera = UIActivateManager.instance.UICamera;
                roulette.gameObject.AddComponent<GraphicRaycaster>();
                roulette.raycastObject.AddComponent<RectTransform>();
                // The strip, its marker, the title and the buttons stand in integrate, which shows only while a roulette is open.
                StandIn(roulette.integrate.transform, roulette.scrollArea, roulette.panel, roulette.raycastObject.transform, roulette.currentIndexDisplay_Debug, roulette.title, roulette.ConfirmButton, roulette.CancelButton);
                roulette.ConfirmButton.onClick.AddListener(roulette.OnClickConfirm);
                roulette.CancelButton.onClick.AddListener(roulette.OnClickCancel);
            };
            // The codex's slot prefab (CodexSlot), whose pointer events go to its slot.
            RootParts[typeof(CreatureInfoCodex)] = c =>
            {
                var codex = (CreatureInfoCodex)c;
                codex.slotPrefab.name = "CodexSlot";
                codex.slotPrefab = PrefabOf<CreatureInfoCodexSlot>(codex.slotPrefab, typeof(CodexSlotTrigger));
            };
            // A button for each bullet (named after it) and the count of those left.
            RootParts[typeof(GlobalBulletWindow)] = c =>
            {
                var bullets = (GlobalBulletWindow)c;
                foreach (GlobalBulletType type in Enum.GetValues(typeof(GlobalBulletType)))
                    if (type != GlobalBulletType.NONE)
                        Part<Button>(bullets.transform, "Bullet" + type).onClick.AddListener(() => bullets.SelectBullet(type));
            };
            AddParts("Main", () =>
            {
                ManualParts(ManualUI.Instance);
                // The manual's lists, page and texts stand in its window, which its controller shows and hides.
                var manual = ManualUI.Instance;
                foreach (var part in manual.transform.Cast<Transform>().ToList())
                    if (part != manual.rootCanvas.transform && part != manual.controller.transform) part.SetParent(manual.controller.transform, false);
                // The background behind the windows: a click on it closes them.
                var background = new UnityEngine.EventSystems.EventTrigger.Entry { eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick };
                background.callback.AddListener(UIActivateManager.instance.OnClickBackGround);
                Part<UnityEngine.EventSystems.EventTrigger>(UIActivateManager.instance.transform, "Background").triggers.Add(background);
                // Units under the pointer and the selected agent's window.
                _ = UnitMouseEventManager.instance;
                // The codex stands in the creature's record, whose sounds its slots play.
                Part<CreatureInfoCodex>(CreatureInfoWindow.CurrentWindow.transform, "CreatureInfoCodex");
                RecordParts(CreatureInfoWindow.CurrentWindow);
                Notice.instance.Observe(NoticeName.OnInitGameManager, RoomNameAreas.instance);
                Notice.instance.Observe(NoticeName.OnStageStart, RoomNameAreas.instance);
                EscapeParts(EscapeUI.instance);
                OptionParts(OptionUI.Instance);
            });
            // The story screen's option button opens the manual (in the day's story and in the archive).
            AddParts("StoryV2", () => StoryOptionParts(UnityEngine.Object.FindObjectOfType<StoryUI>().optionUI));
            AddParts("StoryV2", () => EscapeParts(EscapeUI.instance));
            AddParts("StoryViewer", () => StoryOptionParts(UnityEngine.Object.FindObjectOfType<StoryViewer>().storyUI.optionUI));
        }

        /// <summary>The event trigger of the codex's slot prefab: in each copy, pointing, clicking and leaving go to its own slot.</summary>
        sealed class CodexSlotTrigger : MonoBehaviour, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerClickHandler, UnityEngine.EventSystems.IPointerExitHandler
        {
            public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData data) => GetComponent<CreatureInfoCodexSlot>().OnPointerEnter();
            public void OnPointerClick(UnityEngine.EventSystems.PointerEventData data) => GetComponent<CreatureInfoCodexSlot>().OnPointerClick();
            public void OnPointerExit(UnityEngine.EventSystems.PointerEventData data) => GetComponent<CreatureInfoCodexSlot>().OnPointerExit();
        }

        static void StoryOptionParts(StoryOptionUI options) => options.OptionButton.onClick.AddListener(options.OnClickOption);

        /// <summary>The creature record's sections: a click on a closed section's area buys it.</summary>
        static void RecordParts(CreatureInfoWindow record)
        {
            foreach (var area in record.GetComponentsInChildren<CreatureInfoOpenArea>(true))
                if (area.GetComponent<Button>() == null) area.gameObject.AddComponent<Button>().onClick.AddListener(area.OnClick);
            record.CloseWindow();
        }

        /// <summary>
        /// A room's name area, which its prefab holds (a click on it opens the creature's record):
        /// given to the rooms the creature layer has just made for the day.
        /// </summary>
        class RoomNameAreas : IObserver
        {
            public static readonly RoomNameAreas instance = new RoomNameAreas();
            public void OnNotice(string notice, params object[] param)
            {
                foreach (var room in UnityEngine.Object.FindObjectsOfType<IsolateRoom>())
                    if (room.ClickNameArea == null) room.ClickNameArea = Part<Canvas>(room.transform, "ClickNameArea");
            }
        }

        /// <summary>The escape menu's buttons, and the manual's beside them.</summary>
        static void EscapeParts(EscapeUI escape)
        {
            var menu = escape.ActiveControl.transform;
            Part<Button>(menu, "ContinueButton").onClick.AddListener(escape.OnClickContinue);
            Part<Button>(menu, "OptionButton").onClick.AddListener(escape.OnClickOption);
            Part<Button>(menu, "RestartButton").onClick.AddListener(escape.OnClickRestart);
            Part<Button>(menu, "TitleButton").onClick.AddListener(escape.OnClickTitle);
            Part<Button>(menu, "QuitButton").onClick.AddListener(escape.OnClickQuit);
            Part<Button>(menu, "ManualButton").onClick.AddListener(ManualUI.Instance.OpenManual);
        }

        /// <summary>
        /// The options' dropdowns (resolution, texture, display and language, each with its caption
        /// and the list its click shows), and the volume sliders, set from the music as the window opens,
        /// which set its volumes (a click sets the point clicked, the middle of the slider).
        /// </summary>
        static void OptionParts(OptionUI option)
        {
            var window = option.ActiveControl;
            window.SetActive(false);
            var resolution = Part<ResolutionDropdown>(window.transform, "ResolutionDropdown");
            resolution.dropDown = Dropdown(resolution.transform);
            resolution.dropDown.onValueChanged.AddListener(resolution.OnSetValue);
            option.textureDropdown = Part<TextureDropdown>(window.transform, "TextureDropdown");
            option.textureDropdown.dropDown = Dropdown(option.textureDropdown.transform);
            option.textureDropdown.dropDown.onValueChanged.AddListener(option.textureDropdown.OnSetValue);
            option.displayDropdown = Part<DisplayDropdown>(window.transform, "DisplayDropdown");
            option.displayDropdown.dropDown = Dropdown(option.displayDropdown.transform);
            option.displayDropdown.dropDown.onValueChanged.AddListener(option.displayDropdown.OnSetValue);
            var language = Part<LanguageDropdown>(window.transform, "LanguageDropdown");
            language.dropDown = Dropdown(language.transform);
            language.dropDown.onValueChanged.AddListener(language.OnChanged);
            var messager = window.AddComponent<EnableMessager>();
            foreach (AudioSliderType type in Enum.GetValues(typeof(AudioSliderType)))
            {
                var slider = Part<AudioSlider>(window.transform, type + "Slider");
                slider.sliderType = type;
                slider.slider = slider.gameObject.AddComponent<Slider>();
                var area = Part<RectTransform>(slider.transform, "Handle Slide Area");
                area.sizeDelta = new Vector2(200f, 20f);
                slider.slider.handleRect = Part<RectTransform>(area, "Handle");
                if (type == AudioSliderType.MASTER) slider.slider.onValueChanged.AddListener(v => BgmManager.instance.SetMasterVolume(v));
                else slider.slider.onValueChanged.AddListener(v => BgmManager.instance.SetBgmVolume(v));
                messager.reciever.Add(slider);
            }
        }

        /// <summary>A dropdown with its caption (in the option font) and its list's template: an item toggle and its label.</summary>
        static Dropdown Dropdown(Transform parent)
        {
            var dropdown = parent.gameObject.AddComponent<Dropdown>();
            dropdown.captionText = Part<OptionUniqueFontScript>(parent, "Label").GetComponent<Text>();
            var template = Part<RectTransform>(parent, "Template");
            var item = Part<Toggle>(template, "Item");
            dropdown.itemText = Part<Text>(item.transform, "Item Label");
            dropdown.template = template;
            template.gameObject.SetActive(false);
            return dropdown;
        }
    }
}
