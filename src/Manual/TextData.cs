/*
 * Holds the layout of one manual text block and reads it from an XML element. Parse takes
 * position, size, font size and type from the element's attributes and builds the localization id
 * from a prefix plus the element's trimmed inner text. x, y, w and h read and write the backing
 * rect.
 */
using System;
using System.Globalization;
using System.Xml;
using UnityEngine;

namespace Manual
{
    public class TextData
    {
        /// <summary>
        /// Backing store for the x, y, w and h properties.
        /// </summary>
        public Rect rect;
        public string textId;
        public TextType type;
        public int fontSize = 50;

        public float x
        {
            get
            {
                return rect.x;
            }
            set
            {
                rect.x = value;
            }
        }
        public float y
        {
            get
            {
                return rect.y;
            }
            set
            {
                rect.y = value;
            }
        }
        public float w
        {
            get
            {
                return rect.width;
            }
            set
            {
                rect.width = value;
            }
        }
        public float h
        {
            get
            {
                return rect.height;
            }
            set
            {
                rect.height = value;
            }
        }

        /// <summary>
        /// Missing attributes keep their defaults: 0 for position and size, font size 50, type
        /// TEXT.
        /// </summary>
        public static TextData Parse(string idPrefix, XmlNode node)
        {
            TextData textData = new TextData();

            float x = 0f;
            float y = 0f;
            float w = 0f;
            float h = 0f;
            int fontSize = 50;

            TextType textType = TextType.TEXT;

            XmlNode xNode = node.Attributes.GetNamedItem("x");
            XmlNode yNode = node.Attributes.GetNamedItem("y");
            XmlNode wNode = node.Attributes.GetNamedItem("w");
            XmlNode hNode = node.Attributes.GetNamedItem("h");
            XmlNode sizeNode = node.Attributes.GetNamedItem("size");
            XmlNode typeNode = node.Attributes.GetNamedItem("type");

            if (xNode != null)
            {
                // float.Parse uses the invariant culture and throws on malformed text; nothing here
                // catches it, so one bad attribute aborts the parse.
                x = float.Parse(xNode.InnerText, CultureInfo.InvariantCulture);
            }
            if (yNode != null)
            {
                y = float.Parse(yNode.InnerText, CultureInfo.InvariantCulture);
            }
            if (wNode != null)
            {
                w = float.Parse(wNode.InnerText, CultureInfo.InvariantCulture);
            }
            if (hNode != null)
            {
                h = float.Parse(hNode.InnerText, CultureInfo.InvariantCulture);
            }
            if (sizeNode != null)
            {
                // Read as a float and truncated, so size "12.7" gives 12.
                fontSize = (int)float.Parse(sizeNode.InnerText, CultureInfo.InvariantCulture);
            }
            if (typeNode != null)
            {
                // Only "title", in any case and with surrounding spaces, selects TITLE; any other
                // value keeps TEXT.
                string t = typeNode.InnerText.Trim().ToLower();

                if (t == "title")
                {
                    textType = TextType.TITLE;
                }
            }

            textData.x = x;
            textData.y = y;
            textData.w = w;
            textData.h = h;
            textData.fontSize = fontSize;
            textData.type = textType;
            // With idPrefix "Manual_" and inner text " Intro ", the id is "Manual_Intro".
            textData.textId = idPrefix + node.InnerText.Trim();

            return textData;
        }
    }
}
