using Assets.Scripts.UI.Utils;
using Manual;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton controller for the three-level help manual. Categories from the structure XML are
/// chained into one prev/next list in document order (main, then each sub, then its nodes), and
/// arrow-key and wheel paging walks that chain.
/// </summary>
public class ManualUI : MonoBehaviour
{
    [Header("Action")]
    private UnscaledTimer _actionTImer = new UnscaledTimer();

    public float scrollAbs = 1f;

    public float actionDelay = 0.1f;

    private static ManualUI _instance = null;

    private const string structureXMLsrc = "xml/ManualStructure";

    private const string imageSrc = "Sprites/UI/Manual/{0}/{1}";

    private static string[] supportedLanguage = new string[4] { "kr", "en", "jp", "cn" };

    public Canvas rootCanvas;

    public UIController controller;

    private int _currentIndex = 0;

    private bool _isActivated = false;

    private CategoryTypeInfo typeInfo;

    public Color _selectedColor;

    public Color _normalColor;

    [Header("MainCategory")]
    public List<CategorySlot> mainCategorySlot;

    private CategorySlot _currentMain;

    [Header("SubCatebory")]
    public GameObject subOjbect;

    public RectTransform subCategoryParent;

    public RectTransform disabledSubCategoryParent;

    public List<CategorySlot> subCategorySlots;

    private CategorySlot _currentSub;

    [Header("NodeCategory")]
    public GameObject nodeObject;

    public RectTransform NodeParent;

    public RectTransform disabledNodeCategoryParent;

    public List<CategorySlot> nodeCategorySlots;

    private CategorySlot _currentRender;

    [Header("DataRender")]
    public Image mainTexture;

    public RectTransform dataParent;

    public GameObject textSlot;

    public GameObject labelSlot;

    public LocalizeTextLoadScript loadScript;

    private string documentSrcFormat = "Language/{0}/Manual_{0}";

    public static ManualUI Instance
    {
        get
        {
            return ManualUI._instance;
        }
    }

    public int CurrentIndex
    {
        get
        {
            return _currentIndex;
        }
    }

    public bool IsActivated
    {
        get
        {
            return _isActivated;
        }
        set
        {
            if (_isActivated != value)
            {
                _isActivated = value;
                if (value)
                {
                    rootCanvas.gameObject.SetActive(true);
                    controller.Show();
                }
                else
                {
                    controller.Hide();
                }
            }
        }
    }

    private string CurrentLanguage
    {
        get
        {
            // The language code here picks both the localized manual document and the sprite
            // folder.
            return GlobalGameManager.instance.GetCurrentLanguage();
        }
    }

    private XmlDocument LoadDoc(string src, string currentLn)
    {
        XmlDocument xmlDocument = null;
        // documentSrcFormat only uses {0}, so src has no effect on the path. The current
        // language's document is tried first, with English as the fallback.
        xmlDocument = AssetLoader.LoadExternalXML(string.Format(documentSrcFormat, currentLn, src));
        if (xmlDocument == null)
        {
            xmlDocument = AssetLoader.LoadExternalXML(string.Format(documentSrcFormat, "en", src));
            return xmlDocument;
        }
        return xmlDocument;
    }

    private void Awake()
    {
        // A second ManualUI destroys its own GameObject before it loads anything, so only the
        // first instance builds the category data.
        if (ManualUI._instance != null)
        {
            UnityEngine.Object.Destroy(base.gameObject);
            return;
        }
        ManualUI._instance = this;
        LoadStaticData();
    }

    private NodeTextInfo LoadCategoryTextData(Category node, XmlNode rootNode)
    {
        NodeTextInfo nodeTextInfo = new NodeTextInfo();
        XmlNodeList xmlNodeList = rootNode.SelectNodes("text");
        XmlNodeList xmlNodeList2 = rootNode.SelectNodes("list");
        // Passed to the TextData and LabelData parsers as the key prefix for this manual's
        // localized strings.
        string endsWith = "Manual_Text_";
        if (xmlNodeList != null && xmlNodeList.Count > 0)
        {
            foreach (XmlNode item in xmlNodeList)
            {
                nodeTextInfo.textList.Add(TextData.Parse(endsWith, item));
            }
        }
        if (xmlNodeList2 != null && xmlNodeList2.Count > 0)
        {
            foreach (XmlNode item2 in xmlNodeList2)
            {
                nodeTextInfo.labelList.Add(LabelData.Parse(endsWith, item2));
            }
        }
        return nodeTextInfo;
    }

