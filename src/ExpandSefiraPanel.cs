/*
 * Drives one department tile on the expansion screen. Init reads the department's open level from
 * SefiraManager and its unlock rule from ExpandUI, then derives the opened, maxed and openable
 * flags that colour the tile, its decorations and its five level pips. Hover enlarges the tile. A
 * click hands it to ExpandUI.TryOpenSefira, which makes it the current panel. While any current
 * panel exists, every tile ignores further enter and click input. FixedUpdate pulses the pip for
 * the next level while the blink timer runs, and OnExit stops the pulse.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ExpandSefiraPanel : MonoBehaviour {
    const float blinkFreq = 1f;

    Sefira _sefira;
    SefiraUIColor _uiColor;

    bool _isOpened = false;
    /// <summary>
    /// A department counts as maxed at open level 5, which is also the number of pips SetUI fills.
    /// </summary>
    bool _isMax;
    bool _isOpenable;

    public GameObject BlockedActiveContorl;
    public Text OpenText;
    public Text BlockedStateText;
    public Image[] Filled;
    public GameObject NameField;
    public Text NameText;
    public CanvasGroup InteractableControl;

    [Serializable]
    public class Decorations {
        public List<Animator> animatedObjects;
        public List<MaskableGraphic> textureImage;

        public void SetColor (Color c) {
            foreach (var graphic in textureImage) {
                graphic.color = c;
            }
        }
        public void SetAnim (bool state) {
            if (!state) {
                foreach (var anim in animatedObjects) {
                    anim.gameObject.SetActive(false);
                }
            } else {
                foreach (var anim in animatedObjects) {
                    anim.gameObject.SetActive(true);
                }
            }
        }
    }


    Timer blinkTimer = new Timer();

    public List<MaskableGraphic> graphics;
    /// <summary>
    /// Scale that OnExit restores; OnEnter multiplies whatever the current scale is, so this must
    /// hold the tile's resting scale.
    /// </summary>
    public Vector3 initialScale;
    public Animator transAnim;
    public Decorations decorations;

    public Color decorationColor;
    public AudioClipPlayer ExpandUiSound;

    public Sefira Sefira {
        get {
            return _sefira;
        }
    }
    public bool IsOpened {
        get {
            return _isOpened;
        }
    }
    public bool IsMax {
        get {
            return _isMax;
        }
    }
    public bool IsOpenable {
        get {
            return _isOpenable;
        }
    }

    public int Level {
        get { return Sefira.openLevel; }
    }

    /// <summary>
    /// SetCondition must run before SetColor, the decoration colour and SetUI, because all of them
    /// read IsOpenable. Decorations take this panel's decorationColor once the department is opened
    /// or maxed, the screen's openable colour when it can be unlocked, and the disabled colour
    /// otherwise.
    /// </summary>
    public void Init(SefiraEnum sefira) {
        _sefira = SefiraManager.instance.GetSefira(sefira);
        _uiColor = UIColorManager.instance.GetSefiraColor(Sefira);

        _isOpened = SefiraManager.instance.IsOpened(sefira);
        _isMax = Sefira.openLevel == 5;

        SetCondition();
        SetColor();

        NameText.text = LocalizeTextDataModel.instance.GetTextAppend(Sefira.name, "Name");

        decorations.SetAnim(IsOpened);

        Color c;
        if (IsOpened || IsMax) {
            c = decorationColor;
        } else if (IsOpenable) {
            c = ExpandUI.instance.Deco_OpenableColor;
        } else {
            c = ExpandUI.instance.Deco_DisabledColor;
        }
        decorations.SetColor(c);

        SetUI();
    }
    void SetColor(Color c) {
        foreach (var key in graphics) {
            key.color = c;
        }
    }
    /// <summary>
    /// Starts from the department colour and keeps its alpha. A locked, unmaxed tile turns grey
    /// (0.6 in each channel). An unlockable but unopened tile turns white. An opened, upgradable
    /// tile or a maxed tile keeps the department colour.
    /// </summary>
    void SetColor() {
        Color c = _uiColor.imageColor;
        if (!IsOpenable) {
            if (!IsMax) {
                c.r = 0.6f;
                c.g = 0.6f;
                c.b = 0.6f;
            }
        } else
        if (IsOpenable && !IsOpened) {
            c.r = 1;
            c.g = 1;
            c.b = 1;
        }

        foreach (var key in graphics) {
            key.color = c;
        }

    }
    /// <summary>
    /// Recomputes _isOpenable from false. For an unopened department the rule is tried in this
    /// order: a required department at level 5, then a required layer that is fully at level 5,
    /// then no requirement. Without any rule the department stays locked. An opened department
    /// stays openable until level 5.
    /// </summary>
    void SetCondition() {
        _isOpenable = false;
        if (!IsOpened) {
            var condition = ExpandUI.instance.GetCondition(Sefira.sefiraEnum);
            if (condition != null) {
                if (condition.hasPreviousSefira) {
                    var sefira = SefiraManager.instance.GetSefira(condition.RequireSefira);
                    if (sefira.openLevel == 5) {
                        _isOpenable = true;
                    }
                } else if (condition.hasPreviousLayer) {
                    _isOpenable = ExpandUI.instance.LevelCondtionCheck(condition.RequireLayer);
                } else {
                    _isOpenable = true;
                }
            }

            // Kether overrides its rule: it is openable only once Binah and Chokhmah are both
            // opened at level 5 or more, and only then are the two connection lines shown.
            if (Sefira.sefiraEnum == SefiraEnum.KETHER) {
                _isOpenable = false;
                if (SefiraManager.instance.IsOpened(SefiraEnum.BINAH) &&
                    SefiraManager.instance.GetSefira(SefiraEnum.BINAH).openLevel >= 5 &&
                    SefiraManager.instance.IsOpened(SefiraEnum.CHOKHMAH) &&
                    SefiraManager.instance.GetSefira(SefiraEnum.CHOKHMAH).openLevel >= 5) {
                    _isOpenable = true;
                    ExpandUI.instance._binahConnection.SetActive(true);
                    ExpandUI.instance._chokhmahConnection.SetActive(true);
                }
            }
        } else {
            if (!IsMax) {
                _isOpenable = true;
            }
            // ExpandUI.Init hides these lines before the panels initialise, so an opened Kether is
            // what turns them back on.
            if (Sefira.sefiraEnum == SefiraEnum.KETHER) {
                ExpandUI.instance._binahConnection.SetActive(true);
                ExpandUI.instance._chokhmahConnection.SetActive(true);
            }
        }
    }
    /// <summary>
    /// The tile is interactable only when openable and not maxed. A locked tile shows red blocked
    /// text and an openable level 0 tile shows yellow text; both return before the pips are
    /// touched.
    /// </summary>
    void SetUI() {
        var level = this.Level;
        BlockedStateText.text = LocalizeTextDataModel.instance.GetTextAppend(
                  "Expand",
                  "OpenLevel"
                );


        if (IsMax || !IsOpenable) {
            InteractableControl.interactable = false;
        } else {
            InteractableControl.interactable = true;
        }

        if (!IsOpenable && !IsMax) {
            BlockedActiveContorl.SetActive(true);
            BlockedStateText.text = LocalizeTextDataModel.instance.GetTextAppend(
               "Expand",
               "Cannot"
           );
            BlockedStateText.color = Color.red;

            return;
        }
        if (level == 0) {
            BlockedActiveContorl.SetActive(true);
            BlockedStateText.text = LocalizeTextDataModel.instance.GetTextAppend(
               "Expand",
               "Openable"
           );
            BlockedStateText.color = Color.yellow;
            return;
        }

        BlockedActiveContorl.SetActive(false);

        if (IsMax) {
            OpenText.text = LocalizeTextDataModel.instance.GetTextAppend("Expand", "MaxLevel");
            OpenText.color = Color.cyan;
        } else {
            OpenText.text = LocalizeTextDataModel.instance.GetTextAppend("Expand", "OpenLevel");
            OpenText.color = Color.yellow;
        }


        // Lights the fill child of the first Level pips, so Filled needs five entries, each with a
        // child. At level 3, indices 0 to 2 are shown and 3 and 4 are hidden.
        for (int i = 0; i < 5; i++) {
            Transform type = Filled[i].transform.GetChild(0);
            if (i < level) {
                type.gameObject.SetActive(true);
            } else {
                type.gameObject.SetActive(false);
            }
        }
    }

    public void OnClick() {
        if (ExpandUI.instance.CurrentPanel != null) {
            return;
        }
        if (!IsOpenable) {
            if (transAnim != null) {
                transAnim.SetTrigger("Cannot");
            }
            ExpandUiSound.OnPlayInList(3);
            return;
        }
        ExpandUiSound.OnPlayInList(1);
        ExpandUiSound.OnPlayInList(2);
        ExpandUI.instance.TryOpenSefira(this);


        // Blinks the pip for the next level, Filled[Level]. If that index, child or Image is
        // missing, the exception is caught and the timer is stopped, so no blink runs.
        blinkTimer.StartTimer(blinkFreq);

        try {
            CurrentBlink = Filled[Level].transform.GetChild(0).GetComponent<Image>();
            CurrentBlink.gameObject.SetActive(true);
        } catch (Exception) {
            blinkTimer.StopTimer();
        }
    }

    public void OnEnter() {
        if (ExpandUI.instance.CurrentPanel != null) {
            return;
        }
        // Maxed tiles and locked, unopened tiles get no hover effect.
        if (IsMax || (!IsOpenable && !IsOpened)) {
            return;
        }
        if (transAnim != null) {
            transAnim.SetTrigger("Enter");
        }

        // Multiplies the current scale, so each enter relies on OnExit having restored
        // initialScale first.
        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(s.x * 1.2f, s.y * 1.2f, 1);

        if (IsOpenable && Level == 0) {
            SetColor(_uiColor.imageColor);
            ExpandUiSound.OnPlayInList(0);
        }
        ExpandUiSound.OnPlayInList(0);
    }
    public void OnExit() {
        if (IsMax || (!IsOpenable && !IsOpened)) {
            return;
        }
        // While this tile is the dialogue's current panel it stays enlarged and blinking.
        // OnClickCancel clears CurrentPanel before calling here, so the reset can go through.
        if (ExpandUI.instance.CurrentPanel == this) {
            return;
        }

        if (transAnim != null) {
            transAnim.SetTrigger("Exit");
        }

        blinkTimer.StopTimer();

        if (CurrentBlink != null) {
            CurrentBlink.gameObject.SetActive(false);
        }
        transform.localScale = initialScale;
        // Undoes the department colour that OnEnter gave an openable level 0 tile, returning it to
        // the white from SetColor.
        if ((IsOpenable && Level == 0)) {
            SetColor(Color.white);
        }
    }

    Image CurrentBlink;

    /// <summary>
    /// Alpha follows a triangle over blinkFreq. With unit 0.5, elapsed 0.25 gives 0.5, elapsed 0.5
    /// gives 1 and elapsed 0.75 gives 0.5. When RunTimer returns true, the timer restarts for
    /// another cycle.
    /// </summary>
    void FixedUpdate() {
        if (blinkTimer.started) {
            if (CurrentBlink == null) {
                blinkTimer.StopTimer();
            }
            var unit = (blinkFreq / 2);
            float alpha = 0;
            if (blinkTimer.elapsed < unit) {
                alpha = Mathf.Lerp(0, 1, blinkTimer.elapsed / unit);
            } else {
                alpha = Mathf.Lerp(1, 0, (blinkTimer.elapsed - unit) / unit);
            }
            UIUtil.SetUIAlpha(CurrentBlink, alpha);

            if (blinkTimer.RunTimer()) {
                blinkTimer.StartTimer(blinkFreq);
            }
        }
    }

}
