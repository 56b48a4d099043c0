/// <summary>
/// Adds no behaviour; every equipment hook falls through to EquipmentScriptBase unchanged.
/// </summary>
public class SnowWhiteGift : EquipmentScriptBase
{
}
