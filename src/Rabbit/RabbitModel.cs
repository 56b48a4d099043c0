/*
 * Provides localized, randomly varied speech lines for squad members and shows them in a timed
 * bubble. A conversation type is turned into a key prefix, and a random numbered variant is
 * appended and looked up. RabbitSpeech shows a line only by chance, then resizes the bubble's
 * padding each Execute call until its timer ends and tells the owning unit.
 */
using UnityEngine;

namespace Rabbit
{
    public static class RabbitConversationText
    {
        private const string txt = "Rabbit_Unit_{0}_";
        /// <summary>
        /// Number of localized variants for each conversation type. The array is indexed by the
        /// enum's integer value, so its order must follow the enum declaration.
        /// </summary>
        public static int[] keyCount = new int[]
        {
            4, //Start
            2, //Encounter_Agent
            4, //Encounter_Officer
            5, //Encounter_Creature_Teth
            5, //Encounter_Creature_He
            5, //Encounter_Creature_Waw
            3, //Encounter_Creature_Aleph
            5, //Panic
            3, //SectorClear
            0 //Stealth
        };
        public static string GetKey(RabbitConversationType type)
        {
            switch (type)
            {
                case RabbitConversationType.START:
                    return string.Format(txt, "Start");
                case RabbitConversationType.ENCOUNTER_AGENT:
                    return string.Format(txt, "Encounter_Agent");
                case RabbitConversationType.ENCOUNTER_OFFICER:
                    return string.Format(txt, "Encounter_Officer");
                case RabbitConversationType.ENCOUNTER_CREATURE_TETH:
                    return string.Format(txt, "Encounter_Creature_TETH");
                case RabbitConversationType.ENCOUNTER_CREATURE_HE:
                    return string.Format(txt, "Encounter_Creature_HE");
                case RabbitConversationType.ENCOUNTER_CREATURE_WAW:
                    return string.Format(txt, "Encounter_Creature_WAW");
                case RabbitConversationType.ENCOUNTER_CREATURE_ALEPH:
                    return string.Format(txt, "Encounter_Creature_ALEPH");
                case RabbitConversationType.PANIC:
                    return string.Format(txt, "Panic");
                case RabbitConversationType.SECTORCLEAR:
                    return string.Format(txt, "SectorClear");
                default:
                    return string.Empty;
            }
        }

        public static string GetText(RabbitConversationType type)
        {
            string key = GetKey(type);
            // Integer Random.Range excludes the maximum, so for START (4 variants) the key becomes
            // "Rabbit_Unit_Start_" followed by 0 to 3.
            return LocalizeTextDataModel.instance.GetText(key + UnityEngine.Random.Range(0, keyCount[(int)type]));
        }
    }

    [System.Serializable]
    public class RabbitSpeech
    {
        public GameObject rootActiveControl;

        public UnityEngine.UI.Text speechText;
        public UnityEngine.UI.Image speechBg;
        public Timer speechTimer = new Timer();
        public UnityEngine.UI.VerticalLayoutGroup layout;

        private RabbitUnit _unit;
        /// <summary>
        /// With the default 0.25, roughly one Speech call in four actually shows the bubble.
        /// </summary>
        public float currentSpeechProb = 0.25f;

        public void Init(RabbitUnit unit)
        {
            _unit = unit;
            rootActiveControl.SetActive(false);
        }


        public void Execute()
        {
            // Executes only while a speech is running, so an idle bubble does no layout work.
            if (speechTimer.started)
            {
                float textHeight = speechText.preferredHeight;

                // Text up to 100 high is centred with half of the leftover space, capped at 50,
                // above and below. For example, a height of 40 leaves 60 and gives 30 on each
                // side, and a height of 0 gives 50. Taller text gets a fixed 10.
                if (textHeight <= 100)
                {
                    float maxHeight = 100f - textHeight;
                    var p = layout.padding;
                    int empty = Mathf.Min(50, (int)(maxHeight / 2));
                    layout.padding.top = empty;
                    p.bottom = empty;
                }
                else
                {
                    var p = layout.padding;
                    int empty = 10;
                    layout.padding.top = empty;
                    p.bottom = empty;
                }

                // When the timer expires, the bubble is hidden before the unit is notified, so
                // OnSpeechEnd sees it closed.
                if (speechTimer.RunTimer())
                {
                    rootActiveControl.SetActive(false);
                    _unit.OnSpeechEnd();
                }
            }
        }

        public void Speech(string text, float speechTime = 3f)
        {
            // A failed roll drops the text entirely. Nothing is queued, and any bubble already
            // shown keeps its current text and timer.
            if(Random.value <= currentSpeechProb)
            {
                speechTimer.StartTimer(speechTime);
                rootActiveControl.SetActive(true);
                speechText.text = text;
            }
        }

        public void SetSpeechProb(float prob)
        {
            currentSpeechProb = prob;
        }
    }
}
