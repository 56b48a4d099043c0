/*
 * The creature window: the record of one creature (or, from the codex, of one creature type). Its
 * sections (stat, defense and escape, the four works, the caretaking notes; for a tool creature
 * its own stat section) start closed and are bought one by one (OnTryPurchase): the cost of a
 * section is the observe cost its data gives, paid in LOB; a bought section is recorded in the
 * creature's observe record and stays open for good.
 */
using System;
using System.Collections.Generic;
using CreatureInfo;
using UnityEngine;
using UnityEngine.UI;

public class CreatureInfoWindow : MonoBehaviour
{
    public const int caretakingSlotCount = 6;

    [Serializable]
    public class CaretakingRoot
    {
        public ScrollRect scroll;
        public List<CreatureInfoCaretakingSlot> slots = new List<CreatureInfoCaretakingSlot>();

        public int GetIndex(CreatureInfoCaretakingSlot slot)
        {
            return slots.IndexOf(slot);
        }
    }

    private static CreatureInfoWindow _currentWindow;

    /// <summary>
    /// The window, closed until a creature's record is opened; the day's screen always holds it.
    /// </summary>
    public static CreatureInfoWindow CurrentWindow
    {
        get { return GetWindow(); }
    }

    public AudioClipPlayer audioClipPlayer;
    public Color BrightColor = Color.white;
    public Color EnabledTextColor = Color.white;
    public Color RedColor = Color.red;
    public Sprite EnabledCubeImage;
    public Sprite DisabledCubeImage;

    public RectTransform DescriptionPanel;
    public GameObject normalRoot;
    public GameObject kitRoot;
    public CreatureInfoStatRoot statRoot;
    public CreatureInfoEscapeRoot escapeRoot;
    public CreatureInfoWorkRoot workRoot;
    public CreatureInfoKitStatRoot kitStatRoot;
    public CreatureInfoEquipmentRoot equipRoot;
    public CaretakingRoot caretakingRoot;

    private bool _isEnabled;
    private CreatureModel _currentModel;
    private CreatureTypeInfo _metaInfo;
    private CreatureObserveInfoModel _observeInfo;

    public bool IsEnabled
    {
        get { return _isEnabled; }
    }

    public CreatureModel CurrentModel
    {
        get { return _currentModel; }
    }

    public CreatureTypeInfo MetaInfo
    {
        get { return _metaInfo; }
    }

    public CreatureObserveInfoModel ObserveInfo
    {
        get { return _observeInfo; }
    }

    /// <summary>
    /// True while the window shows a type from the codex rather than a creature of the facility.
    /// </summary>
    public static bool IsCurrentModelNull()
    {
        return _currentWindow == null || _currentWindow._currentModel == null;
    }

    private static CreatureInfoWindow GetWindow()
    {
        return _currentWindow;
    }

    /// <summary>
    /// Opens the record of a creature of the facility, unless its script keeps it shut.
    /// </summary>
    public static CreatureInfoWindow CreateWindow(CreatureModel creature)
    {
        CreatureInfoWindow window = GetWindow();
        if (creature.script != null && !creature.script.OnOpenCollectionWindow())
        {
            return window;
        }
        window._currentModel = creature;
        window._metaInfo = creature.metaInfo;
        window._observeInfo = creature.observeInfo;
        window.Open();
        return window;
    }

    /// <summary>
    /// Opens the record of a creature type, as the codex shows it.
    /// </summary>
    public static CreatureInfoWindow CreateWindow(CreatureTypeInfo typeInfo)
    {
        CreatureInfoWindow window = GetWindow();
        window._currentModel = null;
        window._metaInfo = typeInfo;
        window._observeInfo = CreatureManager.instance.GetObserveInfo(typeInfo.id);
        window.Open();
        return window;
    }

    private void Awake()
    {
        _currentWindow = this;
        NameSections();
    }

    private void OnDestroy()
    {
        if (_currentWindow == this)
        {
            _currentWindow = null;
        }
    }

    public void CloseWindow()
    {
        _isEnabled = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A closed section asks to be bought: it must be openable (its previous note read), its cost
    /// is paid in LOB, and the section is recorded as observed. False when any of that fails.
    /// </summary>
    public bool OnTryPurchase(CreatureInfoController controller)
    {
        if (_observeInfo == null || controller.IsOpened() || !controller.IsOpenable())
        {
            return false;
        }
        int cost = _observeInfo.GetObserveCost(controller.AreaName);
        if (!MoneyModel.instance.Sub(cost))
        {
            Debug.Log("[CreatureInfo] " + controller.AreaName + " refused: " + cost + " LOB asked, " + MoneyModel.instance.money + " held");
            return false;
        }
        _observeInfo.OnObserveRegion(controller.AreaName);
        controller.OnPurchase();
        Debug.Log("[CreatureInfo] " + controller.AreaName + " bought for " + cost + " LOB, " + MoneyModel.instance.money + " left");
        return true;
    }

    private void Open()
    {
        _isEnabled = true;
        gameObject.SetActive(true);
        bool kit = _metaInfo.creatureWorkType == CreatureWorkType.KIT;
        normalRoot.SetActive(!kit);
        kitRoot.SetActive(kit);
        foreach (CreatureInfoController controller in GetSections(kit))
        {
            if (_currentModel != null)
            {
                controller.Initialize(_currentModel);
            }
            else
            {
                controller.Initialize();
            }
        }
    }

    private List<CreatureInfoController> GetSections(bool kit)
    {
        List<CreatureInfoController> sections = new List<CreatureInfoController>();
        sections.Add(equipRoot);
        if (kit)
        {
            sections.Add(kitStatRoot);
            return sections;
        }
        sections.Add(statRoot);
        sections.Add(escapeRoot);
        sections.Add(workRoot);
        sections.AddRange(workRoot.workSlots.ConvertAll(x => (CreatureInfoController)x));
        sections.AddRange(caretakingRoot.slots.ConvertAll(x => (CreatureInfoController)x));
        return sections;
    }

    /// <summary>
    /// Names each section after its region of the record.
    /// </summary>
    private void NameSections()
    {
        statRoot.SetArea(CreatureModel.regionName[0]);
        kitStatRoot.SetArea(CreatureModel.regionName[0]);
        escapeRoot.SetArea(CreatureModel.regionName[1]);
        workRoot.SetArea("work");
        foreach (CreatureInfoWorkSlot slot in workRoot.workSlots)
        {
            slot.SetArea(CreatureModel.regionName[1 + (int)slot.workType]);
        }
        for (int i = 0; i < caretakingRoot.slots.Count; i++)
        {
            caretakingRoot.slots[i].SetArea("care_" + i);
        }
    }
}
