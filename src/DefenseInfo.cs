/*
 * Holds four multipliers, each 1 by default; GetMultiplier returns one of them by RwbpType, and
 * GetDefenseType grades a raw or chosen value into a Type band.
 */
using UnityEngine;

public class DefenseInfo
{
    public enum Type
    {
        NONE,
        WEAKNESS,
        SUPER_WEAKNESS,
        ENDURE,
        RESISTANCE,
        IMMUNE
    }

    public float R = 1f;
    public float W = 1f;
    public float B = 1f;
    public float P = 1f;

    /// <summary>
    /// Each call builds a new instance with all four values at 1.
    /// </summary>
    public static DefenseInfo zero
    {
        get
        {
            return new DefenseInfo();
        }
    }

    public DefenseInfo()
    {
    }

    public DefenseInfo Copy()
    {
        // Starting from a fresh instance means the copy shares nothing with the original.
        DefenseInfo info = zero;
        info.R = R;
        info.W = W;
        info.B = B;
        info.P = P;
        return info;
    }

    /// <summary>
    /// Bands: at or below 0 IMMUNE, below 0.5 RESISTANCE, 0.5 to below 1 ENDURE, exactly 1 NONE, up
    /// to 1.5 WEAKNESS, above that SUPER_WEAKNESS; so 0.5 gives ENDURE, 1.5 WEAKNESS, and NaN
    /// SUPER_WEAKNESS.
    /// </summary>
    public DefenseInfo.Type GetDefenseType(float f)
    {
        if (f <= 0f)
        {
            return DefenseInfo.Type.IMMUNE;
        }
        else if (f < 0.5f)
        {
            return DefenseInfo.Type.RESISTANCE;
        }
        else if (f < 1f)
        {
            return DefenseInfo.Type.ENDURE;
        }
        else if (f == 1f)
        {
            return DefenseInfo.Type.NONE;
        }
        else if (f <= 1.5f)
        {
            return DefenseInfo.Type.WEAKNESS;
        }
        else
        {
            return DefenseInfo.Type.SUPER_WEAKNESS;
        }
    }

    public DefenseInfo.Type GetDefenseType(RwbpType type)
    {
        switch (type)
        {
            case RwbpType.R: return GetDefenseType(R);
            case RwbpType.W: return GetDefenseType(W);
            case RwbpType.B: return GetDefenseType(B);
            case RwbpType.P: return GetDefenseType(P);
            default: return DefenseInfo.Type.NONE;
        }
    }

    public float GetMultiplier(RwbpType rwbpType)
    {
        switch (rwbpType)
        {
            case RwbpType.R:
                return R;
            case RwbpType.W:
                return W;
            case RwbpType.B:
                return B;
            case RwbpType.P:
                return P;
        }
        // Any other kind counts as neutral, matching the NONE default above.
        return 1f;
    }
}
