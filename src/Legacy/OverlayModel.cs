/*
 * Per-element tooltip state: the main and detail text, the element's world-space corners and its
 * hover wiring. OverlayItemInit has to run first. It caches the RectTransform, takes a Canvas from
 * an Image or Text, makes sure an EventTrigger routes PointerEnter to OverlayEnter and PointerExit
 * to OverlayHide, records the corners and registers with OverlayScript.instance. Entering and
 * hiding go through the OverlayScript singleton. Update, called by the owning OverlayObject while
 * enabled, swaps in the detail text once detailDelay seconds have passed. A SCROLL cursor seen on
 * enter is restored when the tooltip is disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Legacy
{
    [System.Serializable]
    public class OverlayModel
    {
        [System.Serializable]
        public class OverlayStatus
        {
            public float up;
            public float down;
            public float left;
            public float right;
        }

        public string context;
        public string detailContext;
        public OverlayStatus status;
        public float detailDelay = 5f;
        public OverlayScript.OverlayPos pos = OverlayScript.OverlayPos.DEFAULT;
        public int layerID;

        /// <summary>
        /// [0] is the bottom-left corner and [1] the top-right, taken as the position minus or plus
        /// half the rect size; OverlayScript projects both to the screen.
        /// </summary>
        public Vector3[] posData = new Vector3[2];

        [HideInInspector]
        public RectTransform rect;
        [HideInInspector]
        public Canvas canvas;

        [HideInInspector]
        public EventTrigger eventTrigger;

        /// <summary>
        /// Seconds since OverlayEnter; it counts only while Update is called and is reset by
        /// OnOverlayDisabled.
        /// </summary>
        private float elapsed;

        /// <summary>
        /// Owning component: while it is set and disabled, OverlayEnter and OverlayHide do nothing.
        /// </summary>
        [HideInInspector]
        private OverlayObject attatched;

        public bool isEnabled;
        private bool _detail;

        /// <summary>
        /// When false, Update returns at once, so the detail text never replaces the main text.
        /// </summary>
        private bool hasDetail = true;

        /// <summary>
        /// Records that the cursor was SCROLL on enter, so OnOverlayDisabled can set it back.
        /// </summary>
        private bool isScrolled;

        /// <summary>
        /// Reports true when there is no detail text, so Update never sends a null detail;
        /// otherwise it reports whether the detail text has already been shown.
        /// </summary>
        private bool detail
        {
            get
            {
                if (detailContext == null)
                    return true;
                else
                    return _detail;
            }
        }

        /// <summary>
        /// This has to run before any other member is used, because rect, canvas and the
        /// registration with OverlayScript are set only here.
        /// </summary>
        public void OverlayItemInit(GameObject target, string context, string detailContext,float detailTime,bool hasDetail)
        {
            this.context = context;
            this.detailContext = detailContext;
            this.detailDelay = detailTime;
            rect = target.GetComponent<RectTransform>();
            eventTrigger = target.GetComponent<EventTrigger>();
            this.hasDetail = hasDetail;

            Image image = target.GetComponent<Image>();
            Text text;
            // Takes the canvas from an Image first, then from a Text; with neither, canvas stays
            // null, and SetOverlayTextPos reads canvas.worldCamera from it.
            if (image != null)
            {
                canvas = image.canvas;
            }
            else
            {
                text = target.GetComponent<Text>();
                if (text != null)
                {
                    canvas = text.canvas;
                }
                else
                {
                    canvas = null;
                }
            }

            // Tracks whether the EventTrigger already existed: an existing one is checked for
            // entries, while a freshly added one simply gets both entries.
            bool flag = true;
            layerID = target.layer;

            //EventTrigger 초기화
            if (eventTrigger == null)
            {
                eventTrigger = target.AddComponent<EventTrigger>();
                flag = false;
            }

            if (flag)
                CheckEntry(eventTrigger);
            else
            {
                AddEvent(eventTrigger, EventTriggerType.PointerEnter);
                AddEvent(eventTrigger, EventTriggerType.PointerExit);
            }


            //초기 화면 위치 설정
            posData[0] = new Vector3(rect.position.x - rect.rect.width/2, rect.position.y - rect.rect.height/2, 0);
            // OverlayScript reads these corners, and PosUpdate recomputes them each frame with the
            // same formula.
            posData[1] = new Vector3(rect.position.x + rect.rect.width/2, rect.position.y + rect.rect.height / 2, 0);

            // AddOverlayObject ignores a model it already holds, so calling init again does not
            // duplicate the registration. OverlayScript.instance has to be set by its Awake
            // beforehand.
            OverlayScript.instance.AddOverlayObject(this);
        }

        /// <summary>
        /// A null argument keeps the current text. When the tooltip is showing, hiding and
        /// re-entering reloads the box with the new context and restarts the detail timer.
        /// </summary>
        public void SetText(string normal,string detail)
        {
            if (normal != null)
                context = normal;
            if (detail != null)
                detailContext = detail;

            if(isEnabled)
            {
                OverlayHide();
                OverlayEnter();
            }
        }

        /// <summary>
        /// Called every frame by OverlayObject so the corners follow a moving or resized element.
        /// </summary>
        public void PosUpdate()
        {
            posData[0] = new Vector3(rect.position.x - rect.rect.width / 2, rect.position.y - rect.rect.height / 2, 0);
            posData[1] = new Vector3(rect.position.x + rect.rect.width / 2, rect.position.y + rect.rect.height / 2, 0);
        }

        /// <summary>
        /// Existing PointerEnter and PointerExit entries get the overlay listener added, and any
        /// missing type gets a new entry through AddEvent.
        /// </summary>
        private void CheckEntry(EventTrigger trigger)
        {
            bool isEnterExist = false;
            bool isExitExist = false;
            foreach(EventTrigger.Entry entry in trigger.triggers)
            {
                if(entry.eventID == EventTriggerType.PointerEnter)
                {
                    AddEntry(entry, EventTriggerType.PointerEnter);
                    isEnterExist = true;
                }else if(entry.eventID == EventTriggerType.PointerExit)
                {
                    AddEntry(entry, EventTriggerType.PointerExit);
                    isExitExist = true;
                }
            }

            if (!isEnterExist)
                AddEvent(trigger, EventTriggerType.PointerEnter);
            if (!isExitExist)
                AddEvent(trigger, EventTriggerType.PointerExit);

        }


        public void SetAttatched(OverlayObject target)
        {
            this.attatched = target;

        }
        /// <summary>
        /// Builds the entry before validating the type; for any other type the entry is dropped and
        /// never added to the trigger.
        /// </summary>
        private void AddEvent(EventTrigger trigger,EventTriggerType type)
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = type;
            
            if(type != EventTriggerType.PointerEnter && type != EventTriggerType.PointerExit)
            {
                Debug.LogError("Error in adding event trigger");
                return;
            }
            AddEntry(entry, type);
            trigger.triggers.Add(entry);
        }

        /// <summary>
        /// Skips the listener when a persistent, Inspector-set callback already names the target
        /// method, so it does not fire twice. Runtime AddListener calls do not count as persistent,
        /// so running this again on the same entry adds a second listener.
        /// </summary>
        private void AddEntry(EventTrigger.Entry entry,EventTriggerType type)
        {
            int count = entry.callback.GetPersistentEventCount();
            bool isEnter = true;

            string targetFuntion = "OverlayEnter";
            if (type == EventTriggerType.PointerExit)
            {
                targetFuntion = "OverlayHide";
                isEnter = false;
            }

            for (int i = 0; i < count; i++)
            {
                string methodName =  entry.callback.GetPersistentMethodName(i);
                if (methodName == targetFuntion)
                    return;
            }

            if (isEnter)
                entry.callback.AddListener((eventData) => { OverlayEnter(); });
            else
                entry.callback.AddListener((eventData) => { OverlayHide(); });
        }


        /// <summary>
        /// OverlayScript.OverlayEnter halts whichever model was displayed before, so only one model
        /// is active at a time.
        /// </summary>
        public void OverlayEnter()
        {
            if(attatched != null)
            {
                if (!attatched.enabled)
                    return;
            }
            
            OverlayScript.instance.OverlayEnter(this);
            isEnabled = true;

            
            //Cursor
            if (CursorManager.instance.GetCurrentCusorType() == MouseCursorType.SCROLL)
            {
                isScrolled = true;
            }
            CursorManager.instance.CursorSet(MouseCursorType.NORMAL);
        }

        /// <summary>
        /// OverlayExit hides the shared box and clears its displayed model, whichever model that
        /// is, then this model's own state is reset.
        /// </summary>
        public void OverlayHide()
        {
            if (attatched != null)
            {
                if (!attatched.enabled)
                    return;
            }
            OverlayScript.instance.OverlayExit();
            OnOverlayDisabled();
            
        }

        /// <summary>
        /// Resets this model without touching the shared box; OverlayScript calls this when another
        /// model takes over the box.
        /// </summary>
        public void OverlayHalt()
        {
            OnOverlayDisabled();
        }

        /// <summary>
        /// Clears the enabled flag and detail flag and zeroes the timer, so the next enter starts
        /// counting from 0 again.
        /// </summary>
        public void OnOverlayDisabled()
        {
            isEnabled = false;
            _detail = false;
            elapsed = 0;

            //커서
            if (isScrolled)
            {
                isScrolled = false;
                CursorManager.instance.CursorSet(MouseCursorType.SCROLL);
            }

        }
        

        /// <summary>
        /// Worked example: with detailDelay 2, once the summed frame times pass 2 seconds the box
        /// switches to detailContext, and _detail then stops further updates until the tooltip is
        /// disabled.
        /// </summary>
        public void Update()
        {
            if (!hasDetail)
                return;

            if (detail)
                return;
            elapsed += Time.deltaTime;
            if(elapsed > detailDelay)
            {
                OverlayScript.instance.OverlayContextUpdate(detailContext);
                _detail = true;
            }
        }
        

    }
}