    public void LoadStaticData()
    {
        // The structure file is read from Resources rather than as external XML, so the tree shape
        // is the same for every language.
        TextAsset textAsset = Resources.Load<TextAsset>("xml/ManualStructure");
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(textAsset.text);
        CategoryTypeInfo categoryTypeInfo = new CategoryTypeInfo();
        List<MainCategory> list = new List<MainCategory>();
        XmlNodeList xmlNodeList = xmlDocument.SelectNodes("root/main");
        Category prev = null;
        Category category = null;
        foreach (XmlNode item in xmlNodeList)
        {
            int num = 0;
            XmlNode xmlNode = item.Attributes.GetNamedItem("id");
            if (xmlNode != null)
            {
                // The id is parsed as a float and then truncated, so "2.0" and "2.9" both become
                // 2. A missing id gives 0, and duplicate ids are not rejected.
                num = (int)float.Parse(xmlNode.InnerText);
            }
            MainCategory mainCategory = new MainCategory(num.ToString(), num);
            // prev is shared across every level, so a main's prev can be the last node of the
            // previous main. This keeps the chain flat for FindPrev and FindNext.
            mainCategory.prev = prev;
            prev = mainCategory;
            if (category != null)
            {
                category.next = mainCategory;
            }
            category = mainCategory;
            XmlNodeList xmlNodeList2 = item.SelectNodes("sub");
            List<SubCategory> list2 = new List<SubCategory>();
            foreach (XmlNode item2 in xmlNodeList2)
            {
                int num2 = 0;
                XmlNode xmlNode2 = item2.Attributes.GetNamedItem("id");
                if (xmlNode2 != null)
                {
                    num2 = (int)float.Parse(xmlNode2.InnerText);
                }
                SubCategory subCategory = new SubCategory(num2.ToString(), num2);
                XmlNodeList xmlNodeList3 = item2.SelectNodes("node");
                subCategory.nodeCategories = new List<NodeCategory>();
                // category always holds the last linked element, so the sub is appended right
                // after its main or after the previous sub's last node.
                category.next = subCategory;
                category = subCategory;
                subCategory.prev = prev;
                prev = subCategory;
                subCategory.parent = mainCategory;
                // A sub with no node children becomes a single page: one NodeCategory built from
                // the sub's own sprite and text, with IsOnlyOne set so no node slots are created
                // for it.
                if (xmlNodeList3 == null || xmlNodeList3.Count == 0)
                {
                    string spriteId = string.Empty;
                    XmlNode xmlNode3 = item2.Attributes.GetNamedItem("sprite");
                    if (xmlNode3 != null)
                    {
                        spriteId = xmlNode3.InnerText.Trim();
                    }
                    // This NodeCategory constructor takes no int id, unlike the one used for
                    // explicit nodes.
                    NodeCategory nodeCategory = new NodeCategory(num2.ToString(), spriteId);
                    subCategory.nodeCategories.Add(nodeCategory);
                    subCategory.IsOnlyOne = true;
                    nodeCategory.prev = prev;
                    prev = nodeCategory;
                    category.next = nodeCategory;
                    category = nodeCategory;
                    nodeCategory.parent = subCategory;
                    nodeCategory.textInfo = LoadCategoryTextData(nodeCategory, item2);
                }
                else
                {
                    List<NodeCategory> list3 = new List<NodeCategory>();
                    foreach (XmlNode item3 in xmlNodeList3)
                    {
                        XmlNode xmlNode4 = item3.Attributes.GetNamedItem("id");
                        int num3 = 0;
                        string text = string.Empty;
                        if (xmlNode4 != null)
                        {
                            num3 = (int)float.Parse(xmlNode4.InnerText);
                        }
                        XmlNode xmlNode5 = item3.Attributes.GetNamedItem("sprite");
                        if (xmlNode5 != null)
                        {
                            text = xmlNode5.InnerText.Trim();
                        }
                        // Node ids get the same float truncation as above. A missing sprite
                        // attribute leaves the text empty.
                        NodeCategory nodeCategory2 = new NodeCategory(num3.ToString(), num3, text);
                        subCategory.nodeCategories.Add(nodeCategory2);
                        nodeCategory2.prev = prev;
                        prev = nodeCategory2;
                        category.next = nodeCategory2;
                        category = nodeCategory2;
                        nodeCategory2.parent = subCategory;
                        nodeCategory2.textInfo = LoadCategoryTextData(nodeCategory2, item3);
                    }
                    subCategory.IsOnlyOne = false;
                }
                list2.Add(subCategory);
            }
            mainCategory.subCategories = list2;
            categoryTypeInfo.list.Add(mainCategory);
        }
        typeInfo = categoryTypeInfo;
    }

