/*
 * Keeps the boss's shared tuning as static values: damage per attack as DamageInfo, hit ranges as
 * DamageRange, an attack delay, and the ids given to MakeBattleDesc. Ids with several variants are
 * arrays from which SelectRandomID draws one, and GetP4RandomDamage picks one of the four phase 4
 * damage entries at random. Actions read these fields directly, so changing a value here changes
 * every action that uses it.
 */
using System;

namespace GeburahBoss
{
    public static class GeburahStaticInfo
    {
        /// <summary>
        /// Each entry pairs a damage type with the amounts passed to DamageInfo, either two numbers
        /// or a single one as in P2_OrchestraLast.
        /// </summary>
        public static DamageInfo P1_OneBad = new DamageInfo(RwbpType.W, 25, 35);
        public static DamageInfo P1_SpiderMom = new DamageInfo(RwbpType.R, 25, 35);

        public static DamageInfo P2_Orchestra = new DamageInfo(RwbpType.W, 15, 25);
        public static DamageInfo P2_OrchestraLast = new DamageInfo(RwbpType.W, 40f);
        public static DamageInfo P2_Nullthing = new DamageInfo(RwbpType.R, 70, 90);

        public static DamageInfo P3_LongBird = new DamageInfo(RwbpType.P, 50, 70);
        public static DamageInfo P3_Dango = new DamageInfo(RwbpType.B, 90, 110);
        public static DamageInfo P3_Dango_Multiple = new DamageInfo(RwbpType.B, 8, 12);
        public static DamageInfo P3_To_P4_Multiple = new DamageInfo(RwbpType.B, 10, 15);

        public static DamageInfo P4_RandType_R = new DamageInfo(RwbpType.R, 90, 110);
        public static DamageInfo P4_RandType_W = new DamageInfo(RwbpType.W, 90, 110);
        public static DamageInfo P4_RandType_B = new DamageInfo(RwbpType.B, 90, 110);
        public static DamageInfo P4_RandType_P = new DamageInfo(RwbpType.P, 90, 110);

        public static DamageInfo Greedy_Running = new DamageInfo(RwbpType.R, 100, 100);
        public static DamageInfo Greedy_Arrived = new DamageInfo(RwbpType.R, 290, 310);

        public static DamageInfo Projectile_Magical = new DamageInfo(RwbpType.R, 50, 50);
        public static DamageInfo Projectile_BloodyTree = new DamageInfo(RwbpType.B, 100, 100);
        public static DamageInfo Projectile_Dacapo_Teleport = new DamageInfo(RwbpType.W, 145, 155);
        public static DamageInfo Projectile_Dacapo_Phase = new DamageInfo(RwbpType.W, 300, 300);
        public static DamageInfo Projectile_Mimicri_Phase = new DamageInfo(RwbpType.R, 300, 300);
        public static DamageInfo MimicriArriveDamage = new DamageInfo(RwbpType.R, 450, 550);
        public static DamageInfo MimicriMoveDamage = new DamageInfo(RwbpType.R, 100f);

        /// <summary>
        /// ChaseAction reads these ranges as front and rear distances; P4_ArriveAttack reaches 10
        /// both ways, and P4_RunningAttack reaches 3 ahead and 1 behind.
        /// </summary>
        public static DamageRange MimicriArriveRange = new DamageRange(5, 5);
        public static DamageRange GreedyRunningRange = new DamageRange(4, 0);

        public static DamageRange P1_DefaultAttack = new DamageRange(3, 0.5f);
        public static DamageRange P2_DefaultAttack = new DamageRange(5, 0.5f);
        public static DamageRange P3_LongBirdAttack = new DamageRange(10f, 0f);
        public static DamageRange P4_RunningAttack = new DamageRange(3, 1);

        public static DamageRange P4_ArriveAttack = new DamageRange(10, 10);
        public static DamageRange GreedyArriveRange = new DamageRange(5, 0);

        public static MinMax AttackDelay = new MinMax(1f, 2f);

        /// <summary>
        /// Ids passed to MakeBattleDesc; DefaultAttack falls back to 0 when no mapping applies.
        /// </summary>
        public static int Id_SpiderMom = 0;
        public static int Id_OneBad = 1;
        public static int Id_OneBad_SpiderMom = 2;
        public static int Id_BloodyTree = 3;
        public static int Id_GreedyTeleportStart = 4;
        public static int[] Id_Mimicri = new[] { 5, 6 };
        public static int[] Id_Dacapo = new[] { 7, 8 };
        public static int Id_DacapoThrow = 9;
        public static int Id_MimicriRun = 10;
        public static int Id_MimicriArrive = 11;
        public static int Id_P2ToP3 = 12;
        public static int Id_DangoAppear = 13;
        public static int[] Id_DangoAttack = new[] { 14, 15 };
        public static int[] Id_LongBird = new[] { 16, 17 };
        public static int Id_P3ToP4 = 18;
        public static int Id_P4Start = 19;
        public static int Id_P4ArriveAttack = 20;
        public static int[] Id_RunningAttack = new[] { 21, 22, 23 };
        public static int[] Id_TeleportStart = new[] { 24, 25 };
        public static int[] Id_Groggy = new[] { 26, 27, 28, 29, 30 };
        public static int Id_Dead = 31;

        /// <summary>
        /// Integer Random.Range(1, 5) gives 1 to 4, which is cast to RwbpType; any value matching
        /// none of the four cases falls through to the R entry.
        /// </summary>
        public static DamageInfo GetP4RandomDamage()
        {
            switch ((RwbpType)UnityEngine.Random.Range(1, 5))
            {
                case RwbpType.R:
                    return P4_RandType_R;
                case RwbpType.W:
                    return P4_RandType_W;
                case RwbpType.B:
                    return P4_RandType_B;
                case RwbpType.P:
                    return P4_RandType_P;
            }

            return P4_RandType_R;
        }

        /// <summary>
        /// With params, an existing array such as Id_LongBird is passed as is; for an array of two,
        /// Random.Range(0, 2) gives index 0 or 1. An empty array gives index 0, which is out of
        /// range.
        /// </summary>
        public static int SelectRandomID(params int[] ary)
        {
            return ary[UnityEngine.Random.Range(0, ary.Length)];
        }
    }
}
