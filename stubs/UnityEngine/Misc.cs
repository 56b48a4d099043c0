// Stand-in for the engine's small utility types: colour parsing.
using System;
using System.Globalization;

namespace UnityEngine
{



    /// <summary>HTML colour strings: #RGB, #RRGGBB, #RGBA, #RRGGBBAA and the engine's colour names.</summary>
    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 1f);
            if (string.IsNullOrEmpty(htmlString)) return false;
            string s = htmlString.Trim();
            if (s[0] != '#')
            {
                switch (s.ToLowerInvariant())
                {
                    case "red": color = Color.red; return true;
                    case "cyan": color = Color.cyan; return true;
                    case "blue": color = Color.blue; return true;
                    case "darkblue": color = new Color(0f, 0f, 160f / 255f); return true;
                    case "lightblue": color = new Color(173f / 255f, 216f / 255f, 230f / 255f); return true;
                    case "purple": color = new Color(128f / 255f, 0f, 128f / 255f); return true;
                    case "yellow": color = new Color(1f, 1f, 0f); return true;
                    case "lime": color = new Color(0f, 1f, 0f); return true;
                    case "fuchsia": case "magenta": color = Color.magenta; return true;
                    case "white": color = Color.white; return true;
                    case "silver": color = new Color(192f / 255f, 192f / 255f, 192f / 255f); return true;
                    case "grey": case "gray": color = new Color(128f / 255f, 128f / 255f, 128f / 255f); return true;
                    case "black": color = Color.black; return true;
                    case "orange": color = new Color(1f, 165f / 255f, 0f); return true;
                    case "brown": color = new Color(165f / 255f, 42f / 255f, 42f / 255f); return true;
                    case "maroon": color = new Color(128f / 255f, 0f, 0f); return true;
                    case "green": color = new Color(0f, 128f / 255f, 0f); return true;
                    case "olive": color = new Color(128f / 255f, 128f / 255f, 0f); return true;
                    case "navy": color = new Color(0f, 0f, 128f / 255f); return true;
                    case "teal": color = new Color(0f, 128f / 255f, 128f / 255f); return true;
                    case "aqua": color = Color.cyan; return true;
                    default: return false;
                }
            }
            string hex = s.Substring(1);
            foreach (char ch in hex) if (!Uri.IsHexDigit(ch)) return false;
            byte[] c = { 0, 0, 0, 255 };
            switch (hex.Length)
            {
                case 3: case 4:
                    for (int i = 0; i < hex.Length; i++) { int v = Convert.ToInt32(hex.Substring(i, 1), 16); c[i] = (byte)(v * 17); }
                    break;
                case 6: case 8:
                    for (int i = 0; i < hex.Length / 2; i++) c[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    break;
                default: return false;
            }
            color = new Color32(c[0], c[1], c[2], c[3]);
            return true;
        }
        public static string ToHtmlStringRGB(Color color) { Color32 c = color; return string.Format("{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b); }
    }
}
