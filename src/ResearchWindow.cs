/*
 * The research window of the deployment screen: the researches a department offers (the first
 * ones not done yet, up to maxPanelCount, stacked by positionFactor). The player drags one onto
 * the research slot (dropTarget) to choose it, and confirms: the research is paid and recorded
 * (ResearchItemModel.Research) and the window offers the next ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResearchWindow : MonoBehaviour
{
    public const int maxPanelCount = 3;

    /// <summary>
    /// The height of panel index among maxIndex + 1 panels, in panel steps: centred on 0, the
    /// first on top ([2, 0] = 1, [2, 1] = 0, [2, 2] = -1).
    /// </summary>
    public static readonly float[,] positionFactor = MakePositionFactor(maxPanelCount);

    public AudioClipPlayer ResearchSound;
    public RectTransform panelParent;
    public ResearchPanel panelPrefab;
    public Drop dropTarget;
    public Text SelectedName;
    public List<ResearchPanel> panels = new List<ResearchPanel>();

    private SefiraEnum _currentSefira = SefiraEnum.MALKUT;
    private ResearchPanel _dragging;
    private ResearchItemModel _selected;
    private Color _slotColor = Color.white;

    public bool IsDragging
    {
        get { return _dragging != null; }
    }

    private static float[,] MakePositionFactor(int count)
    {
        float[,] factor = new float[count, count];
        for (int max = 0; max < count; max++)
        {
            for (int i = 0; i <= max; i++)
            {
                factor[max, i] = max / 2f - i;
            }
        }
        return factor;
    }

    private void Awake()
    {
        dropTarget.SetDropEvent(OnDropResearch);
    }

    /// <summary>
    /// The researches not done yet of sefira, the lowest ids first.
    /// </summary>
    public static List<ResearchItemModel> GetAvailableResearch(SefiraEnum sefira)
    {
        List<ResearchItemModel> result = new List<ResearchItemModel>();
        Sefira model = SefiraManager.instance.GetSefira(sefira);
        List<ResearchItemTypeInfo> infos = model == null ? null : ResearchItemTypeList.instance.GetDataBySefira(model.indexString);
        if (infos == null)
        {
            return result;
        }
        foreach (ResearchItemTypeInfo info in infos)
        {
            ResearchItemModel item = new ResearchItemModel(info);
            if (!item.IsResearched && result.Count < maxPanelCount)
            {
                result.Add(item);
            }
        }
        return result;
    }

    /// <summary>
    /// Shows the researches of sefira.
    /// </summary>
    public void Init(SefiraEnum sefira)
    {
        _currentSefira = sefira;
        _selected = null;
        _dragging = null;
        SelectedName.text = string.Empty;
        List<ResearchItemModel> items = GetAvailableResearch(sefira);
        for (int i = 0; i < items.Count; i++)
        {
            if (i >= panels.Count)
            {
                ResearchPanel made = Instantiate(panelPrefab, panelParent);
                made.name = "ResearchPanel" + i;
                panels.Add(made);
            }
            ResearchPanel panel = panels[i];
            panel.gameObject.SetActive(true);
            panel.SetWindow(this);
            panel.SetData(items[i]);
            panel.SetIndex(i, items.Count - 1);
        }
        for (int i = items.Count; i < panels.Count; i++)
        {
            panels[i].gameObject.SetActive(false);
        }
    }

    public void OnBeginDrag(ResearchPanel panel)
    {
        _dragging = panel;
    }

    public void OnEndDrag()
    {
        _dragging = null;
    }

    /// <summary>
    /// A panel was dropped on the research slot: its research is the one chosen.
    /// </summary>
    public bool OnDropResearch(params object[] param)
    {
        ResearchItemModel item = param.Length > 0 ? param[0] as ResearchItemModel : null;
        if (item == null || item.IsResearched)
        {
            return false;
        }
        _selected = item;
        SelectedName.text = item.info.GetDesc().name;
        Notice.instance.Send(NoticeName.OnResearchPanelDropped, item);
        return true;
    }

    /// <summary>
    /// The chosen panel was dragged off the slot and let go elsewhere.
    /// </summary>
    public void OnDiscard()
    {
        _selected = null;
        SelectedName.text = string.Empty;
    }

    /// <summary>
    /// The pointer is on a panel: the research slot lights up to show where a panel goes.
    /// </summary>
    public void OnPanelEnter()
    {
        if (dropTarget.containter != null)
        {
            _slotColor = dropTarget.containter.color;
            dropTarget.containter.color = dropTarget.highlightColor;
        }
    }

    /// <summary>
    /// The pointer left the panel: the research slot takes its colour back.
    /// </summary>
    public void OnPanelExit()
    {
        if (dropTarget.containter != null)
        {
            dropTarget.containter.color = _slotColor;
        }
    }

    /// <summary>
    /// Does the chosen research. False when none is chosen or it cannot be paid.
    /// </summary>
    public bool OnClickConfirm()
    {
        if (_selected == null || !_selected.Research())
        {
            return false;
        }
        ResearchItemModel done = _selected;
        Notice.instance.Send(NoticeName.OnResearchEnd, done);
        Init(_currentSefira);
        return true;
    }
}
