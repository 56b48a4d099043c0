/*
 * An agent's in-game panel: its level grade, and EncounterActiveControl, shown while the agent
 * works on a creature or fights. Init binds the panel to the agent (again after its stats
 * change).
 */
using UnityEngine;
using UnityEngine.UI;

namespace InGameUI
{
    public class AgentUI : MonoBehaviour
    {
        public Text levelText;
        public GameObject EncounterActiveControl;

        private AgentModel _agent;

        public void Init(AgentModel agent)
        {
            _agent = agent;
            levelText.text = AgentModel.GetLevelGradeText(agent);
        }

        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }

        void Update()
        {
            if (_agent == null)
            {
                return;
            }
            bool encounter = !_agent.IsDead() && (_agent.currentSkill != null || _agent.IsAttackState());
            if (EncounterActiveControl.activeSelf != encounter)
            {
                EncounterActiveControl.SetActive(encounter);
            }
        }
    }
}
