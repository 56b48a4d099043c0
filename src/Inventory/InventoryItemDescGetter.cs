/*
 * Turns a weapon's attack speed and range numbers into localized labels. Each value is bucketed
 * into an index of a five-entry key array, and that key is looked up in the localized text table.
 * One overload reads an EquipmentTypeInfo directly and the other reads a WeaponModel's metaInfo,
 * and their range thresholds differ.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Inventory
{
    public static class InventoryItemDescGetter
    {
        /// <summary>
        /// Both arrays run from best at index 0 to worst at index 4; the bucketing in GetWeaponDesc
        /// always yields an index within 0 to 4.
        /// </summary>
        public static string[] AttackSpeedKey = new string[] { "Fastest", "Fast", "Normal", "Slow", "Slowest" };
        public static string[] AttackRangeKey = new string[] { "Longest", "Long", "Middle", "Short", "Shortest" };

        public static void GetWeaponDesc(EquipmentTypeInfo model, out string attackSpeed, out string attackRange)
        {
            float attackSpeedGetter = model.attackSpeed;
            float attackRangeGetter = model.range;

            #region
            int attackSpeedIdx = 0;
            int attackRangeIdx = 0;
            // A larger attackSpeed value yields a slower label: below 1.1 is Fastest, below 2
            // Fast, below 3 Normal, below 5 Slow, else Slowest; for example, 2.5 gives index 2,
            // Normal.
            if (attackSpeedGetter < 1.1)
            {
                attackSpeedIdx = 0;
            }
            else if (attackSpeedGetter < 2)
            {
                attackSpeedIdx = 1;
            }
            else if (attackSpeedGetter < 3)
            {
                attackSpeedIdx = 2;
            }
            else if (attackSpeedGetter < 5)
            {
                attackSpeedIdx = 3;
            }
            else
            { attackSpeedIdx = 4; }

            // Range maps the other way, with larger meaning longer: below 3 Shortest, below 4
            // Short, below 10 Middle, below 20 Long, else Longest; for example, 7 gives Middle.
            if (attackRangeGetter < 3)
            {
                attackRangeIdx = 4;
            }
            else if (attackRangeGetter < 4)
            {
                attackRangeIdx = 3;
            }
            else if (attackRangeGetter < 10)
            {
                attackRangeIdx = 2;
            }
            else if (attackRangeGetter < 20)
            {
                attackRangeIdx = 1;
            }
            else
            {
                attackRangeIdx = 0;
            }

            attackSpeed = GetText(AttackSpeedKey[attackSpeedIdx]);
            attackRange = GetText(AttackRangeKey[attackRangeIdx]);
            #endregion
        }

        public static void GetWeaponDesc(WeaponModel model, out string attackSpeed, out string attackRange)
        {
            float attackSpeedGetter = model.metaInfo.attackSpeed;
            float attackRangeGetter = model.metaInfo.range;

            #region
            int attackSpeedIdx = 0;
            int attackRangeIdx = 0;
            // 공속 수치에 따른 idx change
            if (attackSpeedGetter < 1.1)
            {
                attackSpeedIdx = 0;
            }
            else if (attackSpeedGetter < 2)
            {
                attackSpeedIdx = 1;
            }
            else if (attackSpeedGetter < 3)
            {
                attackSpeedIdx = 2;
            }
            else if (attackSpeedGetter < 5)
            {
                attackSpeedIdx = 3;
            }
            else
            { attackSpeedIdx = 4; }

            // 사거리 수치에 따른 idx change
            // 0 사거리 최장 ~ 4 사거리 최단
            if (attackRangeGetter < 3)
            {
                // Unlike the EquipmentTypeInfo overload, Middle ends at 5 and Long at 10, so a
                // range of 7 reads Long here but Middle there.
                attackRangeIdx = 4;
            }
            else if (attackRangeGetter < 4)
            {
                attackRangeIdx = 3;
            }
            else if (attackRangeGetter < 5)
            {
                attackRangeIdx = 2;
            }
            else if (attackRangeGetter < 10)
            {
                attackRangeIdx = 1;
            }
            else
            {
                attackRangeIdx = 0;
            }

            attackSpeed = GetText(AttackSpeedKey[attackSpeedIdx]);
            attackRange = GetText(AttackRangeKey[attackRangeIdx]);
            #endregion
        }

        /// <summary>
        /// Resolves a label key through LocalizeTextDataModel, so the shown text follows the
        /// current language table.
        /// </summary>
        public static string GetText(string key)
        {
            return LocalizeTextDataModel.instance.GetText(key);
        }
    }
}
