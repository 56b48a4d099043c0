/*
 * The customizing window of the agent window: hiring a new agent (GENERATE) or raising the stats
 * of one already hired (REVISE). The stat panel (StatUI) lets the player add levels; each added
 * level costs LOB (StatUI's cost tables). Confirm pays the cost from MoneyModel and writes the
 * result into the agent: a hired agent joins the spare agents of the deployment window, with the
 * look (Appearance) drawn for it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Customizing
{
    public class CustomizingWindow : MonoBehaviour
    {
        private static CustomizingWindow _currentWindow;

        public static CustomizingWindow CurrentWindow
        {
            get { return _currentWindow; }
        }

        public Color Normal = Color.white;
        public Color Blue = new Color(0.3f, 0.6f, 1f);
        public StatUI statUI;
        public InputField NameInput;
        public Text CostText;

        private bool _isEnabled;
        private bool _statUIReady;
        private CustomizingType _currentType = CustomizingType.GENERATE;
        private AgentData _currentData;
        private AgentModel _currentAgent;
        private Appearance _appearance;

        public bool IsEnabled
        {
            get { return _isEnabled; }
        }

        /// <summary>
        /// LOB the confirm takes: the added stat levels.
        /// </summary>
        public int CurrentCost
        {
            get { return statUI.CurrentAdditionalCost; }
        }

        private void Awake()
        {
            _currentWindow = this;
        }

        private void OnDestroy()
        {
            if (_currentWindow == this)
            {
                _currentWindow = null;
            }
        }

        /// <summary>
        /// Opens the window to hire (agent null) or to revise agent.
        /// </summary>
        public void Open(CustomizingType type, AgentModel agent)
        {
            _currentWindow = this;
            _currentType = type;
            _currentAgent = type == CustomizingType.REVISE ? agent : null;
            _currentData = _currentAgent == null ? new AgentData() : new AgentData(_currentAgent);
            if (!_statUIReady)
            {
                statUI.Init();
                _statUIReady = true;
            }
            statUI.Init(_currentData, type == CustomizingType.GENERATE);
            NameInput.text = _currentData.name;
            if (type == CustomizingType.GENERATE)
            {
                OnClickAppearance();
            }
            _isEnabled = true;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Draws another look for the agent being hired.
        /// </summary>
        public void OnClickAppearance()
        {
            WorkerSprite.WorkerSprite look = new WorkerSprite.WorkerSprite();
            WorkerSprite.WorkerSpriteManager.instance.SetRandomSprite(look);
            _appearance = new Appearance();
            _appearance.spriteSet = look;
            _appearance.FrontHair = look.FrontHair;
            _appearance.RearHair = look.RearHair;
            _appearance.Eyebrow_Def = look.EyeBrow;
            _appearance.Eyebrow_Battle = look.BattleEyeBrow;
            _appearance.Eyebrow_Panic = look.PanicEyeBrow;
            _appearance.Eye_Def = look.Eye;
            _appearance.Eye_Panic = look.EyePanic;
            _appearance.Eye_Dead = look.EyeDead;
            _appearance.Mouth_Def = look.Mouth;
            _appearance.Mouth_Battle = look.BattleMouth;
            _appearance.Mouth_Panic = look.PanicMouth;
            _appearance.SetResrouceData();
        }

        public void Close()
        {
            _isEnabled = false;
            gameObject.SetActive(false);
        }

        private void Update()
        {
            CostText.text = CurrentCost.ToString();
        }

        /// <summary>
        /// Pays and hires or revises. False, and nothing changes, when LOB is short.
        /// </summary>
        public bool OnClickConfirm()
        {
            if (!_isEnabled)
            {
                return false;
            }
            if (!MoneyModel.instance.Sub(CurrentCost))
            {
                Debug.Log("[Customizing] refused: " + CurrentCost + " LOB asked, " + MoneyModel.instance.money + " held");
                return false;
            }
            _currentData.statBonus = statUI.GetBonus();
            _currentData.name = NameInput.text;
            AgentModel agent = _currentAgent;
            if (_currentType == CustomizingType.GENERATE)
            {
                agent = AgentManager.instance.AddSpareAgentModel();
                if (DeployUI.instance != null)
                {
                    DeployUI.instance.agentList.AddAgent(agent);
                }
            }
            _currentData.Apply(agent);
            if (_currentType == CustomizingType.GENERATE)
            {
                agent.spriteData = _appearance.spriteSet;
            }
            Notice.instance.Send(NoticeName.InitAgent, agent);
            Debug.Log("[Customizing] " + agent.GetUnitName() + (_currentType == CustomizingType.GENERATE ? " hired (hair " + SpriteName(agent.spriteData.FrontHair) + ", eye " + SpriteName(agent.spriteData.Eye) + ")" : " revised") + " for " + CurrentCost + " LOB, " + MoneyModel.instance.money + " left");
            Notice.instance.Send(NoticeName.OnWorkerReinforcementAccepted, agent);
            Close();
            return true;
        }

        private static string SpriteName(Sprite sprite)
        {
            return sprite == null ? "none" : sprite.name;
        }
    }
}
