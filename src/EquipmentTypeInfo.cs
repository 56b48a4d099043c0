/*
 * Static data of one piece of gear (weapon, armour or gift) as GameStaticDataLoader reads it from
 * EquipmentList.xml. The name and description are localization keys, resolved when read.
 */
public class EquipmentTypeInfo
{
    public enum EquipmentType
    {
        WEAPON,
        ARMOR,
        SPECIAL
    }

    public int id;
    public EquipmentType type = EquipmentType.WEAPON;

    /// <summary>
    /// Localization keys of the name and the description.
    /// </summary>
    public string nameId = string.Empty;
    public string descId = string.Empty;

    public string grade = "1";

    /// <summary>
    /// Seconds between attacks, and the reach of a weapon.
    /// </summary>
    public float attackSpeed = 1f;
    public float range = 1f;

    /// <summary>
    /// The first damage entry; weapons with several hits list them all in damageInfos.
    /// </summary>
    public DamageInfo damageInfo;
    public DamageInfo[] damageInfos = new DamageInfo[0];
    public string[] animationNames = new string[0];

    /// <summary>
    /// A gift's body region and the sprite shown there.
    /// </summary>
    public string attachPos = string.Empty;
    public string sprite = string.Empty;

    /// <summary>
    /// Name of the class that gives the gear its behaviour.
    /// </summary>
    public string script = string.Empty;

    public string Name
    {
        get { return LocalizeTextDataModel.instance.GetText(nameId); }
    }

    public string Description
    {
        get { return LocalizeTextDataModel.instance.GetText(descId); }
    }

    public string Grade
    {
        get { return grade; }
    }

    /// <summary>
    /// An armour's defence and a gift's stat bonus; null when the data gives none.
    /// </summary>
    public DefenseInfo defenseInfo;
    public EGObonusInfo bonus;

    /// <summary>
    /// How a weapon's hits reach units besides its target; the levels an agent needs to wear it.
    /// </summary>
    public SplashInfo splashInfo = new SplashInfo();
    public EgoRequire[] requires = new EgoRequire[0];
}
