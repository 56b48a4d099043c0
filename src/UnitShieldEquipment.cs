/*
 * Tracks current hp itself, while max health, defence and movement come from metaInfo.
 */
using UnityEngine;

public class UnitShieldEquipment
{
    public ShieldTypeInfo metaInfo;
    public float hp;

    public int maxHp { get { return metaInfo.maxHp; } }
    public int defense { get { return metaInfo.defense; } }
    public float movement { get { return metaInfo.movement; } }
}
