/*
 * Adds no behaviour of its own, so every weapon hook falls through to EquipmentScriptBase.
 */
using UnityEngine;

public class SharkWeapon : EquipmentScriptBase
{
   
}
