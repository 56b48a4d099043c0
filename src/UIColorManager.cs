/*
 * The shared colours of the interface: one set per department (its image, text and two UI
 * colours), one colour and a darker second colour per damage type (R, W, B, P), one per risk level,
 * and the highlight orange. Windows and effects read them here so every screen tints alike.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIColorManager : MonoBehaviour
{
    private static UIColorManager _instance;

    public static UIColorManager instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The department sets, in SefiraEnum order from MALKUT to CHOKHMAH, then KETHER.
    /// </summary>
    public List<SefiraUIColor> sefiraColors = new List<SefiraUIColor>();

    /// <summary>
    /// The damage-type colours in RwbpType order: N, R, W, B, P.
    /// </summary>
    public Color[] rwbpColors =
    {
        new Color(0.8f, 0.8f, 0.8f), new Color(0.85f, 0.1f, 0.1f), new Color(0.95f, 0.95f, 0.95f),
        new Color(0.55f, 0.2f, 0.7f), new Color(0.2f, 0.75f, 0.9f)
    };

    /// <summary>
    /// The risk-level colours in RiskLevel order, ZAYIN first.
    /// </summary>
    public Color[] riskColors =
    {
        new Color(0.1f, 0.8f, 0.2f), new Color(0.2f, 0.5f, 0.95f), new Color(0.95f, 0.85f, 0.1f),
        new Color(0.6f, 0.2f, 0.8f), new Color(0.9f, 0.1f, 0.1f)
    };

    public Color orange = new Color(1f, 0.58f, 0.25f);

    private static readonly Color[] defaultSefiraColors =
    {
        new Color(0.95f, 0.75f, 0.1f), new Color(0.55f, 0.25f, 0.75f), new Color(0.95f, 0.5f, 0.1f),
        new Color(0.25f, 0.75f, 0.3f), new Color(0.95f, 0.85f, 0.2f), new Color(0.95f, 0.85f, 0.2f),
        new Color(0.85f, 0.15f, 0.15f), new Color(0.2f, 0.55f, 0.95f), new Color(0.85f, 0.45f, 0.2f),
        new Color(0.55f, 0.55f, 0.55f), new Color(0.95f, 0.95f, 0.95f)
    };

    private void Awake()
    {
        _instance = this;
        if (sefiraColors.Count == 0)
        {
            for (int i = 0; i < defaultSefiraColors.Length; i++)
            {
                Color c = defaultSefiraColors[i];
                SefiraUIColor set = new SefiraUIColor();
                set.sefira = (SefiraEnum)i;
                set.imageColor = c;
                set.textColor = c;
                set.ui_1 = c * 0.75f;
                set.ui_2 = c * 0.5f;
                set.ui_1.a = 1f;
                set.ui_2.a = 1f;
                sefiraColors.Add(set);
            }
        }
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// The set of a department; the two Tiphereth halves share theirs, and a department with no
    /// set (DAAT, the dummies) gets the first one.
    /// </summary>
    public SefiraUIColor GetSefiraColor(SefiraEnum sefira)
    {
        foreach (SefiraUIColor set in sefiraColors)
        {
            if (set.sefira == sefira)
            {
                return set;
            }
        }
        if (sefira == SefiraEnum.TIPERERTH2)
        {
            return GetSefiraColor(SefiraEnum.TIPERERTH1);
        }
        return sefiraColors[0];
    }

    public SefiraUIColor GetSefiraColor(Sefira sefira)
    {
        if (sefira == null)
        {
            return sefiraColors[0];
        }
        return GetSefiraColor(sefira.sefiraEnum);
    }

    public Color GetRWBPTypeColor(RwbpType type)
    {
        int index = (int)type;
        if (index < 0 || index >= rwbpColors.Length)
        {
            return Color.white;
        }
        return rwbpColors[index];
    }

    /// <summary>
    /// The type's colour and its darker second colour, for a bar and its frame.
    /// </summary>
    public void GetRWBPTypeColor(RwbpType type, out Color color, out Color subColor)
    {
        color = GetRWBPTypeColor(type);
        subColor = new Color(color.r * 0.5f, color.g * 0.5f, color.b * 0.5f, color.a);
    }

    public Color GetRiskColor(RiskLevel level)
    {
        int index = (int)level;
        if (index < 0 || index >= riskColors.Length)
        {
            return Color.white;
        }
        return riskColors[index];
    }
}
