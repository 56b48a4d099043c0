/*
 * Describes a spawned child creature: its risk level and attack kind are stored as editable
 * strings, defaulting to ZAYIN and RED, and turned into enums only when GetRiskLevel or
 * GetAttackType is called, while ChildCreatureData carries its name and code id.
 */
using UnityEngine;
using Assets.Scripts.UI.Utils;

public class ChildCreatureTypeInfo : CreatureTypeInfo
{
    public int riskLevelOpen = 0;

    public int attackTypeOpen = 0;

    public bool isHasBaseMeta = false;

    public string _riskLevel = "ZAYIN";

    public override string riskLevel
    {
        get
        {
            return this._riskLevel;
        }
    }

    public string _attackType = "RED";

    public string attackType
    {
        get
        {
            return this._attackType;
        }
    }

    /// <summary>
    /// Stays null until assigned; nothing here fills it.
    /// </summary>
    public ChildCreatureData data = null;

    public override RiskLevel GetRiskLevel()
    {
        return GetRiskLevelStringToEnum(this.riskLevel);
    }

    public RwbpType GetAttackType()
    {
        return EnumTextConverter.GetRwbpType(this.attackType);
    }
}

public class ChildCreatureData
{
    public string name = string.Empty;

    public string codeId = string.Empty;
}
