/*
 * Shows one research item as a tintable panel and lets the player drag it. Start hooks OnDragStart
 * to the Drag component. A drag hides the panel's controls and fades its first child image, and
 * GenDraggedObject builds a floating copy whose drop callback is OnDropEnd. OnEndDrag then
 * destroys the copy and, unless OnDropEnd flagged a drop, restores the panel and asks the window
 * to discard a selected panel. PanelReset restores a panel that was dropped, and hover and click
 * play indexed sounds and animator triggers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResearchPanel : MonoBehaviour, IDraggableObject
{
    #region 설정값
    /// <summary>
    /// Vertical step in UI units; SetIndex multiplies it by a factor from
    /// ResearchWindow.positionFactor.
    /// </summary>
    private const float heightMove = 65f;
    private const string draggedPanelSrc = "UIComponent/FloatingResearch";
    private const string iconDefSrc = "Sprites/UI/Icons/Research/";
    #endregion

    #region 상단 UI 항목들~
    public Text PanelName;
    public Text ResearchName; //Type Name
    public Image ResearchIcon; // Type Image
    public Text ResearchShortDesc;
    public Text ResearchLongDesc; // Type description
    public AudioClipPlayer ResearchSound;
    #endregion


    #region private 필드
    /// <summary>
    /// SetColor recolors every graphic here, and the remembered color is copied onto the floating
    /// panel made for a drag.
    /// </summary>
    public List<MaskableGraphic> coloredTarget;
    
    private ResearchItemModel _currentModel;
    public RectTransform PanelRectTr;
    public Drag dragScript;
    public GameObject ActiveControl;
    #endregion
    private ResearchWindow _window;
    private Color _currentColor;
    /// <summary>
    /// Set only through SetSelectedPanel and read only in OnEndDrag, where a selected panel that
    /// was not dropped makes the window call OnDiscard.
    /// </summary>
    private bool _isSelectedPanel = false; // @DragEvent - prevent Event Overlap with DraggedObject.cs
    public Animator Anim;

 
    private DraggedObject _dragged;
    public int index = -1;

    public ResearchItemModel CurrentModel
    {
        get { return this._currentModel; }
    }
    public RectTransform RectTransform
    {
        get
        {
            return this.GetComponent<RectTransform>();
        }
    }

    private bool _isDragging = false;

    /// <summary>
    /// Looks up the first child's Image on every access, so the panel needs a first child with an
    /// Image; SetTextureAlpha fades it during a drag.
    /// </summary>
    private Image _texture
    {
        get
        {
            return transform.GetChild(0).GetComponent<Image>();
        }
    }

    #region 편의용 public 메소드
    public void SetSelectedPanel()
    {
        this._isSelectedPanel = true;
    }
    #endregion

    #region 상속된 메소드~
    private void Start()
    {
        if (dragScript != null)
            dragScript.SetBeginEvent(OnDragStart);
    }

    /// <summary>
    /// _remove is set once a floating copy exists. _dropped is set by OnDropEnd and stays true
    /// after a drop until PanelReset clears it, so OnEndDrag leaves a dropped panel hidden.
    /// </summary>
    private bool _remove = false, _panelDropped = false;
    private bool _dropped = false;
    public void SetColor(Color c)
    {
        foreach(MaskableGraphic graphic in coloredTarget)
        {
            graphic.color = c;
        }
        _currentColor = c;
    }


    public void SetData(ResearchItemModel model)
    {
        _currentModel = model;
        SetUI();
    }

    /// <summary>
    /// Requires SetData to have run. Name and both descriptions come from one GetDesc result and
    /// the icon from the model's info, while the header text comes from the localization table.
    /// </summary>
    private void SetUI()
    {
        var rDesc = CurrentModel.info.GetDesc();

        ResearchName.text = rDesc.name;
        PanelName.text = LocalizeTextDataModel.instance.GetTextAppend("Allocate", "ResearchPanel");

        ResearchIcon.sprite = CurrentModel.info.GetIcon();

        ResearchLongDesc.text = rDesc.desc;
        ResearchShortDesc.text = rDesc.shortDesc;
    }


    public void SetWindow(ResearchWindow window)
    {
        _window = window;
    }
    /// <summary>
    /// Stores the index and places the panel vertically with x always 0; for example, a factor of 2
    /// at positionFactor[maxIndex, index] gives y = 130.
    /// </summary>
    public void SetIndex(int index, int maxIndex)
    {
        this.index = index;
        float dis = heightMove * ResearchWindow.positionFactor[maxIndex, index];
        PanelRectTr.anchoredPosition = new Vector2(0, dis);
    }
    #endregion


    #region Dragging
    /// <summary>
    /// Loads the floating prefab, reuses or adds its DraggedObject, points it back at this panel
    /// and fills it with the same model, color and the window's sound player. The copy's drop
    /// callback is OnDropEnd, which is how a successful drop reaches this panel.
    /// </summary>
    public GameObject GenDraggedObject(string name)
    {
        var panel = Prefab.LoadPrefab(draggedPanelSrc);
        var uiPanel = panel.GetComponent<ResearchPanel>();

        _dragged = panel.GetComponent<DraggedObject>();

        if (_dragged == null)
            _dragged = panel.AddComponent<DraggedObject>();

        _dragged.dragOrigin = this;
        _dragged.SetParams(this.CurrentModel);
        panel.name = name;
        uiPanel.SetData(this.CurrentModel);
        uiPanel.ResearchSound = DeployUI.instance.researchWindow.ResearchSound;
        uiPanel.SetColor(_currentColor);

        panel.transform.localScale = Vector3.one;
        _dragged.dropEvent = OnDropEnd;

        this._remove = true;

        return panel;
    }



    /// <summary>
    /// Runs after every drag. It tells the window first and destroys the floating copy. Only when
    /// no drop was reported does it show the controls again and restore full alpha.
    /// </summary>
    public void OnEndDrag()
    {
        _window.OnEndDrag();

        this._isDragging = false;
        // Delete Dragged Object
        if (_dragged != null)
        {
            Destroy(_dragged.gameObject);
            _dragged = null;
        }

        if (_remove)
        {
            _panelDropped = false;
        }

        // Reset alpha, scale
        if (!_dropped)
        {
            if(_isSelectedPanel)
            {
                _window.OnDiscard();
            }
            ActiveControl.gameObject.SetActive(true);
            SetTextureAlpha(1);
            _dropped = false;
        }
    }

    /// <summary>
    /// Called when the DraggedObject cancel Drag.
    /// </summary>
    public void OnCanceled()
    {
        if (this._dragged != null)
        {
            Destroy(this._dragged.gameObject);
            this._dragged = null;
        }

        this.dragScript.OnManualEnd();
    }

    /// <summary>
    /// 드래그되는 오브젝트를 반환합니다.
    /// Drag 시에 출력되는 유령오브젝트를 뜻합니다.
    /// 드래그되는 오브젝트를 반환하지만, 매 번 유령 오브젝트를 생성해내지는 않습니다.
    /// </summary>
    /// <returns>드래그되는 오브젝트</returns>
    public DraggedObject GetDraggingObject()
    {
        return this._dragged;
    }

    /// <summary>
    /// Only records the drop; the drop target and state are not used here, and OnEndDrag reads the
    /// flag.
    /// </summary>
    public void OnDropEnd(Drop drop, bool state)
    {
        _dropped = true;
        Debug.Log("arrived Panel");
    }
    /// <summary>
    /// Registered in Start as the Drag begin event. It hides the panel before the window learns of
    /// the drag, and refreshes the sound player from the research window before playing clip 2.
    /// </summary>
    public void OnDragStart()
    {
        _isDragging = true;
        ActiveControl.gameObject.SetActive(false);
        SetTextureAlpha(0);

        _window.OnBeginDrag(this);
        ResearchSound = DeployUI.instance.researchWindow.ResearchSound;
        ResearchSound.OnPlayInList(2);
    }

    public void SetTextureAlpha(float alpha)
    {
        Color newTest = _texture.color;
        newTest.a = alpha;
        _texture.color = newTest;
    }

    /// <summary>
    /// Undoes the hidden state left by a successful drop and clears _dropped so the next drag
    /// starts fresh.
    /// </summary>
    public void PanelReset()
    {
        ActiveControl.gameObject.SetActive(true);
        SetTextureAlpha(1);
        _dropped = false;
        ResearchSound.OnPlayInList(7);
    }

    #endregion

    #region Event
    /// <summary>
    /// Hover is ignored while the window reports a drag, so panels under the floating copy keep
    /// their animation state.
    /// </summary>
    public void OnPointerEnter()
    {
        if (_window.IsDragging)
            return;

        Anim.SetTrigger("Over");
        _window.OnPanelEnter();
        ResearchSound.OnPlayInList(0);
    }

    public void OnPointerExit()
    {
        if (_window.IsDragging)
            return;

        _window.OnPanelExit();
        Anim.SetTrigger("Normal");
    }

    public void OnPointerClick()
    {
        ResearchSound.OnPlayInList(1);
    }
    #endregion
}
