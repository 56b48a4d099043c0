/*
 * Manages a pool of floating description texts for one side of the containment room, moving each
 * description between a disabled pool and an enabled list as it is shown and finished. OnDisplay
 * picks a random free description and a random font size, while OnDisplayEnd and Terminal return
 * descriptions to the pool.
 */
using System.Collections.Generic;
using UnityEngine; 
namespace Assets.Scripts.UI.Isolate
{
    [System.Serializable]
    public class DescController
    {
        public RectTransform pivot;
        public List<IsolateDescription> descList;
        private IsolateDescController ctrl;
        public float minimumSpacing = 80f;
        public int minimumFont = 45;
        public int maxmimumFont = 70;
        private List<IsolateDescription> enabled = new List<IsolateDescription>();
        private List<IsolateDescription> disabled = new List<IsolateDescription>();
        public bool IsAvailable
        {
            get
            {
                return disabled.Count >= 1;
            }
        }

        public void Init(IsolateDescController ctrl)
        {
            this.ctrl = ctrl;
            enabled.Clear();
            disabled.Clear();
            foreach(IsolateDescription desc in descList)
            {
                desc.Init(ctrl);
                disabled.Add(desc);
                desc.DescController = this;
            }
        }

        public void OnDisplayEnd(IsolateDescription i)
        {
            // The Contains check ignores a description that was already returned, so a repeated
            // end call can't add it to the pool twice.
            if (enabled.Contains(i))
            {
                enabled.Remove(i);
                disabled.Add(i);
            }
        }

        public void OnDisplay(string str,int id)
        {
            if(disabled.Count == 0)
            {
                return;
            }
            IsolateDescription target = disabled[UnityEngine.Random.Range(0, disabled.Count)];
            disabled.Remove(target);
            enabled.Add(target);
            // Random.Range with int arguments excludes the maximum, so the font size runs from
            // minimumFont to maxmimumFont minus one, 45 to 69 by default.
            target.Display(str, UnityEngine.Random.Range(minimumFont, maxmimumFont),id);
        }
        public void Terminal()
        {
            foreach(IsolateDescription desc in enabled)
            {
                desc.Terminate();
                disabled.Add(desc);
            }
            enabled.Clear();
        }
    }
    
}