    /// <summary>
    /// Rebuilds both the data and the slots, for example after a language change, then leaves the
    /// manual closed without going through IsActivated, so no pause or resume is sent.
    /// </summary>
    public void Reload()
    {
        LoadStaticData();
        Init();
        _isActivated = false;
        rootCanvas.gameObject.SetActive(false);
        loadScript.SetText();
    }

    /// <summary>
    /// Slot trees are torn down leaf-first and back to front, so removing an entry never shifts the
    /// indexes still to be visited.
    /// </summary>
    private void DestroyOld()
    {
        foreach (CategorySlot item in mainCategorySlot)
        {
            int num = item.childs.Count;
            for (int num2 = num - 1; num2 > -1; num2--)
            {
                CategorySlot categorySlot = item.childs[num2];
                int num3 = categorySlot.childs.Count;
                for (int num4 = num3 - 1; num4 > -1; num4--)
                {
                    CategorySlot categorySlot2 = categorySlot.childs[num4];
                    categorySlot2.Destory();
                }
                categorySlot.Destory();
            }
            item.childs.Clear();
        }
        foreach (Transform child in dataParent)
        {
            // Skips the parent itself. Destroy is deferred to the end of the frame, so the
            // children iterated here stay valid during the loop.
            if (!(child == dataParent))
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
        foreach (Transform child2 in subCategoryParent)
        {
            // NodeParent sits under subCategoryParent and is reused, so it must survive while the
            // sub slots around it are destroyed.
            if (!(child2 == subCategoryParent) && !(child2 == NodeParent))
            {
                UnityEngine.Object.Destroy(child2.gameObject);
            }
        }
        foreach (Transform child3 in disabledSubCategoryParent)
        {
            if (!(child3 == disabledSubCategoryParent))
            {
                UnityEngine.Object.Destroy(child3.gameObject);
            }
        }
        foreach (Transform child4 in NodeParent)
        {
            if (!(child4 == NodeParent))
            {
                UnityEngine.Object.Destroy(child4.gameObject);
            }
        }
        foreach (Transform child5 in disabledNodeCategoryParent)
        {
            if (!(child5 == disabledNodeCategoryParent))
            {
                UnityEngine.Object.Destroy(child5.gameObject);
            }
        }
        // Cleared so that the first SetMainCategory after a rebuild does not deselect or reparent
        // slots from the old tree.
        _currentMain = null;
        _currentSub = null;
        _currentRender = null;
    }

    public void Init()
    {
        DestroyOld();
        // Slots that are not on show are parked under these inactive holders, which hides them
        // without destroying them.
        disabledSubCategoryParent.gameObject.SetActive(false);
        disabledNodeCategoryParent.gameObject.SetActive(false);
        int count = typeInfo.list.Count;
        for (int i = 0; i < count; i++)
        {
            MainCategory mainCategory = typeInfo.list[i];
            // mainCategorySlot must have at least as many entries as there are main elements in
            // the XML, or this throws.
            CategorySlot categorySlot = mainCategorySlot[i];
            categorySlot.Init(mainCategory);
            foreach (SubCategory subCategory in mainCategory.subCategories)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate(subOjbect);
                CategorySlot component = gameObject.GetComponent<CategorySlot>();
                component.Init(subCategory);
                component.RectTransform.SetParent(disabledSubCategoryParent);
                component.RectTransform.localScale = Vector3.one;
                component.RectTransform.localPosition = Vector3.zero;
                component.RectTransform.localRotation = Quaternion.Euler(Vector3.zero);
                categorySlot.childs.Add(component);
                // Single-page subs get no node slots. SetSubCategory renders them straight from
                // the sub slot.
                if (!subCategory.IsOnlyOne)
                {
                    foreach (NodeCategory nodeCategory in subCategory.nodeCategories)
                    {
                        GameObject gameObject2 = UnityEngine.Object.Instantiate(nodeObject);
                        NodeCategorySlot component2 = gameObject2.GetComponent<NodeCategorySlot>();
                        component2.Init(nodeCategory);
                        component2.RectTransform.SetParent(disabledNodeCategoryParent);
                        component2.RectTransform.localScale = Vector3.one;
                        component2.RectTransform.localPosition = Vector3.zero;
                        component2.RectTransform.localRotation = Quaternion.Euler(Vector3.zero);
                        component.childs.Add(component2);
                    }
                }
            }
        }
        // Selects the first main, which cascades to its first sub and first node, so
        // _currentRender is set before any paging. At least one main is required.
        mainCategorySlot[0].OnClick();
    }

