/*
 * Holds the sound paths that the boss actions pass to MakeSound; most are built by prefixing the
 * boss folder, while a few point into the shared Weapons folder.
 */
namespace GeburahBoss
{
    public static class GeburahSoundInfo
    {
        /// <summary>
        /// Static fields initialize in textual order, so this folder must stay declared above the
        /// fields that use it; moved below them, those fields would be built with a null prefix,
        /// which concatenates as an empty string.
        /// </summary>
        public static string GeburahSoundFolder = "SefiraBoss/Geburah/";

        public static string P1_Attack_0 = GeburahSoundFolder + "Gebura_Phase1_Atk1";
        public static string P1_Attack_1 = GeburahSoundFolder + "Gebura_Phase1_Atk2";

        public static string P2_Attack_0 = GeburahSoundFolder + "Gebura_Phase2_Atk1";
        public static string S1_Spear = GeburahSoundFolder + "Gebura_Phase2_Spear";
        public static string P2_Attack_1 = "Weapons/silent2_1";
        public static string P2_Attack_2 = "Weapons/silent2_2";
        public static string P2_Attack_3 = "Weapons/silent2_3";

        public static string P3_Attack_2 = GeburahSoundFolder + "Gebura_Phase3_Atk3";

        public static string P4_Attack_1 = GeburahSoundFolder + "Gebura_Phase4_Atk1";

        public static string P3_To_P4_1 = GeburahSoundFolder + "Gebura_Phase3_Change_justice";

        public static string P4_Attack_End_0 = "Weapons/judgement2_3";
        public static string P4_Attack_End_1 = "Weapons/judgement2_4";

        /// <summary>
        /// A prefix, not a full name: ChaseAction appends a number from 1 to 3.
        /// </summary>
        public static string P4_Chase_End = "Weapons/judgement2_";

        public static string Teleport_Damage = GeburahSoundFolder + "Gebura_TeleportDamage";

        public static string P2_Attack_3_0 = GeburahSoundFolder + "Gebura_Phase2_Throw";
        public static string P2_Attack_3_1 = GeburahSoundFolder + "Gebura_Phase2_Cast";
        public static string P2_Attack_3_2 = GeburahSoundFolder + "Gebura_Phase2_CastAtk";

        public static string P2_To_P3_0 = GeburahSoundFolder + "Gebura_Phase2_Throw";
        public static string P2_To_P3_1 = GeburahSoundFolder + "Gebura_Phase2_Change";

        public static string P3_Attack_1_0 = GeburahSoundFolder + "Gebura_Phase3_Atk1";
        public static string P3_Attack_1_1 = GeburahSoundFolder + "Gebura_Phase3_Atk2";

        public static string P3_To_P4_0 = GeburahSoundFolder + "Gebura_Phase3_Change";

        public static string Rest = GeburahSoundFolder + "Gebura_Rest";

        public static string Teleport_0 = GeburahSoundFolder + "Gebura_Phase3_Teleport";

        /// <summary>
        /// Teleport_1 and Teleport_End name the same file, as do P2_Attack_3_0 and P2_To_P3_0.
        /// </summary>
        public static string Teleport_1 = GeburahSoundFolder + "Gebura_Teleport_Finish";

        public static string Teleport_Start = GeburahSoundFolder + "Gebura_Teleport_Start";
        public static string Teleport_End = GeburahSoundFolder + "Gebura_Teleport_Finish";
    }
}
