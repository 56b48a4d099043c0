/*
 * Small helpers the windows share: writing a defense table into the four R, W, B, P rows of a
 * panel (type names, and factors in brackets), and fading a UI graphic.
 */
using Assets.Scripts.UI.Utils;
using UnityEngine;
using UnityEngine.UI;

public static class UIUtil
{
    private static readonly RwbpType[] rows = { RwbpType.R, RwbpType.W, RwbpType.B, RwbpType.P };

    /// <summary>
    /// Writes the localized defense type of R, W, B and P into the first four texts.
    /// </summary>
    public static void DefenseSetOnlyText(DefenseInfo info, Text[] texts)
    {
        for (int i = 0; i < rows.Length && i < texts.Length; i++)
        {
            texts[i].text = EnumTextConverter.GetDefenseType(info.GetDefenseType(rows[i]));
        }
    }

    /// <summary>
    /// Writes the multiplier of R, W, B and P into the first four texts, one decimal place, in
    /// brackets when bracket is set: 1.5 gives "(1.5)".
    /// </summary>
    public static void DefenseSetFactor(DefenseInfo info, Text[] texts, bool bracket)
    {
        for (int i = 0; i < rows.Length && i < texts.Length; i++)
        {
            string factor = string.Format("{0:0.0}", info.GetMultiplier(rows[i]));
            texts[i].text = bracket ? "(" + factor + ")" : factor;
        }
    }

    public static void SetUIAlpha(MaskableGraphic graphic, float alpha)
    {
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }
}
