/*
 * Static apostle lookup tables: GetApostleType maps an apostle index to its type, and
 * GetApostleGenInfo maps a type to the script name and animator prefab used to create that
 * apostle. The constants also hold the dead-animator names for each type.
 */
using UnityEngine;

namespace WhiteNightSpace
{
    public static class ApostleStaticInfo
    {
        /// <summary>
        /// Namespace-qualified class names, one per apostle type.
        /// </summary>
        public const string ScytheApostleScript = "WhiteNightSpace.ScytheApostle";
        public const string WandApostleScript = "WhiteNightSpace.WandApostle";
        public const string SpearApostleScript = "WhiteNightSpace.SpearApostle";
        public const string ScytheApostlePrefab = "Unit/CreatureAnimator/Apostle/ScytheApostleAnim";
        public const string WandApostlePrefab = "Unit/CreatureAnimator/Apostle/WandApostleAnim";
        public const string SpearApostlePrefab = "Unit/CreatureAnimator/Apostle/SpearApostleAnim";
        public const string ScytheApostleDead = "ScytheApostleDead";
        public const string WandApostleDead = "WandApostleDead";
        public const string SpearApostleDead = "SpearApostleDead";
        /// <summary>
        /// Index 11 is the betrayer, 3 to 5 are wand and 6 to 9 are spear; every other value,
        /// including 0 to 2, 10 and negatives, falls to SCYTHE.
        /// </summary>
        public static ApostleType GetApostleType(int index)
        {
            switch (index)
            {
                case 11:
                    return ApostleType.BETRAYER;
                case 3:
                case 4:
                case 5:
                    return ApostleType.WAND;
                case 6:
                case 7:
                case 8:
                case 9:
                    return ApostleType.SPEAR;
            default:
                    return ApostleType.SCYTHE;
                
            }
        }

        /// <summary>
        /// Every branch assigns both out parameters, as C# requires; BETRAYER shares the default
        /// branch with any unlisted type.
        /// </summary>
        public static void GetApostleGenInfo(ApostleType type, out string script, out string prefab)
        {
            switch (type)
            {
                case ApostleType.SCYTHE:
                    prefab = ScytheApostlePrefab;
                    script = ScytheApostleScript;
                    break;
                case ApostleType.WAND:
                    prefab = WandApostlePrefab;
                    script = WandApostleScript;
                    break;
                case ApostleType.SPEAR:
                    prefab = SpearApostlePrefab;
                    script = SpearApostleScript;
                    break;
                case ApostleType.BETRAYER:
                default:
                    prefab = string.Empty;
                    script = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Both indices fall in GetApostleType's default branch, so they resolve to SCYTHE.
        /// </summary>
        public static int[] GuardApostleAry = new int[2] { 0, 10 } ;
    }
}
