/*
 * The order window opened on a unit: management of a creature (pick a work type, then the agent to
 * do it), suppression of an escaped creature, a worker out of its mind or an object (pick the
 * agents to send), or a tool creature (an agent takes it up, and its wearer's slot gives it back).
 * It lists the agents of one department (the target's, or the one chosen with OnSefiraMove) as
 * slots; a slot's click gives its agent the order. The creature's script may change the work
 * buttons (OnOpenCommandWindow), refuse the window (OnOpenWorkWindow) or take a work button for its
 * own action (HasUniqueCommandAction).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CommandWindow
{
    public class CommandWindow : MonoBehaviour
    {
        private static CommandWindow _currentWindow;

        public GameObject ActiveControl;

        /// <summary>
        /// The work buttons: button i chooses the work type of id i + 1; a fifth one, the
        /// creature's own work (GetSpecialSkill).
        /// </summary>
        public Button[] WorkButton = new Button[0];

        /// <summary>
        /// Icons creatures put on their work buttons for their own works.
        /// </summary>
        public Sprite Work_C;
        public Sprite Work_I;
        public Sprite Work_V;
        public Sprite Work_Protection;

        /// <summary>
        /// The colour of the window's department, for texts that take it.
        /// </summary>
        public Color imageColor = Color.white;

        /// <summary>
        /// The colour of the department strip's unopened departments.
        /// </summary>
        public Color SefiraDisabledColor = Color.gray;

        public CommandWindowRegion ManagementRegion;
        public KitCreatureRegion KitRegion;
        public CreatureSuppressRegion SuppressRegion;
        public SefiraMovement SefiraController;

        /// <summary>
        /// Where slots are made from the prefabs; without them the window still orders agents
        /// through OnAgentSelected.
        /// </summary>
        public Transform SlotParent;
        public ManagementSlot ManagementSlotPrefab;
        public SuppressSlot SuppressSlotPrefab;

        private bool _isEnabled;
        private CommandType _currentWindowType;
        private UnitModel _currentTarget;
        private SkillTypeInfo _selectedSkill;
        private SefiraEnum _currentSefira = SefiraEnum.DUMMY;
        private List<AgentSlot> _slots = new List<AgentSlot>();

        public static CommandWindow CurrentWindow
        {
            get { return _currentWindow; }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
        }

        public CommandType CurrentWindowType
        {
            get { return _currentWindowType; }
        }

        public UnitModel CurrentTarget
        {
            get { return _currentTarget; }
        }

        /// <summary>
        /// The id of the chosen work type, -1 before one is chosen.
        /// </summary>
        public int SelectedWork
        {
            get { return _selectedSkill == null ? -1 : (int)_selectedSkill.id; }
        }

        private void Awake()
        {
            if (_currentWindow != null && _currentWindow != this && _currentWindow.gameObject != null)
            {
                Destroy(_currentWindow.gameObject);
            }
            _currentWindow = this;
            for (int i = 0; i < WorkButton.Length; i++)
            {
                int workId = i + 1;
                if (WorkButton[i] != null)
                {
                    if (i < 4)
                    {
                        WorkButton[i].onClick.AddListener(() => OnWorkSelected(workId));
                    }
                    else
                    {
                        WorkButton[i].onClick.AddListener(OnSpecialWorkSelected);
                    }
                }
            }
            SetEnabled(false);
        }

        private void OnDestroy()
        {
            if (_currentWindow == this)
            {
                _currentWindow = null;
            }
        }

        /// <summary>
        /// Opens the scene's window of type on target. Null when the creature refuses it.
        /// </summary>
        public static CommandWindow CreateWindow(CommandType type, UnitModel target)
        {
            return _currentWindow.OpenWindow(type, target) ? _currentWindow : null;
        }

        private bool OpenWindow(CommandType type, UnitModel target)
        {
            CreatureModel creature = target as CreatureModel;
            if (type == CommandType.Management && creature != null && !creature.script.OnOpenWorkWindow())
            {
                return false;
            }
            _currentWindowType = type;
            _currentTarget = target;
            _selectedSkill = null;
            SetEnabled(true);
            SetRegion(type, target);
            if (type == CommandType.Management && creature != null)
            {
                creature.script.OnOpenCommandWindow(WorkButton);
            }
            Sefira sefira = GetTargetSefira(target);
            if (SefiraController != null && SefiraController.ActiveControl != null)
            {
                SefiraController.AreaInit();
            }
            OnSefiraMove(sefira == null ? SefiraEnum.DUMMY : sefira.sefiraEnum);
            return true;
        }

        private void SetRegion(CommandType type, UnitModel target)
        {
            CommandWindowRegion[] regions = { ManagementRegion, SuppressRegion, KitRegion };
            // The suppress region reads a creature; a worker to suppress is shown by its name alone.
            CommandWindowRegion shown = type == CommandType.Suppress && target is CreatureModel ? SuppressRegion : (type == CommandType.KitCreature ? (CommandWindowRegion)KitRegion : ManagementRegion);
            foreach (CommandWindowRegion region in regions)
            {
                if (region != null && region.ActiveControl != null)
                {
                    region.ActiveControl.SetActive(region == shown);
                }
            }
            if (shown != null && shown.ActiveControl != null)
            {
                shown.SetData(target);
            }
        }

        /// <summary>
        /// The department of a creature's room, of a worker, or where the target stands.
        /// </summary>
        private static Sefira GetTargetSefira(UnitModel target)
        {
            Sefira sefira = null;
            if (target is CreatureModel && !((CreatureModel)target).IsEscaped())
            {
                sefira = ((CreatureModel)target).sefira;
            }
            else if (target != null && target.GetMovableNode() != null)
            {
                sefira = target.GetMovableNode().GetCurrentStandingSefira();
            }
            if (sefira == null && target is WorkerModel)
            {
                sefira = ((WorkerModel)target).GetCurrentSefira();
            }
            return sefira;
        }

        private void SetEnabled(bool enabled)
        {
            _isEnabled = enabled;
            if (ActiveControl != null)
            {
                ActiveControl.SetActive(enabled);
            }
        }

        public void CloseWindow()
        {
            SetEnabled(false);
            ClearSlots();
            _currentTarget = null;
            _selectedSkill = null;
        }

        /// <summary>
        /// Lists the agents of another department.
        /// </summary>
        public void OnSefiraMove(SefiraEnum sefira)
        {
            _currentSefira = sefira;
            if (SefiraController != null && SefiraController.ActiveControl != null && sefira != SefiraEnum.DUMMY)
            {
                SefiraController.SetCurrentSefira(sefira);
            }
            ClearSlots();
            AgentSlot prefab = _currentWindowType == CommandType.Suppress ? (AgentSlot)SuppressSlotPrefab : ManagementSlotPrefab;
            if (prefab == null || SlotParent == null)
            {
                return;
            }
            foreach (AgentModel agent in GetAgents())
            {
                AgentSlot slot = Instantiate(prefab);
                slot.transform.SetParent(SlotParent, false);
                slot.gameObject.SetActive(true);
                slot.SetUI(agent);
                ManagementSlot management = slot as ManagementSlot;
                if (management != null && _currentTarget is CreatureModel)
                {
                    management.SetCreature((CreatureModel)_currentTarget);
                    if (_selectedSkill != null)
                    {
                        management.OnSelectWork(_selectedSkill);
                    }
                }
                _slots.Add(slot);
            }
        }

        private void ClearSlots()
        {
            foreach (AgentSlot slot in _slots)
            {
                if (slot != null)
                {
                    Destroy(slot.gameObject);
                }
            }
            _slots.Clear();
        }

        /// <summary>
        /// The living agents on the map in the listed department.
        /// </summary>
        public List<AgentModel> GetAgents()
        {
            List<AgentModel> result = new List<AgentModel>();
            Sefira sefira = SefiraManager.instance.GetSefira(_currentSefira);
            if (sefira == null)
            {
                return result;
            }
            foreach (AgentModel agent in sefira.agentList)
            {
                if (!agent.IsDead() && agent.activated)
                {
                    result.Add(agent);
                }
            }
            return result;
        }

        /// <summary>
        /// Whether agent can take this window's order now.
        /// </summary>
        public bool CanOrder(AgentModel agent)
        {
            if (agent == null || agent.IsDead() || _currentTarget == null)
            {
                return false;
            }
            if (_currentWindowType == CommandType.Suppress)
            {
                return agent != _currentTarget && agent.CheckSuppressCommand();
            }
            return agent.CheckWorkCommand();
        }

        /// <summary>
        /// A work button: the creature may take it for its own action, which closes the window;
        /// else the work is chosen and every slot shows its chance.
        /// </summary>
        public void OnWorkSelected(int workId)
        {
            CreatureModel creature = _currentTarget as CreatureModel;
            if (!_isEnabled || creature == null)
            {
                return;
            }
            if (creature.script.HasUniqueCommandAction(workId))
            {
                CloseWindow();
                return;
            }
            SelectSkill(SkillTypeList.instance.GetData(workId));
        }

        /// <summary>
        /// The creature's own work, when it offers one now.
        /// </summary>
        public void OnSpecialWorkSelected()
        {
            CreatureModel creature = _currentTarget as CreatureModel;
            if (_isEnabled && creature != null)
            {
                SelectSkill(creature.script.GetSpecialSkill());
            }
        }

        private void SelectSkill(SkillTypeInfo skill)
        {
            if (skill == null)
            {
                return;
            }
            _selectedSkill = skill;
            foreach (AgentSlot slot in _slots)
            {
                ManagementSlot management = slot as ManagementSlot;
                if (management != null)
                {
                    management.OnSelectWork(skill);
                }
            }
        }

        /// <summary>
        /// Gives agent the window's order: the chosen work or the tool (the window closes once
        /// the agent takes it), or the suppression of the target (the window stays for more
        /// agents).
        /// </summary>
        public void OnAgentSelected(AgentModel agent)
        {
            if (!_isEnabled || !CanOrder(agent))
            {
                return;
            }
            if (_currentWindowType == CommandType.Suppress)
            {
                agent.Suppress(_currentTarget, true);
                Notice.instance.Send(NoticeName.OnCommandSuppress, agent, _currentTarget);
                return;
            }
            CreatureModel creature = _currentTarget as CreatureModel;
            if (_currentWindowType == CommandType.KitCreature && creature != null)
            {
                if (creature.kitEquipOwner == agent)   // its wearer's slot gives the tool back
                {
                    agent.ReturnKitCreature();
                    CloseWindow();
                }
                else if (UseSkill.InitKitUseAction(agent, creature) != null)
                {
                    CloseWindow();
                }
            }
            else if (_currentWindowType == CommandType.Management && creature != null && _selectedSkill != null)
            {
                if (UseSkill.InitUseSkillAction(_selectedSkill, agent, creature) != null)
                {
                    CloseWindow();
                }
            }
        }

        private void Update()
        {
            if (!_isEnabled)
            {
                return;
            }
            CreatureModel creature = _currentTarget as CreatureModel;
            bool targetGone = _currentTarget == null
                || (_currentWindowType == CommandType.Management && creature != null && creature.IsEscaped())
                || (_currentWindowType == CommandType.Suppress && creature != null && !creature.IsEscaped());
            // The Escape key closes it through the escape menu's control (EscapeUI), which takes it first.
            if (targetGone)
            {
                CloseWindow();
            }
        }
    }
}