    public void Start()
    {
        Init();
        _isActivated = false;
        rootCanvas.gameObject.SetActive(false);
    }

    public void SetMainCategory(CategorySlot mainCategory)
    {
        if (_currentMain != null)
        {
            foreach (CategorySlot child in _currentMain.childs)
            {
                child.transform.SetParent(disabledSubCategoryParent);
            }
            _currentMain.OnDeselect();
        }
        _currentMain = mainCategory;
        SetSubCategorySlots(mainCategory, mainCategory.childs);
        // Every main needs at least one sub, or indexing childs[0] throws.
        SetSubCategory(mainCategory.childs[0]);
        mainCategory.childs[0].OnSelected();
        subCategorySlots = mainCategory.childs;
    }

    public void SetSubCategorySlots(CategorySlot categorySlot, List<CategorySlot> slots)
    {
        foreach (CategorySlot slot in slots)
        {
            slot.transform.SetParent(subCategoryParent);
        }
    }

    public void SetSubCategory(CategorySlot subCategory)
    {
        if (_currentSub != null)
        {
            foreach (CategorySlot child in _currentSub.childs)
            {
                child.transform.SetParent(disabledNodeCategoryParent);
            }
            _currentSub.OnDeselect();
        }
        _currentSub = subCategory;
        SetNodeCategorySlots(subCategory, subCategory.childs);
        SubCategory subCategory2 = subCategory.category as SubCategory;
        if (subCategory2.IsOnlyOne)
        {
            NodeParent.gameObject.SetActive(false);
            SetNodeCategory(subCategory);
        }
        else
        {
            SetNodeCategory(subCategory.childs[0]);
            subCategory.childs[0].OnSelected();
        }
    }

    public void SetNodeCategorySlots(CategorySlot categorySlot, List<CategorySlot> slots)
    {
        if (!NodeParent.gameObject.activeInHierarchy)
        {
            NodeParent.gameObject.SetActive(true);
        }
        // num accumulates the slot heights plus a 4-unit gap between neighbours, not after the
        // last one. For example, three slots of height 30 give 30*3 + 4*2 = 98.
        float num = 0f;
        float num2 = 4f;
        nodeCategorySlots = slots;
        if (slots.Count != 0)
        {
            int count = slots.Count;
            for (int i = 0; i < count; i++)
            {
                CategorySlot categorySlot2 = slots[i];
                categorySlot2.transform.SetParent(NodeParent);
                num += categorySlot2.RectTransform.sizeDelta.y;
                if (i < count - 1)
                {
                    num += num2;
                }
            }
            NodeParent.sizeDelta = new Vector2(NodeParent.sizeDelta.x, num);
            // Moving to last first and then to sub index + 1 places the node list directly under
            // its selected sub in the layout.
            NodeParent.SetAsLastSibling();
            int siblingIndex = categorySlot.transform.GetSiblingIndex();
            NodeParent.SetSiblingIndex(siblingIndex + 1);
        }
    }

    public void SetNodeCategory(CategorySlot nodeCategory)
    {
        if (_currentRender != null && _currentRender.category is NodeCategory)
        {
            _currentRender.OnDeselect();
        }
        if (nodeCategory.category is NodeCategory)
        {
            SetRender(nodeCategory.category as NodeCategory, nodeCategory);
        }
        else
        {
            // A single-page sub slot holds a SubCategory, so its one node is rendered instead.
            SetRender((nodeCategory.category as SubCategory).nodeCategories[0], nodeCategory);
        }
        _currentRender = nodeCategory;
    }

