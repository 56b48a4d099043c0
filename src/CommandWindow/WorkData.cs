/*
 * The work part of a management slot: for the slot's agent, the creature of the window and the
 * work chosen, the chance of each tick's success and the seconds a tick takes, as the work
 * itself would reckon them (UseSkill). Nothing shows until a work is chosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CommandWindow
{
    [Serializable]
    public class WorkData
    {
        public GameObject ActiveControl;
        public Text SuccessRateText;
        public Text WorkSpeedText;

        [NonSerialized]
        private AgentModel _agent;
        [NonSerialized]
        private CreatureModel _creature;
        [NonSerialized]
        private SkillTypeInfo _skill;

        public void SetData(AgentModel agent)
        {
            _agent = agent;
        }

        public void SetCreature(CreatureModel creature)
        {
            _creature = creature;
            _skill = null;
        }

        public void SetCurrentWork(SkillTypeInfo skill)
        {
            _skill = skill;
            CheckCurrentSkill();
        }

        /// <summary>
        /// The chosen work as it would run, not started; null when agent, creature or work is
        /// missing.
        /// </summary>
        public UseSkill GetPreview()
        {
            if (_agent == null || _creature == null || _skill == null)
            {
                return null;
            }
            return new UseSkill(_skill, _agent, _creature);
        }

        public void CheckCurrentSkill()
        {
            UseSkill preview = GetPreview();
            if (ActiveControl != null)
            {
                ActiveControl.SetActive(preview != null);
            }
            if (preview == null)
            {
                return;
            }
            if (SuccessRateText != null)
            {
                SuccessRateText.text = Mathf.RoundToInt(preview.GetWorkSuccessProb() * 100f) + "%";
            }
            if (WorkSpeedText != null)
            {
                WorkSpeedText.text = preview.secondsPerTick.ToString("0.0") + "s";
            }
        }
    }
}
