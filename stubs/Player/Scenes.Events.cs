// The player's scene table, part 16: missions, core suppressions, endings, ordeals, events, rabbits.
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterEvents()
        {
            // The story screen's leader button opens the leader list (its window shows and hides
            // through its UIController); a click on a leader's row starts or closes its mission.
            AddParts("StoryV2", () =>
            {
                var options = UnityEngine.Object.FindObjectOfType<StoryUI>().optionUI;
                var leaders = UnityEngine.Object.FindObjectOfType<StoryUI>().sefiraInfoUI;
                if (leaders.GetComponent<UIController>() == null) leaders.gameObject.AddComponent<UIController>();
                options.SefiraButton = options.SefiraButton ?? Part<UnityEngine.UI.Button>(options.transform, "SefiraButton");
                options.SefiraButton.onClick.AddListener(() =>
                {
                    options.OnClickSefira();
                    foreach (var row in leaders.targetLayout.GetComponentsInChildren<StorySefiraInfoItemUI>(true))
                        if (row.GetComponent<UnityEngine.UI.Button>() == null)
                            row.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(row.OnClick);
                });
            });
        }
    }
}