    private Sprite LoadSprite(string sprite)
    {
        Sprite sprite2 = Resources.Load<Sprite>(string.Format("Sprites/UI/Manual/{0}/{1}", CurrentLanguage, sprite));
        // Only languages outside the four supported ones reach this English load. The next check
        // retries English anyway, so every language ends up trying its own folder, then English,
        // then Korean.
        if (sprite2 == null && CurrentLanguage != "kr" && CurrentLanguage != "en" && CurrentLanguage != "jp" && CurrentLanguage != "cn")
        {
            sprite2 = Resources.Load<Sprite>(string.Format("Sprites/UI/Manual/{0}/{1}", "en", sprite));
        }
        if (sprite2 == null)
        {
            sprite2 = Resources.Load<Sprite>(string.Format("Sprites/UI/Manual/{0}/{1}", "en", sprite));
        }
        if (sprite2 == null)
        {
            sprite2 = Resources.Load<Sprite>(string.Format("Sprites/UI/Manual/{0}/{1}", "kr", sprite));
        }
        return sprite2;
    }

    public void SetRender(NodeCategory nodeInfo, CategorySlot slot)
    {
        Sprite sprite = LoadSprite(nodeInfo.spriteId);
        mainTexture.sprite = sprite;
        mainTexture.SetNativeSize();
        // Text slots are built only on the first view of a slot. Later visits reuse the widgets
        // the slot already holds.
        if (!slot.InitText)
        {
            List<TextData> textList = nodeInfo.textInfo.textList;
            List<LabelData> labelList = nodeInfo.textInfo.labelList;
            foreach (TextData item in textList)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate(textSlot);
                ManualTextSlot component = gameObject.GetComponent<ManualTextSlot>();
                component.Init(item);
                slot.AddText(gameObject);
            }
            foreach (LabelData item2 in labelList)
            {
                GameObject gameObject2 = UnityEngine.Object.Instantiate(labelSlot);
                ManualLabel component2 = gameObject2.GetComponent<ManualLabel>();
                component2.Init(item2);
                slot.AddText(gameObject2);
            }
            slot.ComeleteTextInit();
        }
    }

    private void Update()
    {
        if (!IsActivated)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseManual();
            return;
        }
        // While the timer is running, input is ignored, which limits paging to one step per
        // actionDelay of unscaled time, so it still works while the game is paused.
        if (!_actionTImer.started)
        {
            if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.DownArrow))
            {
                MoveNext();
                _actionTImer.StartTimer(actionDelay);
                return;
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.UpArrow))
            {
                MovePrev();
                _actionTImer.StartTimer(actionDelay);
                return;
            }
            Vector2 mouseScrollDelta = Input.mouseScrollDelta;
            float num = Mathf.Abs(mouseScrollDelta.y);
            // Only scrolls larger than scrollAbs count. Wheel down pages forward and wheel up
            // pages back.
            if (num > scrollAbs)
            {
                if (mouseScrollDelta.y < 0f)
                {
                    MoveNext();
                    _actionTImer.StartTimer(actionDelay);
                    return;
                }
                if (mouseScrollDelta.y > 0f)
                {
                    MovePrev();
                    _actionTImer.StartTimer(actionDelay);
                    return;
                }
            }
        }
        else
        {
            _actionTImer.RunTimer();
        }
    }

    private bool FindPrev(out Category category)
    {
        bool result = false;
        category = null;
        // Walks backward past sub and main entries to the nearest page. It returns false at the
        // start of the chain.
        Category category2 = _currentRender.category;
        while (category2 != null)
        {
            category2 = category2.prev;
            if (category2 is NodeCategory)
            {
                category = category2;
                result = true;
                break;
            }
        }
        return result;
    }

    public void MovePrev()
    {
        Category category = null;
        if (FindPrev(out category))
        {
            Category parent = category.parent;
            Category parent2 = parent.parent;
            CategorySlot mainSlot = GetMainSlot(parent2);
            // The slot lookups bail out before any selection changes, so a miss leaves the current
            // view as it is.
            if (mainSlot == null)
            {
                return;
            }
            CategorySlot slotInChild = mainSlot.GetSlotInChild(parent);
            if (slotInChild == null)
            {
                return;
            }
            // SetMainCategory already selects the first sub and its first node, and the calls
            // after it override that with the target.
            SetMainCategory(mainSlot);
            SetSubCategory(slotInChild);
            mainSlot.IsSelected = true;
            mainSlot.SetSelected();
            slotInChild.IsSelected = true;
            slotInChild.SetSelected();
            SubCategory subCategory = parent as SubCategory;
            if (!subCategory.IsOnlyOne)
            {
                CategorySlot slotInChild2 = slotInChild.GetSlotInChild(category);
                SubCategory subCategory2 = parent as SubCategory;
                if (!subCategory2.IsOnlyOne)
                {
                    SetNodeCategory(slotInChild2);
                    slotInChild2.IsSelected = true;
                    slotInChild2.SetSelected();
                }
            }
        }
    }

    private bool FindNext(out Category category)
    {
        bool result = false;
        category = null;
        Category category2 = _currentRender.category;
        // A single-page render holds the sub, and the sub's next is its own node. That node is
        // skipped here and again in the loop, so paging moves beyond the current page.
        if (category2 is SubCategory)
        {
            category2 = category2.next;
        }
        while (category2 != null)
        {
            category2 = category2.next;
            if (category2 is NodeCategory)
            {
                category = category2;
                result = true;
                break;
            }
        }
        return result;
    }

    public void MoveNext()
    {
        Category category = null;
        if (FindNext(out category))
        {
            Category parent = category.parent;
            Category parent2 = parent.parent;
            CategorySlot mainSlot = GetMainSlot(parent2);
            if (mainSlot == null)
            {
                return;
            }
            CategorySlot slotInChild = mainSlot.GetSlotInChild(parent);
            if (slotInChild == null)
            {
                return;
            }
            SetMainCategory(mainSlot);
            SetSubCategory(slotInChild);
            mainSlot.IsSelected = true;
            mainSlot.SetSelected();
            slotInChild.IsSelected = true;
            slotInChild.SetSelected();
            SubCategory subCategory = parent as SubCategory;
            if (!subCategory.IsOnlyOne)
            {
                CategorySlot slotInChild2 = slotInChild.GetSlotInChild(category);
                SubCategory subCategory2 = parent as SubCategory;
                if (!subCategory2.IsOnlyOne)
                {
                    SetNodeCategory(slotInChild2);
                    slotInChild2.IsSelected = true;
                    slotInChild2.SetSelected();
                }
            }
        }
    }

    public CategorySlot GetMainSlot(Category category)
    {
        CategorySlot result = null;
        foreach (CategorySlot item in mainCategorySlot)
        {
            if (item.category == category)
            {
                result = item;
                break;
            }
        }
        return result;
    }

    public void InverseActivation()
    {
        if (!IsActivated)
        {
            IsActivated = true;
            if (PlaySpeedSettingUI.instance != null)
            {
                PlaySpeedSettingUI.instance.OnPause(PAUSECALL.MANAUL);
            }
        }
        else
        {
            IsActivated = false;
            if (PlaySpeedSettingUI.instance != null)
            {
                PlaySpeedSettingUI.instance.OnResume(PAUSECALL.MANAUL);
            }
        }
    }

    public void OnControllerClosed()
    {
        rootCanvas.gameObject.SetActive(false);
    }

    public void OpenManual()
    {
        if (GlobalGameManager.instance.gameMode.Equals(GameMode.TUTORIAL))
        {
            return;
        }
        if (!IsActivated)
        {
            IsActivated = true;
            // The game is not paused when the state is already STOP. The tutorial mode blocks
            // opening entirely.
            if (PlaySpeedSettingUI.instance != null && GameManager.currentGameManager.state != GameState.STOP)
            {
                PlaySpeedSettingUI.instance.OnPause(PAUSECALL.MANAUL);
            }
        }
    }

    public void CloseManual()
    {
        if (GlobalGameManager.instance.gameMode.Equals(GameMode.TUTORIAL))
        {
            return;
        }
        if (IsActivated)
        {
            IsActivated = false;
            if (PlaySpeedSettingUI.instance != null && GameManager.currentGameManager.state != GameState.STOP)
            {
                // If an escape pause is current, it is resumed under that caller instead of
                // MANAUL.
                PAUSECALL currentPauseCaller = GameManager.currentGameManager.GetCurrentPauseCaller();
                if (currentPauseCaller == PAUSECALL.ESCAPE)
                {
                    PlaySpeedSettingUI.instance.OnResume(PAUSECALL.ESCAPE);
                }
                else
                {
                    PlaySpeedSettingUI.instance.OnResume(PAUSECALL.MANAUL);
                }
            }
        }
    }
}
