/*
 * Static data of one abnormality as GameStaticDataLoader reads it from CreatureList.xml: its codes
 * and names, risk level, work and kit kind, health, speed, counter, mood bounds, the per-level work
 * chances, the defense and special-attack tables, observation regions and bonuses, the maximum
 * observation's dialogue, sounds, speech, narration and text parameters. A creature that spawns
 * children carries their type in childTypeInfo.
 */
using System;
using System.Collections.Generic;

public class CreatureTypeInfo
{
    public long id;
    public string codeId = string.Empty;
    public string name = string.Empty;
    public string collectionName = string.Empty;

    /// <summary>
    /// Name of the class that gives the creature its behaviour.
    /// </summary>
    public string script = string.Empty;

    public string riskLevelText = "ZAYIN";

    public CreatureWorkType creatureWorkType = CreatureWorkType.NORMAL;
    public CreatureKitType creatureKitType = CreatureKitType.NONE;

    public int maxHp;
    public float speed;
    public int qliphothMax;
    public bool isEscapeAble;

    public string portraitSrc = string.Empty;
    public string _tempPortrait = string.Empty;

    public DamageInfo workDamage;

    public FeelingStateCubeBounds feelingStateCubeBounds = new FeelingStateCubeBounds();
    public CreatureWorkProbTable workProbTable = new CreatureWorkProbTable();
    public CreatureDefenseTable defenseTable = new CreatureDefenseTable();
    public CreatureSpecialDamageTable creatureSpecialDamageTable = new CreatureSpecialDamageTable();
    public CreatureObserveBonusList observeBonus = new CreatureObserveBonusList();
    public CreatureStaticData creatureStaticData = new CreatureStaticData();
    public CreatureMaxObserve maxObserveModule = new CreatureMaxObserve();

    /// <summary>
    /// The gear made from the creature (weapon and armour, bought) and its gift (gained by chance
    /// at the end of a work), each with the observation level it needs.
    /// </summary>
    public List<CreatureEquipmentMakeInfo> equipMakeInfos = new List<CreatureEquipmentMakeInfo>();

    /// <summary>
    /// The creature's gift, null when it has none.
    /// </summary>
    public CreatureEquipmentMakeInfo GetGiftMakeInfo()
    {
        return equipMakeInfos.Find(x => x.equipTypeInfo.type == EquipmentTypeInfo.EquipmentType.SPECIAL);
    }

    /// <summary>
    /// How many observation levels there are.
    /// </summary>
    public int maxObserveLevel;

    /// <summary>
    /// Sound key to the path of its clip.
    /// </summary>
    public Dictionary<string, string> soundTable = new Dictionary<string, string>();

    public virtual string riskLevel
    {
        get { return riskLevelText; }
    }

    /// <summary>
    /// The risk level as it is, whatever the player has observed.
    /// </summary>
    public string riskLevelForce
    {
        get { return riskLevel; }
    }

    public string portraitSrcForcely
    {
        get { return portraitSrc; }
    }

    public int MaxObserveLevel
    {
        get { return maxObserveLevel; }
    }

    public string GetName()
    {
        return name;
    }

    public virtual RiskLevel GetRiskLevel()
    {
        return GetRiskLevelStringToEnum(riskLevel);
    }

    /// <summary>
    /// Reads "TETH", "teth" and so on; text that is no risk level gives ZAYIN.
    /// </summary>
    public static RiskLevel GetRiskLevelStringToEnum(string riskLevel)
    {
        try
        {
            return (RiskLevel)Enum.Parse(typeof(RiskLevel), riskLevel.Trim(), true);
        }
        catch (Exception)
        {
            return RiskLevel.ZAYIN;
        }
    }

    /// <summary>
    /// The data of the creatures this one makes (CreatureModel.AddChildCreatureModel), or null.
    /// </summary>
    public ChildCreatureTypeInfo childTypeInfo;

    /// <summary>
    /// Speech key to the line the creature says (CreatureModel.ShowCreatureSpeech).
    /// </summary>
    public Dictionary<string, string> speechTable = new Dictionary<string, string>();

    /// <summary>
    /// Narration key to the work log text, with {0}.. places (CreatureModel.ShowNarrationText).
    /// </summary>
    public Dictionary<string, string> narrationTable = new Dictionary<string, string>();

    /// <summary>
    /// The observation cost of each region of the creature's record.
    /// </summary>
    public List<ObserveInfoData> observeData = new List<ObserveInfoData>();

    /// <summary>
    /// The special-skill tips the creature's info panel reveals one by one.
    /// </summary>
    public CreatureSpecialSkillTipTable specialSkillTable = new CreatureSpecialSkillTipTable();
}
