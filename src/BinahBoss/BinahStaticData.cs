/*
 * Central tuning table for the boss: randomly picked damage types, fixed attack damage pairs per
 * type, timing ranges, a probability, dialogue id groups and sound resource paths, all held as
 * static fields. The random helpers draw from UnityEngine.Random or MinMax, so each call can give
 * a different result.
 */
using System;
using UnityEngine;

namespace BinahBoss
{
    public static class BinahStaticData
    {
        /// <summary>
        /// The draw is cast straight to RwbpType, so this range must only yield values that are
        /// defined members of that enum.
        /// </summary>
        static MinMax RwbpRange = new MinMax(1f, 5f);

        public static RwbpType RandType
        {
            get => (RwbpType)RwbpRange.GetRandomInt();
        }
        public static RwbpType GetRwbpTypeRandom(MinMax range)
            => (RwbpType)range.GetRandomInt();

        /// <summary>
        /// UnityEngine.Random.Range with int arguments excludes the upper bound, so any index from
        /// 0 to Length - 1 can come out; an empty array gives index 0 and throws.
        /// </summary>
        public static int SelectRandomID(params int[] ary)
            => ary[UnityEngine.Random.Range(0, ary.Length)];

        
        /// <summary>
        /// The four blade entries differ only in damage type and share the 220 and 300 values, as
        /// do the four column entries below with 70 and 84.
        /// </summary>
        public static DamageInfo First_Blade_R = new DamageInfo(RwbpType.R, 220, 300);
        public static DamageInfo First_Blade_W = new DamageInfo(RwbpType.W, 220, 300);
        public static DamageInfo First_Blade_B = new DamageInfo(RwbpType.B, 220, 300);
        public static DamageInfo First_Blade_P = new DamageInfo(RwbpType.P, 220, 300);

        public static DamageInfo Second_BlackThron = new DamageInfo(RwbpType.B, 33, 40);

        public static DamageInfo Third_Column_R = new DamageInfo(RwbpType.R, 70, 84);
        public static DamageInfo Third_Column_W = new DamageInfo(RwbpType.W, 70, 84);
        public static DamageInfo Third_Column_B = new DamageInfo(RwbpType.B, 70, 84);
        public static DamageInfo Third_Column_P = new DamageInfo(RwbpType.P, 70, 84);

        public static DamageInfo Wave_Damage = new DamageInfo(RwbpType.B, 17, 20);


        public static MinMax AttackDelay = new MinMax(20f, 25f);
        public static MinMax EightColumnDelay = new MinMax(60f, 75f);
        /// <summary>
        /// Both bounds are 30, so this range has no spread.
        /// </summary>
        public static MinMax BinahGroggyTime = new MinMax(30f, 30f);

        public static float EightColumnProb = 0.25f;

        /// <summary>
        /// Each group of ids is an int array and can be passed straight to SelectRandomID, which
        /// takes a params array; single ids are plain ints.
        /// </summary>
        public static int[] ID_BladeThrow_Start = new int[] { 0, 1, 2 };
        public static int ID_BladeThrow_End = 3;

        public static int[] ID_Thorn_Start = new int[] { 4, 5, 6 };

        public static int[] ID_ColumnThrow_Start = new int[] { 7, 8, 9 };
        public static int[] ID_ColumnThrow_End = new int[] { 10, 11, 12 };

        public static int[] ID_EightColumn_Start = new int[] { 13, 14 };

        public static int ID_GoldenOverload_Success = 15;
        public static int ID_GoldenOverload_Failure = 16;

        public static int ID_BlackOverload_Success = 17;
        public static int ID_BlackOverload_Failure = 18;

        public static int ID_WaveOverload_Success = 19;
        public static int ID_WaveOverload_Failure = 20;

        public static int ID_ColumnOverload_Success = 21;
        public static int ID_ColumnOverload_Failure = 22;
    }

    public static class BinahSoundInfo
    {
        /// <summary>
        /// Static fields initialize in textual order, so the folder must stay above the paths built
        /// from it; moved below them, it would still be null when they are concatenated and each
        /// path would lose its folder prefix.
        /// </summary>
        public static string BinahSoundFolder = "SefiraBoss/Binah/";

        public static string DefaultOverload = BinahSoundFolder + "Binah_Meltdown";
        public static string OverloadClear = BinahSoundFolder + "Binah_Clear";
        public static string OverloadClearAll = BinahSoundFolder + "Binah_ClearAll";

        public static string Attack1 = BinahSoundFolder + "Binah_Atk1";
        public static string Attack2 = BinahSoundFolder + "Binah_Atk2";
        public static string Attack3 = BinahSoundFolder + "Binah_Atk3"; 
        public static string Attack3_Column = BinahSoundFolder + "Binah_Atk3_Stone"; 

        public static string Thorn_Pin = BinahSoundFolder + "Binah_Pin";
        public static string Thorn_Create = BinahSoundFolder + "Binah_WaveCreate";
        public static string Thron_Move = BinahSoundFolder + "Binah_WaveMove";

        public static string Attack4_Start = BinahSoundFolder + "Binah_Atk4_CastStart";
        public static string Attack4_Loop = BinahSoundFolder + "Binah_Atk4_CastLoop";
        public static string Attack4_CreateColumn = BinahSoundFolder + "Binah_Atk4_make";
        public static string Attack4_LastColumn = BinahSoundFolder + "Binah_Atk4_CastCharge";
        public static string Attack4_CastEnd = BinahSoundFolder + "Binah_Atk4_CastEnd";
    }
}
