/*
 * Popup example controller: Show runs the base Show, then deactivates every other UIController
 * beneath it so the popups start hidden. Private helpers find a child controller by transform path
 * and show or hide it, and ignore paths that match nothing.
 */
using UnityEngine;
using QFramework.UI;

namespace UIControllerExamples.Popup
{
    public class UIControllerExample8 : UIControllerExample
    {
        public override void Show()
        {
            base.Show();

            var controllers = GetComponentsInChildren<UIController>();

            foreach (var uiController in controllers)
            {
                // GetComponentsInChildren also returns this object's own controller, so it is
                // skipped to keep the parent active.
                if (uiController != this)
                {
                    uiController.gameObject.SetActive(false);
                }
            }
        }

        void ShowChild(string path)
        {
            var child = GetChild(path);

            if (child == null)
            {
                return;
            }

            child.Show();
        }

        void HideChild(string path)
        {
            var child = GetChild(path);

            if (child == null)
            {
                return;
            }

            child.Hide();
        }

        UIController GetChild(string path)
        {
            var child = transform.Find(path);

            if (child == null)
            {
                return null;
            }

            // Returns null when the found transform has no UIController.
            return child.GetComponent<UIController>();
        }
    }
}
