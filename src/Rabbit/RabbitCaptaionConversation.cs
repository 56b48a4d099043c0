/*
 * Builds randomized localized captain lines. Each line type maps to a key prefix, a random variant
 * number is appended, and an active Geburah or Binah boss replaces the variant with the boss name.
 */
using System;

namespace Rabbit
{
    public static	class RabbitCaptaionConversation
    {
        private const string format = "Rabbit_Captain_{0}_";

        /// <summary>
        /// Gives the number of text variants per line type, indexed by the type's integer value.
        /// Random.Range with int bounds excludes the maximum, so a count of 3 gives variants 0 to
        /// 2.
        /// </summary>
        public static int[] keyCount = new int[]
        {
            3,
            3,
            2,
            3,
            4
        };

        public static bool Geburah
        {
            get
            {
                return SefiraBossManager.Instance.CheckBossActivation(SefiraEnum.GEBURAH);
            }
        }

        public static bool Binah
        {
            get
            {
                return SefiraBossManager.Instance.CheckBossActivation(SefiraEnum.BINAH);
            }
        }

        public static string GetKey(RabbitCaptainConversationType type)
        {
            switch (type)
            {
                case RabbitCaptainConversationType.START:
                    return string.Format(format, "Start");
                case RabbitCaptainConversationType.HALF:
                    return string.Format(format, "Half");
                case RabbitCaptainConversationType.ALMOST:
                    return string.Format(format, "Almost");
                case RabbitCaptainConversationType.ALLDEAD:
                    return string.Format(format, "Eliminated");
                case RabbitCaptainConversationType.CLEARED:
                    return string.Format(format, "End");
                default:
                    return string.Empty;
            }
        }

        public static string GetText(RabbitCaptainConversationType type)
        {
            // Binah is checked last, so it wins if both bosses are active. For HALF with variant
            // 1, the key becomes Rabbit_Captain_Half_1.
            var num = UnityEngine.Random.Range(0, keyCount[(int)type]).ToString();
            if (Geburah)
            {
                num = "Geburah";
            }
            if (Binah)
            {
                num = "Binah";
            }
            string key = GetKey(type) + num;
            return LocalizeTextDataModel.instance.GetText(key);
        }
    }
}
