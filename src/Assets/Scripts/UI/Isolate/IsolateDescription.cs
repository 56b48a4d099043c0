/*
 * One floating text beside a containment room: shown with a description of the work for
 * displayTime seconds, then handed back to its side's pool (IsolateDescController.OnDisableUnit).
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Isolate
{
    public class IsolateDescription : MonoBehaviour
    {
        public Text text;
        public float displayTime = 3f;

        [NonSerialized]
        public DescController DescController;

        [NonSerialized]
        public int textId = -1;

        private IsolateDescController _ctrl;
        private readonly Timer _timer = new Timer();

        public void Init(IsolateDescController ctrl)
        {
            _ctrl = ctrl;
            _timer.StopTimer();
            gameObject.SetActive(false);
        }

        public void Display(string str, int fontSize, int id)
        {
            textId = id;
            text.text = str;
            text.fontSize = fontSize;
            gameObject.SetActive(true);
            _timer.StartTimer(displayTime);
        }

        private void Update()
        {
            if (_timer.started && _timer.RunTimer())
            {
                gameObject.SetActive(false);
                _ctrl.OnDisableUnit(this);
            }
        }

        /// <summary>
        /// Hidden at once; the pool takes it back itself.
        /// </summary>
        public void Terminate()
        {
            _timer.StopTimer();
            gameObject.SetActive(false);
        }
    }
}
