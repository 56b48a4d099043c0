/*
 * The agent window: the name, grade, four stat levels, health, mind and gear of one agent. Pointing
 * at an agent shows it for a while (an overlay); a click pins it, so the window keeps it while the
 * pointer moves on, until it is unpinned. The window also holds the customizing window for hiring
 * new agents and raising their stats (CUSTOMIZING type).
 */
using UnityEngine;
using UnityEngine.UI;

public class AgentInfoWindow : MonoBehaviour
{
    public enum AgentInfoWindowType
    {
        NORMAL,
        CUSTOMIZING
    }

    private static AgentInfoWindow _currentWindow;

    public static AgentInfoWindow currentWindow
    {
        get { return _currentWindow; }
    }

    public GameObject normalRoot;
    public Text AgentName;
    public Text Grade;
    public Text[] StatLevel;
    public Text Hp;
    public Text Mental;
    public Text Weapon;
    public Text Armor;
    /// <summary>One slot a region (its region set in the prefab): the gift the agent wears there.</summary>
    public InGameUI.AgentGiftSlot[] GiftSlots;
    public Customizing.CustomizingWindow customizingWindow;

    private bool _isEnabled;
    private AgentInfoWindowType _windowType = AgentInfoWindowType.NORMAL;
    private AgentModel _currentAgent;
    private AgentModel _pinnedAgent;

    public bool IsEnabled
    {
        get { return _isEnabled; }
    }

    public AgentInfoWindowType WindowType
    {
        get { return _windowType; }
    }

    public AgentModel PinnedAgent
    {
        get { return _pinnedAgent; }
    }

    private static AgentInfoWindow GetWindow()
    {
        return _currentWindow;
    }

    /// <summary>
    /// Shows agent; pin keeps it shown until it is unpinned.
    /// </summary>
    public static AgentInfoWindow CreateWindow(AgentModel agent, bool pin)
    {
        AgentInfoWindow window = GetWindow();
        window.Open(AgentInfoWindowType.NORMAL);
        window.SetAgent(agent);
        if (pin)
        {
            window.PinCurrentAgent();
        }
        return window;
    }

    /// <summary>
    /// Opens the customizing window: hiring (GENERATE) or revising agent (REVISE).
    /// </summary>
    public static AgentInfoWindow CreateCustomizingWindow(CustomizingType type, AgentModel agent)
    {
        AgentInfoWindow window = GetWindow();
        window.Open(AgentInfoWindowType.CUSTOMIZING);
        window.customizingWindow.Open(type, agent);
        return window;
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

    private void Open(AgentInfoWindowType type)
    {
        _windowType = type;
        _isEnabled = true;
        gameObject.SetActive(true);
        normalRoot.SetActive(type == AgentInfoWindowType.NORMAL);
        if (type == AgentInfoWindowType.NORMAL && customizingWindow.IsEnabled)
        {
            customizingWindow.Close();
        }
    }

    public void CloseWindow()
    {
        _pinnedAgent = null;
        _currentAgent = null;
        if (customizingWindow != null && customizingWindow.IsEnabled)
        {
            customizingWindow.Close();
        }
        _isEnabled = false;
        gameObject.SetActive(false);
    }

    public void PinCurrentAgent()
    {
        _pinnedAgent = _currentAgent;
    }

    public void UnPinCurrentAgent()
    {
        _pinnedAgent = null;
        CloseWindow();
    }

    /// <summary>
    /// The pointer left the agent shown: the pinned agent comes back, or the window closes.
    /// </summary>
    public void OnClearOverlay()
    {
        if (_pinnedAgent != null)
        {
            SetAgent(_pinnedAgent);
        }
        else
        {
            CloseWindow();
        }
    }

    /// <summary>
    /// The hire button of the deployment window.
    /// </summary>
    public void OnClickHire()
    {
        CreateCustomizingWindow(CustomizingType.GENERATE, null);
    }

    /// <summary>
    /// The customize button: raising the stats of the agent shown.
    /// </summary>
    public void OnClickCustomize()
    {
        if (_currentAgent != null)
        {
            CreateCustomizingWindow(CustomizingType.REVISE, _currentAgent);
        }
    }

    private void SetAgent(AgentModel agent)
    {
        _currentAgent = agent;
        UpdateUI();
    }

    private void Update()
    {
        if (_windowType == AgentInfoWindowType.NORMAL && _currentAgent != null)
        {
            UpdateUI();
        }
    }

    private void UpdateUI()
    {
        AgentModel agent = _currentAgent;
        if (agent == null)
        {
            return;
        }
        AgentName.text = agent.GetUnitName();
        Grade.text = AgentModel.GetLevelGradeText(agent);
        int[] levels = { agent.fortitudeLevel, agent.prudenceLevel, agent.temperanceLevel, agent.justiceLevel };
        for (int i = 0; i < StatLevel.Length && i < levels.Length; i++)
        {
            StatLevel[i].text = AgentModel.GetLevelGradeText(levels[i]);
        }
        Hp.text = Mathf.CeilToInt(agent.hp) + "/" + agent.maxHp;
        Mental.text = Mathf.CeilToInt(agent.mental) + "/" + agent.maxMental;
        EquipmentModel weapon = agent.Equipment.weapon;
        EquipmentModel armor = agent.Equipment.armor;
        Weapon.text = weapon == null ? string.Empty : weapon.metaInfo.Name;
        Armor.text = armor == null ? string.Empty : armor.metaInfo.Name;
        foreach (InGameUI.AgentGiftSlot slot in GiftSlots)
        {
            EGOgiftModel gift = agent.Equipment.gifts == null ? null : agent.Equipment.gifts.GetGift((EGOgiftAttachRegion)slot.region);
            if (gift != slot.CurrentModel || slot.gameObject.activeSelf != (gift != null))
            {
                slot.SetGift(agent, gift);
            }
        }
    }
}
