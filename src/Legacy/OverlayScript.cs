/*
 * Owns the single tooltip box and places it next to whichever OverlayModel is hovered. Awake sets
 * the static instance and finds the Image on box and the Text in its first child, so it has to run
 * before any model's OverlayItemInit. OverlayEnter shows a model's context, OverlayContextUpdate
 * swaps in other text and OverlayExit hides the box. While a model is shown, Update sizes the box
 * to its text, wrapping at maxWidth, and then SetOverlayTextPos projects the target's corners to
 * the screen, chooses a side and moves the box there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Legacy
{
    public class OverlayScript : MonoBehaviour
    {

        public enum OverlayPos
        {
            LEFTUP,
            RIGHTUP,
            LEFTDOWN,
            RIGHTDOWN,
            DEFAULT
        }
        private enum Pos
        {
            LEFT,
            RIGHT,
            UP,
            DOWN
        }
        private static OverlayScript _instance;
        public static OverlayScript instance
        {
            get
            {
                return _instance;
            }
        }

        [HideInInspector]
        public List<OverlayModel> objectList;
        public OverlayModel displayed;
        public RectTransform box;
        public float maxWidth;
        public Canvas overlayArea;
        private Text textBox;
        private Image imageBox;

        public OverlayPos pos = OverlayPos.RIGHTDOWN;

        /// <summary>
        /// Screen points around the target: [0] and [1] are the middles of the left and right
        /// edges, and [2] and [3] the middles of the top and bottom edges.
        /// </summary>
        public Vector3[] posData = new Vector3[4];

        /// <summary>
        /// Current text size; GetPos uses it to test for overflow, and SetPos uses it to offset the
        /// box.
        /// </summary>
        private float width;
        private float height;
        private Camera targetCam;

        private float rectWidth;
        private float rectHeight;
        /// <summary>
        /// Height of one line of sample text, measured in Start; Update uses it as the line height
        /// when wrapping.
        /// </summary>
        private float defaultWidth;
        private float defaultHeight;

        /// <summary>
        /// Whether a model is being shown; Update sizes and places the box only while this is true.
        /// </summary>
        private bool enabled;



        private void Awake()
        {
            var parent = transform.parent;
            while (parent != null)
            {
                
                parent = parent.parent;
            }
            _instance = this;
            objectList = new List<OverlayModel>();
            imageBox = box.GetComponent<Image>();
            textBox = box.GetChild(0).GetComponent<Text>();
        }

        public void AddOverlayObject(OverlayModel target)
        {
            if (objectList.Contains(target))
                return;
            else
                objectList.Add(target);
        }

        public void Start()
        {
            // Sets sample text only so that one line's preferred size can be measured before the
            // box is hidden.
            textBox.text = "test";

            defaultWidth = textBox.preferredWidth;
            defaultHeight = textBox.preferredHeight;

            box.gameObject.SetActive(false);
            width = 0;
            height = 0;

        }

        public void Update()
        {

            if (enabled)
            {
                float w = textBox.preferredWidth;
                float h = textBox.preferredHeight;

                // Worked example: w = 450, maxWidth = 200 and defaultHeight = 20 give (int)(2.25 +
                // 1) = 3 lines, so 60; h becomes the larger of 60 and the measured height, and w
                // becomes 200.
                if (w > maxWidth) 
                {
                    float tmp=(int)(w / maxWidth + 1) * defaultHeight ;

                    h = tmp > h ? tmp : h;
                    w = maxWidth;
                }


                textBox.rectTransform.sizeDelta = new Vector2(w, h);
                // The background image is 10 units larger than the text in each dimension, which
                // leaves a margin around it.
                imageBox.rectTransform.sizeDelta = new Vector2(w + 10, h + 10);

                width = w;
                height = h;

                SetOverlayTextPos(displayed);

            }
            
        }

        public void OverlayEnter(OverlayModel target)
        {
            // Halting rather than hiding resets the previous model's timer and cursor state while
            // the box stays visible for the new target.
            if (displayed != null)
            {
                displayed.OverlayHalt();
            }

            enabled = true;
            box.gameObject.SetActive(true);
            textBox.text = target.context;
            displayed = target;

            
        }

        //Overlay의 context를 바꾸기 
        public void OverlayContextUpdate(string str)
        {
            // Needs a displayed model; otherwise it logs and leaves the box unchanged.
            if(displayed == null)
            {
                Debug.LogError("Null ref : displayed");
                return;
            }
            box.gameObject.SetActive(true);
            textBox.text = str;
        }

        public void SetOverlayTextPos(OverlayModel  target)
        {
            // Needs target.canvas with a world camera, because every projection below goes through
            // it.
            targetCam = target.canvas.worldCamera;
            Vector3 pos = targetCam.WorldToScreenPoint(target.rect.position);

            Vector3 start = targetCam.WorldToScreenPoint(target.posData[0]);

            Vector3 end = targetCam.WorldToScreenPoint(target.posData[1]);
            posData[0] = new Vector3(start.x, pos.y, 0);
            posData[1] = new Vector3(end.x, pos.y, 0);
            posData[2] = new Vector3(pos.x, end.y, 0);
            posData[3] = new Vector3(pos.x, start.y, 0);

            

            // Target size in screen pixels, used by GetPos to test for overflow.
            rectWidth = end.x - start.x;
            rectHeight = end.y - start.y;

            // DEFAULT asks for an automatic side; any other value is used as given.
            if(target.pos  == OverlayPos.DEFAULT)
            {
                this.pos = GetPos(pos);
            }
            else
            {
                this.pos = target.pos;
            }
            
            SetPos(pos);
        }
        

        /// <summary>
        /// Worked example: with the target at x = 900, rectWidth 100, width 150 and a canvas 1024
        /// wide, 900 + 50 + 150 &gt; 1024, so the box goes left. The box goes up when placing it
        /// below would take it under screen y 0.
        /// </summary>
        private OverlayPos GetPos(Vector3 pos)
        {
            if (pos.x + rectWidth / 2 + width > overlayArea.pixelRect.width)
            {
                if (pos.y - rectHeight / 2 - height < 0)
                {
                    return OverlayPos.LEFTUP;
                }
                return OverlayPos.LEFTDOWN;
            }

            if (pos.y - rectHeight / 2 - height < 0)
            {
                return OverlayPos.RIGHTUP;
            }

            return OverlayPos.RIGHTDOWN;
        }

        /// <summary>
        /// After SetOverlayTextPos, this.pos is never DEFAULT, because both GetPos and the check
        /// above rule it out. The first switch picks the anchor point from the edge middles.
        /// </summary>
        private void SetPos(Vector3 pos)
        {
            Vector3 tmp = new Vector3(0, 0, 0);

            float x = 0;
            float y = 0;
            switch (this.pos)
            {
                case OverlayPos.RIGHTUP:
                    x = posData[1].x;
                    y = posData[2].y;
                    break;
                case OverlayPos.RIGHTDOWN:
                    x = posData[1].x;
                    y = posData[3].y;
                    break;
                case OverlayPos.LEFTUP:
                    x = posData[0].x;
                    y = posData[2].y;
                    break;
                case OverlayPos.LEFTDOWN:
                    x = posData[0].x;
                    y = posData[3].y;
                    break;
                default:
                    x = posData[1].x;
                    y = posData[3].y;
                    break;
            }
            tmp.x = x;
            tmp.y = y;

            //Width Height 를 마지막으로 조정
            Vector3 resultPos = targetCam.ScreenToWorldPoint(tmp);
            // Shifts the box centre by half its size so that its near corner sits on the anchor:
            // right and up add, left and down subtract.
            switch (this.pos)
            {
                case OverlayPos.RIGHTUP:
                    resultPos.x = resultPos.x + width / 2;
                    resultPos.y = resultPos.y + height / 2;
                    break;
                case OverlayPos.RIGHTDOWN:
                    resultPos.x = resultPos.x + width / 2;
                    resultPos.y = resultPos.y - height / 2;
                    break;
                case OverlayPos.LEFTUP:
                    resultPos.x = resultPos.x - width / 2;
                    resultPos.y = resultPos.y + height / 2;
                    break;
                case OverlayPos.LEFTDOWN:
                    resultPos.x = resultPos.x - width / 2;
                    resultPos.y = resultPos.y - height / 2;
                    break;
                default:
                    resultPos.x = resultPos.x + width / 2;
                    resultPos.y = resultPos.y + height / 2;
                    break;
            }

            // Forces z to 0, so the box keeps a fixed depth whatever depth the screen-to-world
            // conversion produced.
            box.transform.position = new Vector3(resultPos.x, resultPos.y,0);

        }

        /// <summary>
        /// Clears displayed, so a later OverlayContextUpdate logs and returns until OverlayEnter
        /// runs again.
        /// </summary>
        public void OverlayExit()
        {
            box.gameObject.SetActive(false);
            displayed = null;
            enabled = false;
        }
    }
}
