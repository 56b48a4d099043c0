/*
 * Shows the deploy screen's spare agents as a grid of slots and keeps that grid sorted, laid out
 * and scrolled. Init copies the given agents, builds one slot per agent from a prefab and sorts
 * them. ListSort replaces agentList with MainSort's order, and SetList places each slot three to a
 * row under listParent and resizes it. DeployAgent hides a slot in a pool, and AddAgent reuses a
 * pooled slot before loading a new one. Scrolling moves listParent by whole rows, and the nested
 * AgentSortData holds the sort state and calls ListSort back after each sort button press.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeployAgentList : MonoBehaviour, IScrollMessageReciever
{
    /// <summary>
    /// Resource path of the slot prefab that GenSlot loads through Prefab.LoadPrefab.
    /// </summary>
    private const string _slotSrc = "UIComponent/DeployAgentSlot";
    /// <summary>
    /// Columns per row; LineCount, LineUnit and the wrap in SetList all depend on it.
    /// </summary>
    private const int _slotsPerLine = 3;
    /// <summary>
    /// Rows visible without scrolling; the highest scroll position is LineCount minus this value.
    /// </summary>
    private const int _minimumScrollLineCount = 4;

    /// <summary>
    /// Agents currently shown, in display order. Each sort assigns a new list here, so a reference
    /// taken before a sort does not see the new order.
    /// </summary>
    [NonSerialized] public List<AgentModel> agentList = new List<AgentModel>();
    [NonSerialized] private List<AgentModel> originalList = new List<AgentModel>();
    
    public RectTransform listParent;
    public RectTransform disableParent;
    public Vector2 UnitSize;
    public Vector2 Spacing;

    /// <summary>
    /// Holds one slot per agent in agentList. Its order does not matter, because SetList finds each
    /// slot by its model.
    /// </summary>
    public List<DeployAgentSlot> slotList = new List<DeployAgentSlot>();
    /// <summary>
    /// Slots of deployed agents, hidden under disableParent so AddAgent can reactivate them instead
    /// of loading a new prefab.
    /// </summary>
    private List<DeployAgentSlot> _disabledList = new List<DeployAgentSlot>();
    public AgentSortData sortData = new AgentSortData();

    /// <summary>
    /// Rounds the slot count up to whole rows and never returns less than 1; for example, 7 slots
    /// give (6 / 3) + 1 = 3 and 0 slots give 1.
    /// </summary>
    public int LineCount
    {
        get
        {
            if (slotList.Count == 0) return 1;
            return ((slotList.Count - 1) / _slotsPerLine) + 1;
        }
    }

    /// <summary>
    /// Number of slots on a partly filled last row, or 0 when the last row is full; for example, 7
    /// slots give 1.
    /// </summary>
    public int LineUnit
    {
        get { return (slotList.Count % _slotsPerLine); }
    }

    /// <summary>
    /// The sort callback is registered first, and sortData.Init resets the sort to its defaults, so
    /// a previous sort choice is not kept across calls. ListInit has to follow the copy because
    /// SetList needs a slot for every agent.
    /// </summary>
    public void Init(IList<AgentModel> spareAgents)
    {
        sortData.SetSortEvent(ListSort);
        agentList.Clear();
        _currentPersonality = PersonalityType.D;
        foreach (var agent in spareAgents)
        {
            agentList.Add(agent);
        }
        // Resets the scroll line and listParent's anchored position to the top.
        _currentLinePos = 0;
        listParent.anchoredPosition = new Vector2(listParent.anchoredPosition.x, 0f);
        ListInit();
        sortData.Init();
        // sortData.Init does not invoke the callback, so the first sort and layout happen here.
        ListSort();
        HireText.text = DeployUI.instance.GetHireText(false);

        scroll.MessageRecieveInit();

        InitArrow();
    }

    /// <summary>
    /// Destroys every slot, active or pooled, and creates a fresh one for each agent. Parenting and
    /// placement are left to SetList.
    /// </summary>
    private void ListInit()
    {
        foreach (var slot in slotList)
        {
            Destroy(slot.gameObject);
        }
        foreach (var slot in _disabledList)
        {
            Destroy(slot.gameObject);
        }
        slotList.Clear();
        _disabledList.Clear();
        
        foreach (var agent in agentList)
        {
            var slot = GenSlot(agent);
            slotList.Add(slot);
        }
    }

    /// <summary>
    /// Places the slots row by row at (column * (width + spacing x), -row * (height + spacing y)),
    /// so rows grow downward from listParent's top. For example, with UnitSize (100, 120) and
    /// Spacing (10, 10), the fifth agent (i = 4) lands in column 1, row 1, at (110, -130).
    /// </summary>
    private void SetList()
    {
        int agentCount = agentList.Count;
        int y = 0;
        int x = 0;
        for (int i = 0; i < agentCount; i++)
        {
            Vector2 pos = Vector2.zero;
            var agent = agentList[i];
            // GetSlot returns null when no slot holds the agent, so every agent in agentList needs
            // a slot in slotList before this runs.
            var trans = GetSlot(agent).RectTransform;
            trans.SetParent(listParent);
            trans.localScale = Vector3.one;

            pos.x = (this.UnitSize.x + this.Spacing.x) * x;
            pos.y = -1.0f * (this.UnitSize.y + this.Spacing.y) * y;
            trans.anchoredPosition = pos;

            x++;
            if (x == _slotsPerLine)
            {
                y++;
                x = 0;
            }
        }
        // Counts a partly filled last row: 7 agents leave x = 1 and y = 2, which gives a height of
        // 3 rows, and zero agents give a height of 0.
        if (x > 0) y++;
        listParent.sizeDelta = new Vector2(listParent.sizeDelta.x, y * (this.UnitSize.y + this.Spacing.y));
    }

    /// <summary>
    /// Also runs as AgentSortData's callback after every sort button press.
    /// </summary>
    public void ListSort()
    {
        agentList = MainSort();

        SetList();
        SetSortUI();
    }

    private void SetSortUI()
    {
        if(sortData.currentLevelOrder == AgentSortData.LevelType.ASCENDING)
        {
        }


        if (sortData.currentGender == AgentSortData.GenderType.FEMALE)
        {
        }

        InitArrow();
    }

    /// <summary>
    /// Shallow copy, so MainSort builds its buckets without touching the list it reads from.
    /// </summary>
    private List<AgentModel> GetCopiedList()
    {
        List<AgentModel> tempList = new List<AgentModel>();
        foreach (var agent in agentList)
        {
            tempList.Add(agent);
        }

        return tempList;
    }

    private void LifeStyleFix(bool state)
    {
        int agentCount = agentList.Count;
        List<AgentModel> newList = new List<AgentModel>();
        List<AgentModel>[] lifeList =
        {
            new List<AgentModel>(),
            new List<AgentModel>(),
            new List<AgentModel>(),
            new List<AgentModel>()
        };

        for (int i = 0; i < agentCount; i++)
        {
            AgentModel agent = agentList[i];
            lifeList[0].Add(agent);
        }

        int start = (int)_currentPersonality;
        if (state == true)
        {
            start++;
            start %= 4;
        }
        int index = start;
        for (int i = 0; i < 4; i++)
        {
            var list = lifeList[index];
            foreach (var agent in list)
            {
                newList.Add(agent);
            }

            index = (index + 1) % 4;
        }
        switch (start)
        {
            case 0:
                _currentPersonality = PersonalityType.D;
                break;
            case 1:
                _currentPersonality = PersonalityType.I;
                break;
            case 2:
                _currentPersonality = PersonalityType.S;
                break;
            case 3:
                _currentPersonality = PersonalityType.C;
                break;
        }

        agentList.Clear();
        agentList = newList;
    }

    /// <summary>
    /// Splits a copy of the agents into buckets by the main sort key, sorts each bucket by level,
    /// then joins the buckets in bucket order.
    /// </summary>
    private List<AgentModel> MainSort()
    {
        List<AgentModel>[] sortedByMainSort = null;
        List<AgentModel> copiedList = GetCopiedList();
        List<AgentModel> tempList = new List<AgentModel>();

        // Gender sorting gives two buckets: the selected gender first, then every other agent.
        if(sortData.currentMainSort == AgentSortData.MainSortType.GENDER)
        {
            sortedByMainSort = DivideListByGender(copiedList);
        }
        else
        {
            // Reads the four buckets starting at the selected personality's index and wrapping
            // around; for example, index 2 gives the order 2, 3, 0, 1.
            var personality = (int)sortData.currentPersonality;
            sortedByMainSort = DivideByValue(copiedList);
            var temp = new List<AgentModel>[4];
            for (int i = 0; i < 4; i++)
            {
                int index = (personality + i) % 4;
                temp[i] = sortedByMainSort[index];
            }
            sortedByMainSort = temp;
        }
        

        // Empty buckets add nothing, and the level order applies only inside each bucket.
        for (int i = 0; i < sortedByMainSort.Length; i++)
        {
            sortedByMainSort[i] = SortByLevel(sortedByMainSort[i], sortData.currentLevelOrder == AgentSortData.LevelType.ASCENDING);
            int count = sortedByMainSort[i].Count;

            for (int j = 0; j < count; j++)
            {
                tempList.Add(sortedByMainSort[i][j]);
            }
        }

        return tempList;
    }

    #region Sort Main Functions
    /// <summary>
    /// Groups by level, then reads the groups from 1 up to 5 or from 5 down to 1. Agents with equal
    /// level keep their input order. Only the keys 1 to 5 are read back, so an agent at any other
    /// level is not in the result.
    /// </summary>
    private List<AgentModel> SortByLevel(List<AgentModel> sorted, bool isAscending)
    {
        var dividedByValue = DivByLevel(sorted);
        List<AgentModel> tempList = new List<AgentModel>();

        if(isAscending == true)
        {
            for (int i = 1; i <= 5; i++)
            {
                List<AgentModel> sortedList = null;
                if (dividedByValue.TryGetValue(i, out sortedList))
                {
                    for (int j = sortedList.Count, k = 0; k < j; k++)
                    {
                        tempList.Add(sortedList[k]);
                    }
                }
            }
        }
        else
        {
            for (int i = 5; i >= 1; i--)
            {
                List<AgentModel> sortedList = null;
                if (dividedByValue.TryGetValue(i, out sortedList))
                {
                    for (int j = sortedList.Count, k = 0; k < j; k++)
                    {
                        tempList.Add(sortedList[k]);
                    }
                }
            }
        }

        
        return tempList;
    }

    /// <summary>
    /// Each level maps to its agents in input order, and a level's list is created the first time
    /// that level appears.
    /// </summary>
    private Dictionary<int, List<AgentModel>> DivByLevel(List<AgentModel> original)
    {
        Dictionary<int, List<AgentModel>> sortedDic = new Dictionary<int, List<AgentModel>>();
        foreach (var agent in original)
        {
            int level = agent.level;

            List<AgentModel> agentList = null;

            if (sortedDic.TryGetValue(level, out agentList))
            {
                agentList.Add(agent);
            }
            else
            {
                agentList = new List<AgentModel>();
                agentList.Add(agent);
                sortedDic.Add(level, agentList);
            }
        }

        return sortedDic;
    }

    /// <summary>
    /// Returns four buckets. Every agent goes into bucket 0, and the other three stay empty.
    /// </summary>
    private List<AgentModel>[] DivideByValue(List<AgentModel> original)
    {
        List<AgentModel>[] result = new List<AgentModel>[4] {new List<AgentModel>(), new List<AgentModel>(),new List<AgentModel>(), new List<AgentModel>() };
        int size = original.Count;

        for (int i = 0; i < size; i++)
        {
            AgentModel model = original[i];
            result[0].Add(model);
        }

        return result;
    }

    /// <summary>
    /// Compares model.gender with the string "Female" or "Male", so any other gender value falls
    /// into the second bucket.
    /// </summary>
    private List<AgentModel>[] DivideListByGender(List<AgentModel> original)
    {
        List<AgentModel>[] result = new List<AgentModel>[2] { new List<AgentModel>(), new List<AgentModel>() };
        var typeString = (sortData.currentGender == AgentSortData.GenderType.FEMALE) ? "Female" : "Male";
        int agentCount = original.Count;
        List<AgentModel> tempList = new List<AgentModel>();

        for (int i = 0; i < agentCount; i++)
        {
            var model = original[i];
            if (model.gender == typeString)
            {
                result[0].Add(model);
            }
            else
            {
                result[1].Add(model);
            }
        }
        return result;
    }

    #endregion

    private void SetSortUIColor()
    {
    }

    /// <summary>
    /// Builds a reversed copy by reading index count - i for i from 1 to count.
    /// </summary>
    private void SortInverse()
    {
        List<AgentModel> newList = new List<AgentModel>();
        int count = agentList.Count;

        for (int i = 1; i <= count; i++)
        {
            newList.Add(agentList[count - i]);
        }

        agentList.Clear();
        agentList = null;
        agentList = newList;
    }

    /// <summary>
    /// Does nothing if the agent is already listed. A pooled slot is reactivated and put back in
    /// slotList before ListSort, so SetList finds it and reparents it under listParent.
    /// </summary>
    public void AddAgent(AgentModel agent)
    {
        var disabled = GetDisabledSlot(agent);

        if (agentList.Contains(agent))
        {
            return;
        }

        if(disabled != null)
        {
            agentList.Add(agent);
            slotList.Add(disabled);
            disabled.gameObject.SetActive(true);
            ListSort();
            _disabledList.Remove(disabled);
            return;
        }

        agentList.Add(agent);
        // A new slot is parented and scaled here, and ListSort then positions it.
        var newSlot = GenSlot(agent);
        var trans = newSlot.RectTransform;
        slotList.Add(newSlot);
        trans.SetParent(listParent);
        trans.localScale = Vector3.one;
        ListSort();
    }

    /// <summary>
    /// Loads a slot prefab and binds it to the agent; the caller adds it to slotList and parents
    /// it.
    /// </summary>
    private DeployAgentSlot GenSlot(AgentModel agent)
    {
        var gen = Prefab.LoadPrefab(_slotSrc);
        var agentModel = gen.GetComponent<DeployAgentSlot>();
        agentModel.Init(agent);

        return agentModel;
    }

    /// <summary>
    /// Linear search by reference; returns null if no active slot holds the agent.
    /// </summary>
    private DeployAgentSlot GetSlot(AgentModel agent)
    {
        DeployAgentSlot result = null;
        foreach (var slot in slotList)
        {
            if (slot.Model == agent)
            {
                result = slot;
                break;
            }
        }

        return result;
    }

    private DeployAgentSlot GetDisabledSlot(AgentModel agent)
    {
        DeployAgentSlot disabled = null;
        foreach (var slot in _disabledList)
        {
            if(slot.Model == agent)
            {
                disabled = slot;
                break;
            }
        }
        return disabled;
    }

    public void OnSortEnter(int index)
    {

    }

    public void OnSortClick(int index)
    {

    }

    public bool DeployAgent(AgentModel agent)
    {
        if (agentList.Contains(agent))
        {
            var script = GetSlot(agent);

            if(script != null)
            {
                agentList.Remove(agent);
                slotList.Remove(script);
                _disabledList.Add(script);
                var trans = script.RectTransform;
                trans.SetParent(disableParent);
                script.gameObject.SetActive(false);
                SetList();
                int maxLinePos = Mathf.Max(0, LineCount - _minimumScrollLineCount);
                if (_currentLinePos > maxLinePos)
                {
                    _currentLinePos = maxLinePos;
                    // The offset is the row index times the row height, and a positive y moves the
                    // content up.
                    listParent.anchoredPosition = new Vector2(listParent.anchoredPosition.x, _currentLinePos * (Spacing.y + UnitSize.y));
                }
                CheckArrow();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Hover flags set on pointer enter and cleared on pointer exit, so presses and releases only
    /// take effect while the pointer is over that button. Index 0 is the left button and any other
    /// index is the right one.
    /// </summary>
    private bool enterLeft, enterRight;
    public void OnEnterButton(int buttonIndexer)
    {
        var BlackColor = DeployUI.instance.UIDefaultBlack;
        var DefaultColor = DeployUI.instance.CurrentDeployColor;

        if(buttonIndexer == 0)
        {
            enterLeft = true;
        }
        else
        {
            enterRight = true;
        }

        // Only button 1 changes the hire text; it shows GetHireText(true) while the pointer is
        // over that button.
        switch(buttonIndexer)
        {
            case 1:
                HireText.text = DeployUI.instance.GetHireText(true);
                break;
        }
    }

    /// <summary>
    /// A press does nothing unless the pointer entered that button first.
    /// </summary>
    public void OnPointerDown(int button)
    {
        if(button == 0)
        {
            if (!enterLeft) return;
        }
        else
        {
            if (!enterRight) return;
        }
        var BlackColor = DeployUI.instance.UIDefaultBlack;
        var DefaultColor = DeployUI.instance.CurrentDeployColor;
        DefaultColor.r *= 0.9f;
        DefaultColor.g *= 0.9f;
        DefaultColor.b *= 0.9f;

        switch (button)
        {
            case 1:
                HireText.text = DeployUI.instance.GetHireText(true);
                break;
        }
    }

    public void OnPointerUp(int button)
    {
        if (button == 0)
        {
            if (!enterLeft) return;
        }
        else
        {
            if (!enterRight) return;
        }

        var BlackColor = DeployUI.instance.UIDefaultBlack;
        var DefaultColor = DeployUI.instance.CurrentDeployColor;

        switch (button)
        {
            case 1:
                HireText.text = DeployUI.instance.GetHireText(true);
                break;
        }
    }

    /// <summary>
    /// Clears the hover flag, and for button 1 puts back the text from GetHireText(false).
    /// </summary>
    public void OnExitButton(int buttonIndexer)
    {
        var BlackColor = DeployUI.instance.UIDefaultBlack;
        var DefaultColor = DeployUI.instance.CurrentDeployColor;

        if (buttonIndexer == 0)
        {
            enterLeft = false;
        }
        else
        {
            enterRight = false;
        }

        switch (buttonIndexer)
        {
            case 1:
                HireText.text = DeployUI.instance.GetHireText(false);
                break;
        }
    }

    public void OnScrolled(UnityEngine.EventSystems.PointerEventData pData)
    {
        Debug.Log(pData);
    }

    public void OnScrolled(Vector2 scrollDelta)
    {
        
    }

    #region Customize Column
    public Button Customizing;
    public Text CustomizingText;
    public Button HireButton;
    public Text HireText;
    public ScrollRect scrollRect;
    public ScaleSetter[] OverlayScaleSetter;
    public ScrollExchanger scroll;

    #endregion
    private void Update()
    {
    }

    public GameObject UpperArrow, LowerArrow;

    /// <summary>
    /// Init resets the view to the top, so the upper arrow is hidden, and the lower arrow is shown
    /// only when there are more than four rows.
    /// </summary>
    private void InitArrow()
    {
        UpperArrow.gameObject.SetActive(false);
        if(4 < LineCount)
        {
            LowerArrow.gameObject.SetActive(true);
            return;
        }
        LowerArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Index of the top visible row, kept between 0 and LineCount - 4.
    /// </summary>
    private int _currentLinePos = 0;
    /// <summary>
    /// Does nothing with four or fewer rows. Otherwise it moves up one row, stopping at 0. The
    /// offset is recomputed from the row index rather than added to, so repeated moves do not
    /// drift.
    /// </summary>
    public void MoveUpper()
    {
        if(_minimumScrollLineCount >= LineCount)
        {
            return;
        }

        float move = Spacing.y + UnitSize.y;
        int maxLinePos = LineCount - _minimumScrollLineCount;

        if (_currentLinePos > 0){
            _currentLinePos--;
        }
        CheckArrow();

        listParent.anchoredPosition = new Vector2(listParent.anchoredPosition.x, _currentLinePos * move);
    }

    /// <summary>
    /// Moves down one row, stopping at LineCount - 4.
    /// </summary>
    public void MoveLower()
    {
        if (_minimumScrollLineCount >= LineCount)
        {
            return;
        }
        float move = Spacing.y + UnitSize.y;
        int maxLinePos = LineCount - _minimumScrollLineCount;
        if (_currentLinePos < maxLinePos){
            _currentLinePos++;
        }
        CheckArrow();
        listParent.anchoredPosition = new Vector2(listParent.anchoredPosition.x, _currentLinePos * move);
    }

    void CheckArrow()
    {
        int maxLinePos = LineCount - _minimumScrollLineCount;
        if(_currentLinePos < maxLinePos)
        {
            LowerArrow.gameObject.SetActive(true);
        }
        else
        {
            LowerArrow.gameObject.SetActive(false);
        }

        if (_currentLinePos > 0)
        {
            UpperArrow.gameObject.SetActive(true);
        }
        else
        {
            UpperArrow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A negative wheel y moves down and a positive one moves up, one row per event whatever the
    /// size of the delta; a zero y is ignored.
    /// </summary>
    public void OnScroll(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (_minimumScrollLineCount >= LineCount)
        {
            return;
        }
        float move = Spacing.y + UnitSize.y;
        int maxLinePos = LineCount - _minimumScrollLineCount;
        Vector2 delta = eventData.scrollDelta;
        if(delta.y < 0)
        {
            MoveLower();
        }
        else if(eventData.scrollDelta.y > 0)
        {
            MoveUpper();
        }
        else
        {
            return;
        }
    }
    #region Sort Column
    private PersonalityType _currentPersonality;
    /// <summary>
    /// Flips ascending and descending level order; ChangeSortType then runs ListSort.
    /// </summary>
    public void OnClickLevelSort()
    {
        SortExecuteData data = new SortExecuteData()
        {
            level = true,
            gender = false,
            personality = false
        };
        sortData.ChangeSortType(data);
    }

    /// <summary>
    /// The first press switches the main sort to gender, and later presses change which gender
    /// comes first.
    /// </summary>
    public void OnClickGenderSort()
    {
        SortExecuteData data = new SortExecuteData()
        {
            level = false,
            gender = true,
            personality = false
        };
        sortData.ChangeSortType(data);
    }

    /// <summary>
    /// The first press switches the main sort to personality, and later presses move the leading
    /// personality on by one.
    /// </summary>
    public void OnClickValueSort()
    {
        SortExecuteData data = new SortExecuteData()
        {
            level = false,
            gender = false,
            personality = true
        };
        sortData.ChangeSortType(data);
    }

    /// <summary>
    /// Flags read by ChangeSortType; each set flag is handled on its own.
    /// </summary>
    public class SortExecuteData
    {
        public bool level = false, personality = false, gender = false;
    }

    [Serializable]
    public class SortUI
    {
        public Image Grade_Arrow;
        public Sprite up, down;
        public Button PersonalityTypeButton;
        public Text LifeValue;
        public PersonalityType currentType;
        private string _lifeStyleText = "";

        public Button GenderButton;
        public Text GenderText;
        public Image GenderImage;
        private string _genderText = "";
        private string _gradeText = "";

        private void Init()
        {
            _lifeStyleText = LocalizeTextDataModel.instance.GetTextAppend("Agent", "LifeStyle");
            _genderText = LocalizeTextDataModel.instance.GetTextAppend("Agent", "Gender");
            _gradeText = LocalizeTextDataModel.instance.GetTextAppend("Agent", "Grade");
        }

        /// <summary>
        /// Returns localized text for each of the four personality types and "Error" for any other
        /// value.
        /// </summary>
        public string GetLifeStyleText(PersonalityType type)
        {
            switch (type)
            {
                case PersonalityType.D: return LocalizeTextDataModel.instance.GetTextAppend("Agent", "D");
                case PersonalityType.I: return LocalizeTextDataModel.instance.GetTextAppend("Agent", "I");
                case PersonalityType.S: return LocalizeTextDataModel.instance.GetTextAppend("Agent", "S");
                case PersonalityType.C: return LocalizeTextDataModel.instance.GetTextAppend("Agent", "C");

                default: return "Error";
            }
        }


        public void SetSortData(AgentSortData sortData)
        {
        }
    }

    /// <summary>
    /// Holds the current sort choices. SetSortEvent must be called before ChangeSortType, because
    /// ChangeSortType invokes the callback without checking it.
    /// </summary>
    public class AgentSortData
    {
        public enum MainSortType
        {
            VALUE,
            GENDER
        }

        public enum LevelType
        {
            DESCENDING = 0,
            ASCENDING
        }

        public enum GenderType
        {
            MALE = 0,
            FEMALE
        }

        public delegate void SortAction();
        private SortAction sort;
        public MainSortType currentMainSort;
        public LevelType currentLevelOrder;
        public GenderType currentGender;
        public PersonalityType currentPersonality;

        /// <summary>
        /// Resets to personality sort, descending level, male first and personality D; it does not
        /// invoke the callback.
        /// </summary>
        public void Init()
        {
            currentMainSort = MainSortType.VALUE;
            currentLevelOrder = LevelType.DESCENDING;
            currentGender = GenderType.MALE;
            currentPersonality = PersonalityType.D;
        }

        private void LevelExecute()
        {
            if (currentLevelOrder == LevelType.ASCENDING)
            {
                currentLevelOrder = LevelType.DESCENDING;
            }
            else
            {
                currentLevelOrder = LevelType.ASCENDING;
            }
        }
        /// <summary>
        /// Steps the personality index around 0, 1, 2, 3, 0 and converts it back through
        /// AgentModel.GetPersonalityType.
        /// </summary>
        private void ValueExecute()
        {
            int index = (int)currentPersonality;
            index = (index + 1) % 4;
            currentPersonality = AgentModel.GetPersonalityType(index);
        }
        private void GenderExecute()
        {
            if (currentGender == GenderType.FEMALE)
            {
                currentGender = GenderType.MALE;
            }
            else
            {
                currentGender = GenderType.FEMALE;
            }
        }

        private void ChangeMainSort()
        {
            if(currentMainSort == MainSortType.GENDER)
            {
                currentMainSort = MainSortType.VALUE;
            }
            else
            {
                currentMainSort = MainSortType.GENDER;
            }
        }

        public void SetSortSetting()
        {
        }

        /// <summary>
        /// Pressing a main-sort button while the other main sort is active only switches the main
        /// sort; pressing it again changes that sort's own option. The list is sorted again in
        /// every case.
        /// </summary>
        public void ChangeSortType(SortExecuteData data)
        {
            if(data.level == true)
            {
                LevelExecute();
            }

            if(data.gender == true)
            {
                if (currentMainSort != MainSortType.GENDER) ChangeMainSort();
                else GenderExecute();
            }

            if (data.personality == true)
            {
                if (currentMainSort != MainSortType.VALUE) ChangeMainSort();
                else ValueExecute();
            }

            sort();
        }

        public void SetSortEvent(SortAction sort)
        {
            this.sort = sort;
        }
    }
    #endregion
}
