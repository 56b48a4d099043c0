/*
 * Builds and runs an in-game manual with three levels: main categories, sub categories and node
 * pages. LoadStaticData reads a structure XML into a category tree and also chains every item by
 * prev/next links in document order. Init makes slot objects for subs and nodes, parks them under
 * inactive parents and selects the first main slot. Selecting a slot moves its children into the
 * visible lists; selecting a node shows its sprite and builds its texts once. Arrow keys and the
 * scroll wheel follow the prev/next chain to the neighbouring page, and opening or closing the
 * manual pauses or resumes play.
 */
using Assets.Scripts.UI.Utils;
using Manual;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class ManualUI : MonoBehaviour
{
    /// <summary>
    /// Limits keyboard and scroll navigation in Update. While it runs, input is ignored and the
    /// timer is advanced instead.
    /// </summary>
    [Header("Action")]
    private UnscaledTimer _actionTImer = new UnscaledTimer();

    /// <summary>
    /// Minimum absolute vertical scroll delta in one frame that counts as a step. A delta exactly
    /// equal to it does not count.
    /// </summary>
    public float scrollAbs = 1f;

    /// <summary>
    /// Seconds of unscaled time during which navigation input is ignored after each move.
    /// </summary>
    public float actionDelay = 0.1f;

    /// <summary>
    /// Set by the first instance in Awake. Any later instance destroys its own game object.
    /// </summary>
    private static ManualUI _instance = null;

    private const string structureXMLsrc = "xml/ManualStructure";

    private const string imageSrc = "Sprites/UI/Manual/{0}/{1}";

    private static string[] supportedLanguage = new string[4] { "kr", "en", "jp", "cn" };

    public Canvas rootCanvas;

    public UIController controller;

    private int _currentIndex = 0;

    private bool _isActivated = false;

    /// <summary>
    /// Category tree filled by LoadStaticData. Init reads it, so loading must come first; Awake
    /// does this before Start.
    /// </summary>
    private CategoryTypeInfo typeInfo;

    public Color _selectedColor;

    public Color _normalColor;

    /// <summary>
    /// Main slots placed in the scene and matched to main categories by index in Init. There must
    /// be at least as many of them as main elements in the XML.
    /// </summary>
    [Header("MainCategory")]
    public List<CategorySlot> mainCategorySlot;

    private CategorySlot _currentMain;

    [Header("SubCatebory")]
    public GameObject subOjbect;

    public RectTransform subCategoryParent;

    public RectTransform disabledSubCategoryParent;

    /// <summary>
    /// Replaced in SetMainCategory by the child list of the main slot being shown.
    /// </summary>
    public List<CategorySlot> subCategorySlots;

    private CategorySlot _currentSub;

    [Header("NodeCategory")]
    public GameObject nodeObject;

    public RectTransform NodeParent;

    public RectTransform disabledNodeCategoryParent;

    public List<CategorySlot> nodeCategorySlots;

    /// <summary>
    /// Slot whose page is shown. This is a node slot, or a sub slot whose sub category has one
    /// node. FindPrev and FindNext start from its category.
    /// </summary>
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

    /// <summary>
    /// The setter acts only when the value changes. On show, the canvas is activated before
    /// controller.Show. On hide, only controller.Hide is called and the canvas stays active;
    /// OnControllerClosed is what deactivates it.
    /// </summary>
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
            return GlobalGameManager.instance.GetCurrentLanguage();
        }
    }

    /// <summary>
    /// Tries the given language first and falls back to en when the loader returns null.
    /// </summary>
    private XmlDocument LoadDoc(string src, string currentLn)
    {
        XmlDocument xmlDocument = null;
        // The format has only placeholder {0}, so the path depends on the language alone: en gives
        // Language/en/Manual_en.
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
        if (ManualUI._instance != null)
        {
            UnityEngine.Object.Destroy(base.gameObject);
            return;
        }
        ManualUI._instance = this;
        // Loading here ensures typeInfo exists before Start calls Init.
        LoadStaticData();
    }

    /// <summary>
    /// Gathers the element's direct text and list children, in document order, into the text list
    /// and label list of a new NodeTextInfo. Missing children leave those lists empty.
    /// </summary>
    private NodeTextInfo LoadCategoryTextData(Category node, XmlNode rootNode)
    {
        NodeTextInfo nodeTextInfo = new NodeTextInfo();
        XmlNodeList textNodes = rootNode.SelectNodes("text");
        XmlNodeList labelNodes = rootNode.SelectNodes("list");
        string endsWith = "Manual_Text_";
        if (textNodes != null && textNodes.Count > 0)
        {
            foreach (XmlNode textNode in textNodes)
            {
                nodeTextInfo.textList.Add(TextData.Parse(endsWith, textNode));
            }
        }
        if (labelNodes != null && labelNodes.Count > 0)
        {
            foreach (XmlNode labelNode in labelNodes)
            {
                nodeTextInfo.labelList.Add(LabelData.Parse(endsWith, labelNode));
            }
        }
        return nodeTextInfo;
    }

    /// <summary>
    /// Each call builds a new tree. prev and category track the last created item across all mains,
    /// so the prev/next chain runs through mains, subs and nodes in document order, e.g. main1,
    /// sub1, node1, node2, main2, sub2, node3.
    /// </summary>
    public void LoadStaticData()
    {
        TextAsset textAsset = Resources.Load<TextAsset>("xml/ManualStructure");
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(textAsset.text);
        CategoryTypeInfo categoryTypeInfo = new CategoryTypeInfo();
        List<MainCategory> list = new List<MainCategory>();
        XmlNodeList mainElements = xmlDocument.SelectNodes("root/main");
        Category prev = null;
        Category category = null;
        foreach (XmlNode mainElement in mainElements)
        {
            int mainId = 0;
            XmlNode mainIdAttribute = mainElement.Attributes.GetNamedItem("id");
            if (mainIdAttribute != null)
            {
                // Ids are parsed as float and truncated, so "2.0" and "2.7" both become 2. A
                // missing id leaves 0.
                mainId = (int)float.Parse(mainIdAttribute.InnerText);
            }
            MainCategory mainCategory = new MainCategory(mainId.ToString(), mainId);
            mainCategory.prev = prev;
            prev = mainCategory;
            // The first main has no predecessor. Each later main is linked from the last node of
            // the previous main.
            if (category != null)
            {
                category.next = mainCategory;
            }
            category = mainCategory;
            XmlNodeList subElements = mainElement.SelectNodes("sub");
            List<SubCategory> subCategories = new List<SubCategory>();
            foreach (XmlNode subElement in subElements)
            {
                int subId = 0;
                XmlNode subIdAttribute = subElement.Attributes.GetNamedItem("id");
                if (subIdAttribute != null)
                {
                    subId = (int)float.Parse(subIdAttribute.InnerText);
                }
                SubCategory subCategory = new SubCategory(subId.ToString(), subId);
                XmlNodeList nodeElements = subElement.SelectNodes("node");
                subCategory.nodeCategories = new List<NodeCategory>();
                // category is never null here because the main was assigned just above.
                category.next = subCategory;
                category = subCategory;
                subCategory.prev = prev;
                prev = subCategory;
                subCategory.parent = mainCategory;
                // A sub with no node children gets one node built from the sub's id, sprite
                // attribute and text children. IsOnlyOne marks this case, and Init then makes no
                // node slots for it.
                if (nodeElements == null || nodeElements.Count == 0)
                {
                    string spriteId = string.Empty;
                    XmlNode subSpriteAttribute = subElement.Attributes.GetNamedItem("sprite");
                    if (subSpriteAttribute != null)
                    {
                        spriteId = subSpriteAttribute.InnerText.Trim();
                    }
                    NodeCategory nodeCategory = new NodeCategory(subId.ToString(), spriteId);
                    subCategory.nodeCategories.Add(nodeCategory);
                    subCategory.IsOnlyOne = true;
                    nodeCategory.prev = prev;
                    prev = nodeCategory;
                    category.next = nodeCategory;
                    category = nodeCategory;
                    nodeCategory.parent = subCategory;
                    nodeCategory.textInfo = LoadCategoryTextData(nodeCategory, subElement);
                }
                else
                {
                    List<NodeCategory> list3 = new List<NodeCategory>();
                    foreach (XmlNode nodeElement in nodeElements)
                    {
                        XmlNode nodeIdAttribute = nodeElement.Attributes.GetNamedItem("id");
                        int nodeId = 0;
                        string text = string.Empty;
                        if (nodeIdAttribute != null)
                        {
                            nodeId = (int)float.Parse(nodeIdAttribute.InnerText);
                        }
                        XmlNode nodeSpriteAttribute = nodeElement.Attributes.GetNamedItem("sprite");
                        if (nodeSpriteAttribute != null)
                        {
                            text = nodeSpriteAttribute.InnerText.Trim();
                        }
                        NodeCategory nodeCategory2 = new NodeCategory(nodeId.ToString(), nodeId, text);
                        subCategory.nodeCategories.Add(nodeCategory2);
                        nodeCategory2.prev = prev;
                        prev = nodeCategory2;
                        category.next = nodeCategory2;
                        category = nodeCategory2;
                        nodeCategory2.parent = subCategory;
                        nodeCategory2.textInfo = LoadCategoryTextData(nodeCategory2, nodeElement);
                    }
                    subCategory.IsOnlyOne = false;
                }
                subCategories.Add(subCategory);
            }
            mainCategory.subCategories = subCategories;
            categoryTypeInfo.list.Add(mainCategory);
        }
        // typeInfo is replaced only after the whole document has been parsed.
        typeInfo = categoryTypeInfo;
    }

    /// <summary>
    /// Re-reads the structure and rebuilds all slots, then sets _isActivated directly. Because of
    /// that, the manual ends hidden without controller.Hide being called.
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
    /// Destroys all generated slots and the rendered text objects, but keeps the main slots in
    /// place and empties their child lists.
    /// </summary>
    private void DestroyOld()
    {
        foreach (CategorySlot mainSlot in mainCategorySlot)
        {
            int subCount = mainSlot.childs.Count;
            // Sub and node slots are destroyed from the last index down.
            for (int subIndex = subCount - 1; subIndex > -1; subIndex--)
            {
                CategorySlot subSlot = mainSlot.childs[subIndex];
                int nodeCount = subSlot.childs.Count;
                for (int nodeIndex = nodeCount - 1; nodeIndex > -1; nodeIndex--)
                {
                    CategorySlot nodeSlot = subSlot.childs[nodeIndex];
                    nodeSlot.Destory();
                }
                subSlot.Destory();
            }
            mainSlot.childs.Clear();
        }
        // Object.Destroy is deferred to the end of the frame, so these objects still exist during
        // the rest of this call.
        foreach (Transform child in dataParent)
        {
            if (!(child == dataParent))
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
        foreach (Transform child2 in subCategoryParent)
        {
            // NodeParent sits under subCategoryParent and must survive. Its own children are
            // cleared in a separate loop below.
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
        // Cleared so the next selection does not try to move or deselect slots that are being
        // destroyed.
        _currentMain = null;
        _currentSub = null;
        _currentRender = null;
    }

    public void Init()
    {
        DestroyOld();
        // Parked slots sit under these inactive parents, so they don't show until a selection
        // moves them into the visible lists.
        disabledSubCategoryParent.gameObject.SetActive(false);
        disabledNodeCategoryParent.gameObject.SetActive(false);
        int count = typeInfo.list.Count;
        for (int i = 0; i < count; i++)
        {
            MainCategory mainCategory = typeInfo.list[i];
            // Main slot i takes main category i. This fails if the XML has more mains than there
            // are slots.
            CategorySlot mainSlot = mainCategorySlot[i];
            mainSlot.Init(mainCategory);
            foreach (SubCategory subCategory in mainCategory.subCategories)
            {
                GameObject subSlotObject = UnityEngine.Object.Instantiate(subOjbect);
                CategorySlot subSlot = subSlotObject.GetComponent<CategorySlot>();
                subSlot.Init(subCategory);
                // After reparenting, scale, position and rotation are reset so the new instance
                // sits at the parent's origin at unit scale.
                subSlot.RectTransform.SetParent(disabledSubCategoryParent);
                subSlot.RectTransform.localScale = Vector3.one;
                subSlot.RectTransform.localPosition = Vector3.zero;
                subSlot.RectTransform.localRotation = Quaternion.Euler(Vector3.zero);
                mainSlot.childs.Add(subSlot);
                // Subs marked IsOnlyOne get no node slots. Their sub slot renders the page itself.
                if (!subCategory.IsOnlyOne)
                {
                    foreach (NodeCategory nodeCategory in subCategory.nodeCategories)
                    {
                        GameObject nodeSlotObject = UnityEngine.Object.Instantiate(nodeObject);
                        NodeCategorySlot nodeSlot = nodeSlotObject.GetComponent<NodeCategorySlot>();
                        nodeSlot.Init(nodeCategory);
                        nodeSlot.RectTransform.SetParent(disabledNodeCategoryParent);
                        nodeSlot.RectTransform.localScale = Vector3.one;
                        nodeSlot.RectTransform.localPosition = Vector3.zero;
                        nodeSlot.RectTransform.localRotation = Quaternion.Euler(Vector3.zero);
                        subSlot.childs.Add(nodeSlot);
                    }
                }
            }
        }
        // Clicks the first main slot so that a selection exists before the manual is first opened.
        // This needs at least one main slot.
        mainCategorySlot[0].OnClick();
    }

    public void Start()
    {
        Init();
        // Set directly rather than through IsActivated, so controller.Show and Hide are not called
        // and the manual starts hidden.
        _isActivated = false;
        rootCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends the old main's sub slots back to the disabled parent and deselects the old main. It
    /// then shows the new main's sub slots and selects its first one, so the new main slot needs at
    /// least one child.
    /// </summary>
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
        SetSubCategory(mainCategory.childs[0]);
        mainCategory.childs[0].OnSelected();
        subCategorySlots = mainCategory.childs;
    }

    /// <summary>
    /// Reparenting puts each slot last among the children, so the slots appear in list order after
    /// anything already under subCategoryParent. NodeParent is moved later, in
    /// SetNodeCategorySlots.
    /// </summary>
    public void SetSubCategorySlots(CategorySlot categorySlot, List<CategorySlot> slots)
    {
        foreach (CategorySlot slot in slots)
        {
            slot.transform.SetParent(subCategoryParent);
        }
    }

    /// <summary>
    /// Swaps the visible node slots to those of the given sub and shows one of its pages. For an
    /// IsOnlyOne sub, the node list is hidden and the sub slot itself becomes the render slot.
    /// </summary>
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
        // SetNodeCategorySlots re-activates NodeParent, so for an IsOnlyOne sub the deactivation
        // below must come after this call.
        SetNodeCategorySlots(subCategory, subCategory.childs);
        // The slot's category must be a SubCategory; any other type gives null and throws at the
        // next line.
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
        // With an empty list the parent stays active and keeps its old height and position.
        // SetSubCategory then hides it for IsOnlyOne subs.
        if (!NodeParent.gameObject.activeInHierarchy)
        {
            NodeParent.gameObject.SetActive(true);
        }
        // totalHeight accumulates the slot heights plus a 4-unit gap between neighbours, not after the
        // last one. For example, three slots of height 30 give 30*3 + 4*2 = 98.
        float totalHeight = 0f;
        float gap = 4f;
        nodeCategorySlots = slots;
        if (slots.Count != 0)
        {
            int count = slots.Count;
            for (int i = 0; i < count; i++)
            {
                CategorySlot nodeSlot = slots[i];
                nodeSlot.transform.SetParent(NodeParent);
                totalHeight += nodeSlot.RectTransform.sizeDelta.y;
                if (i < count - 1)
                {
                    totalHeight += gap;
                }
            }
            NodeParent.sizeDelta = new Vector2(NodeParent.sizeDelta.x, totalHeight);
            // Moving NodeParent last first keeps it out of the count of the sub slot's sibling
            // index. For example, with NodeParent at 1 and the sub at 3, the sub becomes 2 and
            // NodeParent goes to 3, just below it. Without this, the target would be 4, one place
            // too far.
            NodeParent.SetAsLastSibling();
            int siblingIndex = categorySlot.transform.GetSiblingIndex();
            NodeParent.SetSiblingIndex(siblingIndex + 1);
        }
    }

    /// <summary>
    /// Shows the page for a node slot, or for an IsOnlyOne sub slot. The previous render slot is
    /// deselected here only when it is a node slot; a sub slot in that role is deselected through
    /// SetSubCategory.
    /// </summary>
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
            // A sub slot renders the first node of its sub, which for IsOnlyOne subs is the only
            // node.
            SetRender((nodeCategory.category as SubCategory).nodeCategories[0], nodeCategory);
        }
        _currentRender = nodeCategory;
    }

    /// <summary>
    /// Looks up the sprite in the current language, then en, then kr. The first non-null result
    /// wins, and null is returned if none exist. For example, jp with no jp sprite tries en and
    /// then kr.
    /// </summary>
    private Sprite LoadSprite(string spriteId)
    {
        Sprite loadedSprite = Resources.Load<Sprite>(string.Format("Sprites/UI/Manual/{0}/{1}", CurrentLanguage, spriteId));
        if (loadedSprite == null && CurrentLanguage != "kr" && CurrentLanguage != "en" && CurrentLanguage != "jp" && CurrentLanguage != "cn")
        {
            loadedSprite = Resources.Load<Sprite>(string.Format("Sprites/UI/Manual/{0}/{1}", "en", spriteId));
        }
        if (loadedSprite == null)
        {
            loadedSprite = Resources.Load<Sprite>(string.Format("Sprites/UI/Manual/{0}/{1}", "en", spriteId));
        }
        if (loadedSprite == null)
        {
            loadedSprite = Resources.Load<Sprite>(string.Format("Sprites/UI/Manual/{0}/{1}", "kr", spriteId));
        }
        return loadedSprite;
    }

    public void SetRender(NodeCategory nodeInfo, CategorySlot slot)
    {
        Sprite sprite = LoadSprite(nodeInfo.spriteId);
        mainTexture.sprite = sprite;
        // The image takes the sprite's own pixel size, so pages of different sizes are not
        // stretched to one rect.
        mainTexture.SetNativeSize();
        // The sprite is changed on every render, but text and label objects are built only when
        // the slot's InitText flag is false. ComeleteTextInit is called once they have all been
        // added, texts before labels.
        if (!slot.InitText)
        {
            List<TextData> textList = nodeInfo.textInfo.textList;
            List<LabelData> labelList = nodeInfo.textInfo.labelList;
            foreach (TextData textData in textList)
            {
                GameObject textObject = UnityEngine.Object.Instantiate(textSlot);
                ManualTextSlot manualTextSlot = textObject.GetComponent<ManualTextSlot>();
                manualTextSlot.Init(textData);
                slot.AddText(textObject);
            }
            foreach (LabelData labelData in labelList)
            {
                GameObject labelObject = UnityEngine.Object.Instantiate(labelSlot);
                ManualLabel manualLabel = labelObject.GetComponent<ManualLabel>();
                manualLabel.Init(labelData);
                slot.AddText(labelObject);
            }
            slot.ComeleteTextInit();
        }
    }

    /// <summary>
    /// Escape closes the manual even while the timer runs. Keys are checked before the scroll
    /// wheel, and one move at most happens per frame.
    /// </summary>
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
        // While the timer runs, input is ignored and the timer is advanced, so each move is
        // followed by actionDelay seconds of no input.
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
            if (num > scrollAbs)
            {
                // Scrolling down gives a negative y and moves forward; scrolling up moves back.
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

    /// <summary>
    /// Walks prev links from the current render's category to the nearest NodeCategory, skipping
    /// mains and subs. It returns false on the first page, where the chain runs out to null.
    /// _currentRender must not be null.
    /// </summary>
    private bool FindPrev(out Category category)
    {
        bool result = false;
        category = null;
        Category cursor = _currentRender.category;
        while (cursor != null)
        {
            cursor = cursor.prev;
            if (cursor is NodeCategory)
            {
                category = cursor;
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// category.parent is the sub, and that sub's parent is the main. Slots are found by category
    /// reference, and the move stops if either slot is missing.
    /// </summary>
    public void MovePrev()
    {
        Category category = null;
        if (FindPrev(out category))
        {
            Category parent = category.parent;
            Category mainCategory = parent.parent;
            CategorySlot mainSlot = GetMainSlot(mainCategory);
            if (mainSlot == null)
            {
                return;
            }
            CategorySlot subSlot = mainSlot.GetSlotInChild(parent);
            if (subSlot == null)
            {
                return;
            }
            // SetMainCategory selects the main's first sub and resets the visible sub list.
            // SetSubCategory must come after it to switch to the target sub; called the other way
            // round, the main's reset would undo the target.
            SetMainCategory(mainSlot);
            SetSubCategory(subSlot);
            mainSlot.IsSelected = true;
            mainSlot.SetSelected();
            subSlot.IsSelected = true;
            subSlot.SetSelected();
            SubCategory subCategory = parent as SubCategory;
            // SetSubCategory already rendered the sub's first node. For a sub with several nodes,
            // the found node is rendered next and replaces that page.
            if (!subCategory.IsOnlyOne)
            {
                CategorySlot nodeSlot = subSlot.GetSlotInChild(category);
                SubCategory subCategory2 = parent as SubCategory;
                if (!subCategory2.IsOnlyOne)
                {
                    SetNodeCategory(nodeSlot);
                    nodeSlot.IsSelected = true;
                    nodeSlot.SetSelected();
                }
            }
        }
    }

    /// <summary>
    /// Like FindPrev but forward. From an IsOnlyOne sub slot, the sub's next item is its own page,
    /// so one step is skipped before the loop. The loop then steps again before testing, landing on
    /// the page after it.
    /// </summary>
    private bool FindNext(out Category category)
    {
        bool result = false;
        category = null;
        Category cursor = _currentRender.category;
        if (cursor is SubCategory)
        {
            cursor = cursor.next;
        }
        while (cursor != null)
        {
            cursor = cursor.next;
            if (cursor is NodeCategory)
            {
                category = cursor;
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Same steps as MovePrev, using the node found by FindNext. On the last page FindNext returns
    /// false and nothing changes.
    /// </summary>
    public void MoveNext()
    {
        Category category = null;
        if (FindNext(out category))
        {
            Category parent = category.parent;
            Category mainCategory = parent.parent;
            CategorySlot mainSlot = GetMainSlot(mainCategory);
            if (mainSlot == null)
            {
                return;
            }
            CategorySlot subSlot = mainSlot.GetSlotInChild(parent);
            if (subSlot == null)
            {
                return;
            }
            SetMainCategory(mainSlot);
            SetSubCategory(subSlot);
            mainSlot.IsSelected = true;
            mainSlot.SetSelected();
            subSlot.IsSelected = true;
            subSlot.SetSelected();
            SubCategory subCategory = parent as SubCategory;
            if (!subCategory.IsOnlyOne)
            {
                CategorySlot nodeSlot = subSlot.GetSlotInChild(category);
                SubCategory subCategory2 = parent as SubCategory;
                if (!subCategory2.IsOnlyOne)
                {
                    SetNodeCategory(nodeSlot);
                    nodeSlot.IsSelected = true;
                    nodeSlot.SetSelected();
                }
            }
        }
    }

    /// <summary>
    /// Linear search by reference. It returns null when no main slot holds the category, and the
    /// move methods then stop.
    /// </summary>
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

    /// <summary>
    /// Toggles the manual and pauses or resumes under the MANAUL caller with no mode or game-state
    /// checks, unlike OpenManual and CloseManual.
    /// </summary>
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

    /// <summary>
    /// Does nothing in tutorial mode or when the manual is already open. A pause is requested only
    /// when the game state isn't STOP.
    /// </summary>
    public void OpenManual()
    {
        if (GlobalGameManager.instance.gameMode.Equals(GameMode.TUTORIAL))
        {
            return;
        }
        if (!IsActivated)
        {
            IsActivated = true;
            if (PlaySpeedSettingUI.instance != null && GameManager.currentGameManager.state != GameState.STOP)
            {
                PlaySpeedSettingUI.instance.OnPause(PAUSECALL.MANAUL);
            }
        }
    }

    /// <summary>
    /// Does nothing in tutorial mode or when the manual is already closed. A resume is requested
    /// only when the game state isn't STOP.
    /// </summary>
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
                PAUSECALL currentPauseCaller = GameManager.currentGameManager.GetCurrentPauseCaller();
                // When the current pause caller is ESCAPE, resume is requested under that caller
                // instead of MANAUL.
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
