/*
 * Builds a label layout from an XML element. The element's x, y, w, h, size, space, height and
 * prefix attributes give the rectangle, font size, spacing, overall height and prefix style, and
 * each child text element becomes a unit. Parse reads every value into locals first and copies
 * them all onto the new object at the end, so a missing attribute takes the local default, not the
 * field initializer.
 */
using System.Globalization;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

namespace Manual
{
    public class LabelData {

       public enum PrefixType
        {
            NONE,
            ARROW,
            NUMERIC
        }

        /// <summary>
        /// x, y, w and h below read and write this rectangle's fields directly.
        /// </summary>
        public Rect rect = new Rect();

        // 레이블의 전체 구조에 적용될 폰트 사이즈
        public int globalFontSize = 50;

        public float space; // space

        public float globalHeight = -1;

        public PrefixType prefix = PrefixType.NONE;

        public List<LabelUnit> list = new List<LabelUnit>();

        public class LabelUnit
        {
            public string id;
            /// <summary>
            /// Stays -1 when the text element has no h attribute.
            /// </summary>
            public float slotHeight = -1; // height;
        }

        public float x
        {
            set { rect.x = value; }
            get { return rect.x; }
        }

        public float y
        {
            set { rect.y = value; }
            get { return rect.y; }
        }

        public float w
        {
            set { rect.width = value; }
            get { return rect.width; }
        }

        public float h
        {
            set { rect.height = value; }
            get { return rect.height; }
        }

        public static LabelData Parse(string idPrefix, XmlNode node)
        {
            var ld = new LabelData();

            float x = 0, y = 0, w = 0, h = 0, space = 0;
            // Parse always assigns globalFontSize, so a missing size attribute yields -1, not the
            // initializer's 50.
            int fontSize = -1;
            float height = -1;
            PrefixType prefix = PrefixType.NONE;

            XmlNode xnx = node.Attributes.GetNamedItem("x");
            XmlNode xny = node.Attributes.GetNamedItem("y");
            XmlNode xnw = node.Attributes.GetNamedItem("w");
            XmlNode xnh = node.Attributes.GetNamedItem("h");
            XmlNode xfontSize = node.Attributes.GetNamedItem("size");
            XmlNode xspace = node.Attributes.GetNamedItem("space");
            XmlNode xheight = node.Attributes.GetNamedItem("height");
            XmlNode xprefix = node.Attributes.GetNamedItem("prefix");
            // Matches only direct child elements named text, in document order; with none, the
            // unit list stays empty.
            XmlNodeList xnList = node.SelectNodes("text");

            foreach (XmlNode text in xnList)
            {
                float slotHeight = -1;
                XmlNode xnHeight = text.Attributes.GetNamedItem("h");
                if (xnHeight != null)
                {
                    // float.Parse uses the invariant culture and throws on malformed text, so one
                    // bad value aborts the whole label.
                    slotHeight = float.Parse(xnHeight.InnerText, CultureInfo.InvariantCulture);
                }
                ld.list.Add(new LabelUnit
                {
                    slotHeight = slotHeight,
                    id = idPrefix + text.InnerText.Trim(),
                });
            }

            if (xnx != null) x = float.Parse(xnx.InnerText, CultureInfo.InvariantCulture);
            if (xny != null) y = float.Parse(xny.InnerText, CultureInfo.InvariantCulture);
            if (xnw != null) w = float.Parse(xnw.InnerText, CultureInfo.InvariantCulture);
            if (xnh != null) h = float.Parse(xnh.InnerText, CultureInfo.InvariantCulture);
            // The cast truncates toward zero, so size "12.7" becomes 12.
            if (xfontSize != null) fontSize = (int)float.Parse(xfontSize.InnerText, CultureInfo.InvariantCulture);
            if (xspace != null) space = float.Parse(xspace.InnerText, CultureInfo.InvariantCulture);
            if (xheight != null) height = float.Parse(xheight.InnerText, CultureInfo.InvariantCulture);

            //prefix를 정해줄 수가 있다
            if (xprefix != null)
            {
                // The value is trimmed and lower-cased first, so " Arrow " selects ARROW; any
                // other value leaves NONE.
                switch (xprefix.InnerText.Trim().ToLower())
                {
                    case "arrow":
                        prefix = PrefixType.ARROW;
                        break;
                    case "numeric":
                        prefix = PrefixType.NUMERIC;
                        break;
                }
            }

            ld.x = x;
            ld.y = y;
            ld.w = w;
            ld.h = h;
            ld.globalFontSize = fontSize;
            ld.space = space;
            ld.globalHeight = height;
            ld.prefix = prefix;

            return ld;
        }
    }
}
