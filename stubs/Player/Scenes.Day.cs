// The player's scene table, part 13: the day's play (units, HUD, end of day, sound, camera, map).
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterDay()
        {
            AddParts("Main", () =>
            {
                var status = UnityEngine.Object.FindObjectOfType<GameStatusUI.GameStatusUI>();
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
            });
        }
    }
}
