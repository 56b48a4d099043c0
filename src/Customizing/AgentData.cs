/*
 * The agent being hired or revised in the customizing window: its name, its four stat levels
 * (R fortitude, W prudence, B temperance, P justice) and the levels the player adds on top
 * (statBonus). Apply writes the result into an agent: each stat is set to the least value of its
 * level, unless the agent's value is already at that level.
 */
using UnityEngine;

namespace Customizing
{
    public class AgentData
    {
        /// <summary>
        /// The least stat value of each level, level 1 first; level 6 is the EX level.
        /// </summary>
        private static readonly int[] levelStat = { 15, 30, 45, 65, 85, 100 };

        public string name = string.Empty;
        public int RLevel = 1;
        public int WLevel = 1;
        public int BLevel = 1;
        public int PLevel = 1;
        public StatBonus statBonus = new StatBonus();

        /// <summary>
        /// A new recruit: level 1 in every stat.
        /// </summary>
        public AgentData()
        {
        }

        public AgentData(AgentModel agent)
        {
            name = agent.name;
            RLevel = AgentModel.CalculateStatLevel(agent.primaryStat.hp);
            WLevel = AgentModel.CalculateStatLevel(agent.primaryStat.mental);
            BLevel = AgentModel.CalculateStatLevel(agent.primaryStat.work);
            PLevel = AgentModel.CalculateStatLevel(agent.primaryStat.battle);
        }

        public void Apply(AgentModel agent)
        {
            if (!string.IsNullOrEmpty(name))
            {
                agent.name = name;
            }
            agent.primaryStat.hp = StatOf(agent.primaryStat.hp, RLevel + statBonus.rBonus);
            agent.primaryStat.mental = StatOf(agent.primaryStat.mental, WLevel + statBonus.wBonus);
            agent.primaryStat.work = StatOf(agent.primaryStat.work, BLevel + statBonus.bBonus);
            agent.primaryStat.battle = StatOf(agent.primaryStat.battle, PLevel + statBonus.pBonus);
            agent.hp = agent.maxHp;
            agent.mental = agent.maxMental;
        }

        private static int StatOf(int current, int level)
        {
            level = Mathf.Clamp(level, 1, levelStat.Length);
            int least = levelStat[level - 1];
            int next = level < levelStat.Length ? levelStat[level] : int.MaxValue;
            return current >= least && current < next ? current : least;
        }
    }
}
