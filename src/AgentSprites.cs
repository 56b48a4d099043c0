/*
 * Serializable holders that tie an agent model to its portrait sprite data. AgentPortrait.Init
 * stores the agent and passes it on to its AgentSpriteData, whose Face and Hair getters read the
 * agent's sprites on each access, so Init must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



    [Serializable]
    public class AgentSpriteData
    {
        public AgentModel agent;

        public Sprite Face { get { return agent.tempFaceSpriteInfo.sprite; } }
        public Sprite Hair { get { return agent.tempHairSpriteInfo.sprite; } }
        public WorkerSpriteSet Sets;

        public void Init(AgentModel agent)
        {
            this.agent = agent;
        }
    }

    [Serializable]
    public class AgentPortrait
    {
        public AgentModel agent;
        public AgentSpriteData spriteData;
        public void Init(AgentModel agent)
        {
            this.agent = agent;
            spriteData.Init(agent);
        }
    }
