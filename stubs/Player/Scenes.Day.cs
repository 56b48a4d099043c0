// The stand-in player's scene table, part 13: the day's play (units, HUD, end of day, sound, camera, map).
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterDay()
        {
            // The containment room's prefab (Prefabs/Unit/IsolateRoom, listed with the creatures'):
            // its work progress bar's success and failure units are images, the failures lined up in a row.
            RootParts.TryGetValue(typeof(IsolateRoom), out var roomParts);
            RootParts[typeof(IsolateRoom)] = c =>
            {
                roomParts?.Invoke(c);
                var bar = ((IsolateRoom)c).ProgressBar;
                bar.barUnit.AddComponent<UnityEngine.UI.Image>();
                bar.failUnit.AddComponent<UnityEngine.UI.Image>();
                bar.failureBar.gameObject.AddComponent<UnityEngine.UI.HorizontalLayoutGroup>();
            };

            // A worker the wraith kills falls apart (its dead effect's prefab): copies of the wraith's
            // head, right and left arm, leg and body parts, scattered over the effect's four pivots.
            Prefabs["Prefabs/Agent/Dead/BloodyTree/WraithDeadPrefab"] = "DeadEffect.BloodyTreeDeadScript";
            RootParts[typeof(DeadEffect.BloodyTreeDeadScript)] = c => ((DeadEffect.BloodyTreeDeadScript)c).Pivots = Parts<Transform>(c.transform, "Pivot", 4);
            RootParts.TryGetValue(typeof(WraithAnim), out var wraithParts);
            RootParts[typeof(WraithAnim)] = c =>
            {
                wraithParts?.Invoke(c);
                ((WraithAnim)c).partRenderers = new System.Collections.Generic.List<DeadEffect.WorkerPartRenderer> { Part<DeadEffect.HeadPartRenderer>(c.transform, "Head"),
                    Part<DeadEffect.ArmPartRenderer>(c.transform, "RightArm"), Part<DeadEffect.ArmPartRenderer>(c.transform, "LeftArm"),
                    Part<DeadEffect.LegPartRenderer>(c.transform, "Leg"), Part<DeadEffect.BodyPartRenderer>(c.transform, "Body") };
            };

            // The camera mover moves the camera it stands on, the scene's main camera, which hears.
            RootParts[typeof(CameraMover)] = c =>
            {
                if (c.GetComponent<AudioListener>() == null) c.gameObject.AddComponent<AudioListener>();
                var mover = (CameraMover)c;
                var camera = c.GetComponent<Camera>();
                if (camera == null || mover.targetCamera == camera) return;
                if (mover.targetCamera != null) UnityEngine.Object.DestroyImmediate(mover.targetCamera.gameObject);
                mover.targetCamera = camera;
            };
            // The screen effects' overlays, one for each kind (display, fade, flash) with its
            // animator, and the effects the code names (UIEffectName): the blackout fades in, the
            // blood is shown, the noise flashes.
            RootParts.TryGetValue(typeof(UIEffectManager), out var effectParts);
            RootParts[typeof(UIEffectManager)] = c =>
            {
                effectParts?.Invoke(c);
                var effects = (UIEffectManager)c;
                foreach (UIEffectType type in Enum.GetValues(typeof(UIEffectType)))
                {
                    var overlay = Part<UnityEngine.UI.Image>(c.transform, "Overlay" + type);
                    overlay.gameObject.AddComponent<Animator>();
                    effects.renderImage.Add(overlay);
                }
                effects.modules.Add(new ScreenEffectModule { name = "Blackout", id = UIEffectName.Blackout, effectType = UIEffectType.FADE, SpriteSrc = "Sprites/UI/Effect/Blackout", defaultDisplayTime = 1f, hasAnim = true });
                effects.modules.Add(new ScreenEffectModule { name = "Bloody", id = UIEffectName.Bloody, effectType = UIEffectType.DISPLAY, SpriteSrc = "Sprites/UI/Effect/Bloody", defaultDisplayTime = 2f });
                effects.modules.Add(new ScreenEffectModule { name = "Noise", id = UIEffectName.Noise, effectType = UIEffectType.FLASH, SpriteSrc = "Sprites/UI/Effect/Noise", defaultDisplayTime = 0.5f, hasAnim = true });
            };

            // The checkpoint banner of a checkpoint day, its day text on each of its bands.
            AddRoots("Main", "CheckPointUI");

            AddParts("Main", () =>
            {
                var status = UnityEngine.Object.FindObjectOfType<GameStatusUI.GameStatusUI>();
                // The end-of-day panel is the scene's one GameSceneController, the one GameManager
                // drives: the status HUD refers to it rather than to a copy of its own.
                var scene = UnityEngine.Object.FindObjectsOfType<GameSceneController>().First(c => c.transform.parent == null);
                UnityEngine.Object.DestroyImmediate(status.sceneController.gameObject);
                status.sceneController = scene;
                // Its next-day button shows the day's result, whose own button clears the day; the
                // restart button replays the day.
                scene.NextDayButton.onClick.AddListener(() => ResultScreen.instance.Open());
                scene.RestartButton.onClick.AddListener(scene.OnClickRestart);
                // The panel starts hidden: its buttons come when it appears (ButtonSelect), not before.
                scene.NextDayButton.gameObject.SetActive(false);
                scene.RestartButton.gameObject.SetActive(false);
                // The play speed control is the scene's one too: two would each take the same key.
                var speeds = UnityEngine.Object.FindObjectsOfType<PlaySpeedSettingUI>().FirstOrDefault(p => p.transform.parent == null);
                if (speeds != null && speeds != status.playSpeedSetting)
                {
                    UnityEngine.Object.DestroyImmediate(status.playSpeedSetting.gameObject);
                    status.playSpeedSetting = speeds;
                }
                var result = ResultScreen.instance;
                Part<UnityEngine.UI.Button>(result.controller.transform, "ResultNextDay").onClick.AddListener(result.OnClickNextDay);
                var checkPoint = UnityEngine.Object.FindObjectOfType<CheckPointUI>();
                Part<UnityEngine.UI.Text>(checkPoint.upperMover.transform, "DayText");
                Part<UnityEngine.UI.Text>(checkPoint.lowerMover.transform, "DayText");
                // The emergency alert's colours and marks for LEVEL1, LEVEL2, LEVEL3 and CHAOS, the
                // mark's image and the strip its colour paints.
                var emergency = status.emergencyController;
                emergency.EmergencyColor = new[] { new Color(1f, 0.85f, 0f), new Color(1f, 0.5f, 0f), new Color(1f, 0f, 0f), new Color(0.5f, 0f, 0.5f) };
                emergency.ExclamationMarks = Enumerable.Range(0, 4).Select(i => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
                emergency.EmergencyImage = Parts<UnityEngine.UI.Image>(emergency.ActiveControl.transform, "Mark", 1);
                emergency.coloredTargets.Add(Part<UnityEngine.UI.Image>(emergency.ActiveControl.transform, "Strip"));
                emergency.CurrentEmergencyLevelDesc.transform.SetParent(emergency.ActiveControl.transform, false);

                // The energy gauge in the energy panel: its slider and fill image, the slider of the
                // energy being added, the ten quota marks, the source and the clips of the filled quotas.
                var energy = status.energyContorller;
                var gauge = energy.gathering;
                gauge.transform.SetParent(energy.ActiveControl.transform, false);
                gauge.EnergySlider = Part<UnityEngine.UI.Slider>(gauge.transform, "EnergySlider");
                gauge.sliderImage = Part<UnityEngine.UI.Image>(gauge.EnergySlider.transform, "Fill");
                gauge.addEnergySlider = Part<UnityEngine.UI.Slider>(gauge.transform, "AddEnergySlider");
                gauge.finishCountImages = Parts<UnityEngine.UI.Image>(gauge.transform, "FinishCount", 10);
                gauge.audioSrc = gauge.gameObject.AddComponent<AudioSource>();
                gauge.clips = Enumerable.Range(1, 10).Select(i => AudioClip.Create("EnergyFinish" + i, 44100, 2, 44100, false)).ToArray();

                // A management slot's work data: the success rate and the work speed of the chosen work.
                var slot = UnityEngine.Object.FindObjectOfType<CommandWindow.CommandWindow>().ManagementSlotPrefab;
                var workData = slot.workData;
                workData.ActiveControl = Part<RectTransform>(slot.transform, "WorkData").gameObject;
                workData.SuccessRateText = Part<UnityEngine.UI.Text>(workData.ActiveControl.transform, "SuccessRate");
                workData.WorkSpeedText = Part<UnityEngine.UI.Text>(workData.ActiveControl.transform, "WorkSpeed");
            });
        }
    }
}
