/*
 * Runs the department expansion screen. Init receives a callback, initialises every configured
 * panel, covers the middle and lower layers until the layer above is complete, and shows
 * connection lines by day. Clicking a panel calls TryOpenSefira, which raises the panel above a
 * blocking layer and shows the supervisor's standing image and line. Cancel puts the panel back,
 * while Confirm opens the department through SefiraManager. Animator events finish the flow:
 * OnCalled(0) shows the dialogue, and OnCalled(1) removes standing images and, after a confirm,
 * starts the scene load animation. OnCalled() then loads Main.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ExpandUI : MonoBehaviour, IAnimatorEventCalled {
    public delegate void OnOpenEvent();

    /// <summary>
    /// Stored by Init and invoked unchecked by OnOpen, so Init must run first.
    /// </summary>
    OnOpenEvent _openEvent;
    static ExpandUI _instance;

    public GameObject ActiveContorl;

    [Serializable]
    public class ExpandPanelData {
        public SefiraEnum sefira;
        public ExpandSefiraPanel script;
    }

    [Serializable]
    public class ExpandCondition {
        public SefiraEnum sefira;
        public SefiraEnum RequireSefira;
        public SefiraLevel RequireLayer;
        public bool hasPreviousSefira = true;
        public bool hasPreviousLayer = true;
    }

    [Serializable]
    public class SefiraLevelData {
        public SefiraLevel level;
        public List<SefiraEnum> containsSefra;
    }

    public List<ExpandPanelData> panels;
    public List<ExpandCondition> conditions;
    public SefiraLevelData[] levelData;

    public Sprite PanelLevelFill_Normal;
    public Sprite PanelLevelFill_Filled;

    public CanvasGroup MiddleLayerBlockedEffect;
    public CanvasGroup LowerLayerBlockedEFfect;

    public GameObject SelectControl;

    public StoryDialogueUI diaglogUI;
    public StoryStandingCGRootUI standingCGRootUI;

    public ColorMultiplier[] buttonColorMultiplier;
    public Color Deco_DisabledColor, Deco_OpenableColor;
    public Color[] Deco_LayerColor;

    /// <summary>
    /// Original parent of the panel moved under BlockLayer; OnClickCancel restores it.
    /// </summary>
    Transform tempParent;
    public Transform BlockLayer;
    /// <summary>
    /// Standing image of the shown supervisor. It is destroyed when another department is selected,
    /// and whether it is set decides whether Cancel plays Disappear.
    /// </summary>
    public GameObject currentCharacter;

    public Animator appearAnim;
    public Animator SceneLoadAnim;
    public Text dayCount;

    public static ExpandUI instance {
        get {
            return _instance;
        }
    }

    public int MaxPanelCount {
        get {
            return panels.Count;
        }
    }

    SefiraEnum _selectedSefira;

    public SefiraEnum SelectedSefira { get { return _selectedSefira; } }

    /// <summary>
    /// Non-null while a department's dialogue is open; panels ignore enter and click input in that
    /// state.
    /// </summary>
    ExpandSefiraPanel _currentPanel;

    public ExpandSefiraPanel CurrentPanel { get { return _currentPanel; } }
    /// <summary>
    /// Registers the singleton and hides the screen until Init reactivates it.
    /// </summary>
    void Awake() {
        _instance = this;
        gameObject.SetActive(false);
    }

    public UIController uiContorller;


    public void Init(OnOpenEvent e) {

        SelectControl.SetActive(false);

        // Hidden before the panels initialise, because the Kether panel's SetCondition turns these
        // lines on when they apply.
        _chokhmahConnection.SetActive(false);
        _binahConnection.SetActive(false);

        for (int i = 0; i < MaxPanelCount; i++) {
            ExpandPanelData key = panels[i];
            key.script.Init(key.sefira);
        }

        // CheckSefiraExpandAvailable always returns true, so both layer overlays are evaluated
        // every time.
        if (CheckSefiraExpandAvailable()) {
            ActiveContorl.SetActive(true);
            CheckMiddleLayer();
            CheckLowerLayer();
        }

        _openEvent = e;
        gameObject.SetActive(true);
        _currentPanel = null;
        BlockLayer.gameObject.SetActive(false);
        currentCharacter = null;

        // The day is shown plus one: day 0 reads "Day 1".
        dayCount.text = "Day " + (PlayerModel.instance.GetDay() + 1).ToString();

        uiContorller.Show();

        // Connections into the middle layer appear from day 20 and into the lower layer from day
        // 35, regardless of department levels.
        if (PlayerModel.instance.GetDay() >= 20) {
            foreach (var key in middleConnection) {
                key.SetActive(true);
            }
        } else {
            foreach (var key in middleConnection) {
                key.SetActive(false);
            }
        }

        if (PlayerModel.instance.GetDay() >= 35) {
            foreach (var key in lowerConnection) {
                key.SetActive(true);
            }
        } else {
            foreach (var key in lowerConnection) {
                key.SetActive(false);
            }
        }
    }
    void ConditionInit() {

    }
    void OnOpen() {
        ActiveContorl.SetActive(false);
        _openEvent();
    }

    /// <summary>
    /// Returns the first rule for the department, or null, which leaves an unopened panel locked.
    /// </summary>
    public ExpandCondition GetCondition(SefiraEnum sefira) {
        ExpandCondition c = null;
        foreach (ExpandCondition key in conditions) {
            if (key.sefira == sefira) {
                c = key;
                break;
            }
        }
        return c;
    }

    public bool CheckSefiraExpandAvailable() {
        return true;
    }

    /// <summary>
    /// True only if every department listed for the layer exists and is at level 5; an empty list
    /// passes. A layer value beyond levelData's length throws.
    /// </summary>
    public bool LevelCondtionCheck(SefiraLevel level) {
        var key = levelData[(int)level];
        bool Acceptable = true;
        foreach (var item in key.containsSefra) {
            var sefira = SefiraManager.instance.GetSefira(item);
            if (sefira != null) {
                if (sefira.openLevel != 5) {
                    Acceptable = false;
                    break;
                }
            } else {
                Acceptable = false;
                break;
            }
        }
        return Acceptable;
    }

    public void OnDebugClick() {
        OnOpen();
    }

    /// <summary>
    /// Defaults to UP for a department in no layer. The break leaves only the inner loop, so a
    /// department listed in several layers gets the last one.
    /// </summary>
    public SefiraLevel GetLevel(SefiraEnum sefira) {
        SefiraLevel level = SefiraLevel.UP;
        foreach (var key in levelData) {
            foreach (var item in key.containsSefra) {
                if (item == sefira) {
                    level = key.level;
                    break;
                }
            }
        }
        return level;
    }

    public Color GetEnabledColor(SefiraEnum sefira) {
        var level = GetLevel(sefira);
        var color = Deco_LayerColor[(int)level];
        return color;
    }

    /// <summary>
    /// Clears the middle overlay once the upper layer is complete. Otherwise it shows at 0.98 alpha
    /// and blocks raycasts, so tiles beneath cannot be clicked. CheckLowerLayer does the same for
    /// the lower layer, gated by the middle layer.
    /// </summary>
    public void CheckMiddleLayer() {
        if (LevelCondtionCheck(SefiraLevel.UP)) {
            MiddleLayerBlockedEffect.blocksRaycasts = false;
            MiddleLayerBlockedEffect.interactable = false;
            MiddleLayerBlockedEffect.alpha = 0;
        } else {
            MiddleLayerBlockedEffect.blocksRaycasts = true;
            MiddleLayerBlockedEffect.interactable = true;
            MiddleLayerBlockedEffect.alpha = 0.98f;
        }
    }

    public void CheckLowerLayer() {
        if (LevelCondtionCheck(SefiraLevel.MIDDILE)) {
            LowerLayerBlockedEFfect.blocksRaycasts = false;
            LowerLayerBlockedEFfect.interactable = false;
            LowerLayerBlockedEFfect.alpha = 0;
        } else {
            LowerLayerBlockedEFfect.blocksRaycasts = true;
            LowerLayerBlockedEFfect.interactable = true;
            LowerLayerBlockedEFfect.alpha = 0.98f;
        }
    }

    public void OnPanelInput() {
        OnOpen();
    }

    void OpenSelectWindow() {
        SelectControl.SetActive(true);
    }
    void CloseSelectWindow() {
        SelectControl.SetActive(false);
    }
    /// <summary>
    /// Sets the current panel first so other tiles stop reacting. It then moves the panel and its
    /// name field under the active BlockLayer so they draw above it; the name field goes last to
    /// stay on top.
    /// </summary>
    public void TryOpenSefira(ExpandSefiraPanel panel) {
        _currentPanel = panel;
        TryOpenSefira(panel.Sefira.sefiraEnum);

        BlockLayer.gameObject.SetActive(true);
        tempParent = panel.transform.parent;
        panel.transform.SetParent(BlockLayer);
        panel.NameField.transform.SetParent(BlockLayer);
        panel.NameField.transform.SetAsLastSibling();
    }
    #region Animation

    /// <summary>
    /// Builds the speaking supervisor. The listed departments each get a sprite name, a localised
    /// name and a line; the "_first" line is used only while the department is at level 0 and its
    /// boss mission is unfinished. Kether gets no sprite or name and the default line. Any other
    /// value leaves var null and the text empty.
    /// </summary>
    public void TryOpenSefira(SefiraEnum sefira) {
        _selectedSefira = sefira;
        StoryUI.CharacterVar var = null;
        string text = string.Empty;
        switch (sefira) {
            case SefiraEnum.MALKUT:

                var = new StoryUI.CharacterVar();
                var.spriteResourceName = "Malkuth";
                var.name = LocalizeTextDataModel.instance.GetText("malkuth_name");
                if (SefiraManager.instance.GetSefiraOpenLevel(sefira) > 0 ||
                    MissionManager.instance.ExistsFinishedBossMission(sefira)) {
                    text = LocalizeTextDataModel.instance.GetText("expend_malkuth");
                } else {
                    text = LocalizeTextDataModel.instance.GetText("expend_malkuth_first");
                }
                break;
            case SefiraEnum.YESOD:
                var = new StoryUI.CharacterVar();
                var.spriteResourceName = "Yesod";
                var.name = LocalizeTextDataModel.instance.GetText("yesod_name");
                if (SefiraManager.instance.GetSefiraOpenLevel(sefira) > 0 ||
                    MissionManager.instance.ExistsFinishedBossMission(sefira)) {
                    text = LocalizeTextDataModel.instance.GetText("expend_yesod");
                } else {
                    text = LocalizeTextDataModel.instance.GetText("expend_yesod_first");
                }
                break;
            case SefiraEnum.NETZACH:
                var = new StoryUI.CharacterVar();
                var.spriteResourceName = "Netzach";
                var.name = LocalizeTextDataModel.instance.GetText("netzach_name");
                if (SefiraManager.instance.GetSefiraOpenLevel(sefira) > 0 ||
                    MissionManager.instance.ExistsFinishedBossMission(sefira)) {
                    text = LocalizeTextDataModel.instance.GetText("expend_netzach");
                } else {
                    text = LocalizeTextDataModel.instance.GetText("expend_netzach_first");
                }
                break;
            case SefiraEnum.HOD:
                var = new StoryUI.CharacterVar();
                var.spriteResourceName = "Hod";
                var.name = LocalizeTextDataModel.instance.GetText("hod_name");
                if (SefiraManager.instance.GetSefiraOpenLevel(sefira) > 0 ||
                    MissionManager.instance.ExistsFinishedBossMission(sefira)) {
                    text = LocalizeTextDataModel.instance.GetText("expend_hod");
                } else {
                    text = LocalizeTextDataModel.instance.GetText("expend_hod_first");
                }
                break;
            case SefiraEnum.TIPERERTH1:

                var = new StoryUI.CharacterVar();
                var.spriteResourceName = "Tiphereths";
                var.name = LocalizeTextDataModel.instance.GetText("tiphereth_a_name");
                if (SefiraManager.instance.GetSefiraOpenLevel(sefira) > 0 ||
                    MissionManager.instance.ExistsFinishedBossMission(sefira)) {
                    text = LocalizeTextDataModel.instance.GetText("expend_tiphereth");
                } else {
                    text = LocalizeTextDataModel.instance.GetText("expend_tiphereth_first");
                }
                break;
            case SefiraEnum.GEBURAH:
                var = new StoryUI.CharacterVar();
                var.spriteResourceName = "Geburah";
                var.name = LocalizeTextDataModel.instance.GetText("gebura_name");
                if (SefiraManager.instance.GetSefiraOpenLevel(sefira) > 0 ||
                    MissionManager.instance.ExistsFinishedBossMission(sefira)) {
                    text = LocalizeTextDataModel.instance.GetText("expend_geburah");
                } else {
                    text = LocalizeTextDataModel.instance.GetText("expend_geburah_first");
                }
                break;
            case SefiraEnum.CHESED:
                var = new StoryUI.CharacterVar();
                var.spriteResourceName = "Chesed";
                var.name = LocalizeTextDataModel.instance.GetText("chesed_name");
                if (SefiraManager.instance.GetSefiraOpenLevel(sefira) > 0 ||
                    MissionManager.instance.ExistsFinishedBossMission(sefira)) {
                    text = LocalizeTextDataModel.instance.GetText("expend_chesed");
                } else {
                    text = LocalizeTextDataModel.instance.GetText("expend_chesed_first");
                }
                break;
            case SefiraEnum.BINAH:
                var = new StoryUI.CharacterVar();
                var.spriteResourceName = "Binah";
                var.name = LocalizeTextDataModel.instance.GetText("binah_name");
                if (SefiraManager.instance.GetSefiraOpenLevel(sefira) > 0 ||
                    MissionManager.instance.ExistsFinishedBossMission(sefira)) {
                    text = LocalizeTextDataModel.instance.GetText("expend_binah");
                } else {
                    text = LocalizeTextDataModel.instance.GetText("expend_binah_first");
                }
                break;
            case SefiraEnum.CHOKHMAH:
                var = new StoryUI.CharacterVar();
                var.spriteResourceName = "Chokmah";
                var.name = LocalizeTextDataModel.instance.GetText("hokma_name");
                if (SefiraManager.instance.GetSefiraOpenLevel(sefira) > 0 ||
                    MissionManager.instance.ExistsFinishedBossMission(sefira)) {
                    text = LocalizeTextDataModel.instance.GetText("expend_chokhmah");
                } else {
                    text = LocalizeTextDataModel.instance.GetText("expend_chokhmah_first");
                }
                break;

            case SefiraEnum.KETHER:
                var = new StoryUI.CharacterVar();
                var.spriteResourceName = string.Empty;
                var.name = string.Empty;
                text = string.Format(LocalizeTextDataModel.instance.GetText("expend_default"), LocalizeTextDataModel.instance.GetTextAppend(SefiraName.GetSefiraByEnum(sefira), "Name"));
                break;
            default:
                break;
        }

        // Tints every button multiplier with the department colour, or skips them when no colour
        // is registered.
        var sefiraColor = UIColorManager.instance.GetSefiraColor(sefira);
        foreach (var key2 in buttonColorMultiplier) {
            if (sefiraColor != null) {
                key2.Init(sefiraColor.imageColor);
            }
        }


        if (var != null) {
            if (currentCharacter != null) {

                Destroy(currentCharacter);
            }

            // A finished boss mission selects the "Robot" sprite. A boss mission that exists but
            // is not finished blanks the speaker and uses the default line, as for Kether.
            if (sefira != SefiraEnum.KETHER) {
                if (MissionManager.instance.ExistsFinishedBossMission(sefira)) {
                    var.spriteResourceName += "Robot";
                } else if (MissionManager.instance.ExistsBossMission(sefira)) {
                    var.spriteResourceName = string.Empty;
                    var.name = string.Empty;
                    text = string.Format(LocalizeTextDataModel.instance.GetText("expend_default"), LocalizeTextDataModel.instance.GetTextAppend(SefiraName.GetSefiraByEnum(sefira), "Name"));
                }
            }

            var.color = UIColorManager.instance.GetSefiraColor(sefira).imageColor;

            // The image sits on the right facing left, raised by 140, and is parented at the
            // origin of appearAnim so the Appear trigger moves it. Unlike the branch below, this
            // one does not Show the dialogue controller; OnCalled(0) does that.
            var character1 = standingCGRootUI.AddStandingCG(var);
            standingCGRootUI.SetPositionYAdder(var, 140f);
            standingCGRootUI.SetPosition(var, StoryScriptPosEnum.RIGHT, StoryScriptDirectionEnum.LEFT);

            diaglogUI.gameObject.SetActive(true);
            diaglogUI.dialogueDisplay.OnOffBlink(false);
            diaglogUI.Speak(var, text);
            if (sefira == SefiraEnum.GEBURAH) {
                standingCGRootUI.SetAnimation(var, "DefaultSmoke1");
            }
            diaglogUI.SkipSentence();
            currentCharacter = character1;
            if (currentCharacter != null) {
                currentCharacter.transform.SetParent(appearAnim.transform);
                currentCharacter.transform.localPosition = Vector3.zero;
            }
            appearAnim.SetTrigger("Appear");

            return;
        } else {
            // Without a speaker, the dialogue controller is shown directly and the line has no
            // character.
            diaglogUI.gameObject.SetActive(true);
            diaglogUI.gameObject.GetComponent<UIController>().Show();
            diaglogUI.dialogueDisplay.OnOffBlink(false);
            diaglogUI.Speak(null, text);
            diaglogUI.SkipSentence();
        }
    }

    /// <summary>
    /// Set on confirm so that repeated confirms are ignored and OnCalled(1) knows to start the
    /// scene load; cancel clears it.
    /// </summary>
    bool _isLoadNextScene = false;

    /// <summary>
    /// Opens the selected department, then starts the exit chain: Disappear, then OnCalled(1), then
    /// the scene load animation. The panel is not reparented because the scene is left.
    /// </summary>
    public void OnClickConfirm() {
        if (_isLoadNextScene) return;
        SefiraManager.instance.OpenSefiraWithCreature(_selectedSefira);
        _currentPanel = null;
        _isLoadNextScene = true;
        appearAnim.SetTrigger("Disappear");
        diaglogUI.GetComponent<UIController>().Hide();
    }
    /// <summary>
    /// Clears CurrentPanel before calling OnExit, which otherwise returns early for the current
    /// panel, and returns the panel and name field to tempParent. With the flag cleared, the
    /// OnCalled(1) that follows Disappear only removes the images.
    /// </summary>
    public void OnClickCancel() {
        var temp = CurrentPanel;
        _currentPanel = null;
        if (temp != null) {
            temp.transform.SetParent(tempParent);
            temp.NameField.transform.SetParent(tempParent);
            temp.NameField.transform.SetAsLastSibling();
            temp.OnExit();
        }
        _isLoadNextScene = false;
        if (diaglogUI != null) {
            diaglogUI.GetComponent<UIController>().Hide();
        }
        if (currentCharacter != null) {
            appearAnim.SetTrigger("Disappear");
        }
        BlockLayer.gameObject.SetActive(false);
    }


    #endregion
    #region AnimCall
    /// <summary>
    /// Sets the global loading scene to StoryEndScene and loads Main through the loading screen.
    /// </summary>
    public void OnCalled() {
        GlobalGameManager.instance.loadingScene = "StoryEndScene";
        GlobalGameManager.instance.loadingScreen.LoadScene("Main");
    }

    /// <summary>
    /// 0 shows the dialogue box. 1 removes every standing image and, after a confirm, starts the
    /// scene load animation. Other values do nothing.
    /// </summary>
    public void OnCalled(int i) {
        switch (i) {
            case 0:
                diaglogUI.gameObject.GetComponent<UIController>().Show();
                break;
            case 1:
                standingCGRootUI.DisappearAllWithRemoving();
                if (_isLoadNextScene) {
                    OnStartSceneAnim();
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// The remaining IAnimatorEventCalled members have no work on this screen.
    /// </summary>
    public void AgentReset() {
    }

    public void SimpleReset() {
    }

    public void AnimatorEventInit() {
    }



    public void CreatureAnimCall(int i, CreatureBase script) {
    }

    public void AttackCalled(int i) {
    }

    public void AttackDamageTimeCalled() {
    }

    public void SoundMake(string src) {
    }

    #endregion

    [Header("MiddleConnection")]
    public List<GameObject> middleConnection;

    [Header("LowerLayerConnection")]
    public List<GameObject> lowerConnection;

    /// <summary>
    /// Hidden by Init and shown only by the Kether panel's SetCondition.
    /// </summary>
    public GameObject _chokhmahConnection;
    public GameObject _binahConnection;

    public void OnStartSceneAnim() {
        SceneLoadAnim.gameObject.SetActive(true);
        SceneLoadAnim.SetTrigger("Start");
    }
}
/// <summary>
/// Groups departments four per layer: upper, middle and lower.
/// </summary>
public static class SefiraLevelData {
    public static SefiraEnum[] Upper = new SefiraEnum[] { SefiraEnum.MALKUT, SefiraEnum.YESOD, SefiraEnum.NETZACH, SefiraEnum.HOD };
    public static SefiraEnum[] Middle = new SefiraEnum[] { SefiraEnum.TIPERERTH1, SefiraEnum.TIPERERTH2, SefiraEnum.CHESED, SefiraEnum.GEBURAH };
    public static SefiraEnum[] Lower = new SefiraEnum[] { SefiraEnum.BINAH, SefiraEnum.CHOKHMAH, SefiraEnum.KETHER, SefiraEnum.DAAT };
}
