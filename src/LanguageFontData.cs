/*
 * The fonts of one language, one per FontType. A type with no font of its own uses the TITLE
 * font's.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageFontData
{
    public class FontData
    {
        public FontType type;
        public string fontName;
        public Font font;
    }

    public string language;
    Dictionary<FontType, FontData> fonts = new Dictionary<FontType, FontData>();

    public LanguageFontData(string language)
    {
        this.language = language;
    }

    public void SetFont(FontType type, string fontName)
    {
        FontData data = new FontData();
        data.type = type;
        data.fontName = fontName;
        // Resources.Load gives null when Fonts/<fontName> is not there; the font of that name is
        // then asked of the operating system at size 14.
        data.font = Resources.Load<Font>("Fonts/" + fontName);
        if (data.font == null)
        {
            data.font = Font.CreateDynamicFontFromOSFont(fontName, 14);
        }
        // Setting the same type again replaces its earlier font.
        fonts[type] = data;
    }

    public FontData GetFont(FontType type)
    {
        FontData data;
        // The TITLE font stands in for a missing type; null comes back only when neither that type
        // nor TITLE has been set.
        if (fonts.TryGetValue(type, out data) || fonts.TryGetValue(FontType.TITLE, out data))
        {
            return data;
        }
        return null;
    }
}
