using UnityEngine;

public class LumberjackWeapon : EquipmentScriptBase
{
}
