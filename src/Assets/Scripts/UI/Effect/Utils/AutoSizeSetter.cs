/*
 * Resizes its own RectTransform to match the preferred width and/or height of the assigned Text,
 * in edit mode as well as play mode. LateUpdate calls SetSize only while AutoEnabled is true.
 * SetSize turns that flag off itself when neither axis is selected.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Effect.Utils
{
    [ExecuteInEditMode]
    public class AutoSizeSetter : MonoBehaviour
    {
        public Text fitter;

        public bool vertical;
        public bool horiziontal = true;

        private bool _isEnabled = true;

        public RectTransform RectTransform
        {
            get
            {
                // Looked up on every access, not cached.
                return GetComponent<RectTransform>();
            }
        }


        public bool AutoEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
            }
        }

        // Update is called once per frame
        public void LateUpdate()
        {
            if (!_isEnabled)
                return;

            SetSize();

        }

        public void SetSize()
        {
            if (fitter != null)
            {
                // Preferred size comes from the Text's layout. An axis that is not selected keeps
                // the current sizeDelta: horizontal only, with a preferred size of 240x30 on a
                // 100x50 rect, gives 240x50.
                Vector2 matchSet = new Vector2(fitter.preferredWidth, fitter.preferredHeight);
                if (!horiziontal)
                {
                    matchSet.x = RectTransform.sizeDelta.x;
                }

                if (!vertical)
                {
                    matchSet.y = RectTransform.sizeDelta.y;
                }

                if (!vertical && !horiziontal)
                {
                    _isEnabled = false;
                }

                RectTransform.sizeDelta = matchSet;
            }
        }

        public void Start()
        {

        }
    }
}
