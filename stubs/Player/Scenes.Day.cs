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
            });
        }
    }
}
