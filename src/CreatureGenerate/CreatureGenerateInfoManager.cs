/*
 * Chooses the creatures offered on a day. Init fills the pools, by risk level, with every
 * creature type of the data that may come to the facility (not a tool kept for events, not one
 * already there); GetCreature(day) draws up to three of them with the day's risk weights
 * (CreatureSelectData), taking each drawn id out of its pool. The tutorial's creature is the
 * tutorial's only one and is removed from the draw of any other game.
 */
using System.Collections.Generic;

namespace CreatureGenerate
{
    public class CreatureGenerateInfoManager
    {
        private static CreatureGenerateInfoManager _instance;

        public static CreatureGenerateInfoManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CreatureGenerateInfoManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Ids of the data at or above this are event and ordeal creatures, never offered.
        /// </summary>
        public const long specialCreatureIdStart = 1000000L;

        public Dictionary<RiskLevel, List<long>> CreatureList = new Dictionary<RiskLevel, List<long>>();

        /// <summary>
        /// The risk weights (ZAYIN to ALEPH) of the three offers, by the first day they apply from.
        /// </summary>
        private static readonly int[] weightDays = new int[] { 0, 5, 10, 20 };
        private static readonly float[][] weights = new float[][]
        {
            new float[] { 0.5f, 0.5f, 0f, 0f, 0f },
            new float[] { 0.2f, 0.4f, 0.4f, 0f, 0f },
            new float[] { 0.1f, 0.2f, 0.4f, 0.3f, 0f },
            new float[] { 0.05f, 0.15f, 0.3f, 0.35f, 0.15f },
        };

        public void Init()
        {
            CreatureList = new Dictionary<RiskLevel, List<long>>();
            foreach (RiskLevel level in System.Enum.GetValues(typeof(RiskLevel)))
            {
                CreatureList.Add(level, new List<long>());
            }
            foreach (CreatureTypeInfo info in CreatureTypeList.instance.GetList())
            {
                if (info.id >= specialCreatureIdStart || CreatureManager.instance.FindCreature(info.id) != null)
                {
                    continue;
                }
                CreatureList[info.GetRiskLevel()].Add(info.id);
            }
        }

        /// <summary>
        /// The tutorial's creature (DummyCreature in the data), the one creature of each tutorial scene
        /// and never drawn outside it.
        /// </summary>
        public const long tutorialCreatureId = 100025L;

        public List<long> GetCreature(int day)
        {
            if (GlobalGameManager.instance.gameMode == GameMode.TUTORIAL)
            {
                return new List<long> { tutorialCreatureId };
            }
            float[] dayWeights = weights[0];
            for (int i = 0; i < weightDays.Length; i++)
            {
                if (day >= weightDays[i])
                {
                    dayWeights = weights[i];
                }
            }
            List<float> prob = new List<float>(dayWeights);
            CreatureSelectData select = new CreatureSelectData(day);
            select.SetProb(prob, prob, prob);
            select.SetActionType(GenerateCommonAction.REMOVE, tutorialCreatureId);
            return select.GetCreature();
        }
    }
}
