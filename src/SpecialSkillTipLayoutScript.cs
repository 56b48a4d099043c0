/*
 * Stacks a fixed pool of tip slots from top to bottom for one creature's special skill table. Init
 * picks the table, resets every slot to the placeholder and lays the slots out. Calling Init again
 * with the same model only refreshes reveal state through CheckState. OnItemRevealed and
 * CheckState redo the layout after a slot changes height, and OnStageRelease forgets the model so
 * the next Init rebuilds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecialSkillTipLayoutScript : MonoBehaviour
{
    [System.Serializable]
    public class Padding
    {
        public float Left;
        public float Right;
        public float Top;
        public float Bottom;
    }

    public float v_spacing = 5.0f;
    public Padding padding;
    public Vector2 cellSize;
    public Vector2 spacing;

    public List<SpecialSkillTipLayoutElement> list = new List<SpecialSkillTipLayoutElement>();
    public RectTransform rectTr;

    private float posy;

    private CreatureModel currentModel;
    private CreatureSpecialSkillTipTable currentTable;

    public int currentCount { get { return list.Count; } }

    void Start()
    {
    }
    void Update()
    {

    }
    /// <summary>
    /// Example with a pool of 5, three descriptions of heights 40, 55 and 40, and v_spacing 5:
    /// slots sit at y 0, -45 and -105. The container gets height 150, because a gap is added after
    /// each slot unless it was the last one in the pool.
    /// </summary>
    public void SetList()
    {
        int i = 0;
        
        posy = 0;
        foreach (CreatureSpecialSkillDesc desc in currentTable.descList)
        {
            // Descriptions beyond the pool size are not shown.
            if (i >= list.Count)
                break;
            
            list[i].gameObject.SetActive(true);
            list[i].SetText(desc);
            list[i].SlotRect.anchoredPosition = new Vector2(0, -posy);
            posy += list[i].Height;
            
            
            i++;
            if (i != list.Count)
                posy += v_spacing;
        }
        for (int j = i; j < list.Count; j++)
        {
            list[j].gameObject.SetActive(false);
        }
        rectTr.sizeDelta = new Vector2(rectTr.sizeDelta.x, posy);
    }
    public void Init(CreatureModel model)
    {
        // Moves the content back to y 0 on every call.
        rectTr.anchoredPosition = new Vector2(rectTr.anchoredPosition.x, 0);
        if (currentModel == model)
        {
            CheckState();
            return;
        }
            

        currentModel = model;
        DisableAll();

        CreatureSpecialSkillTipTable table = null;
        // A child creature uses its base creature's table.
        if (model is ChildCreatureModel)
            table = (model as ChildCreatureModel).GetBaseMetaInfo().specialSkillTable;
        else
            table = model.metaInfo.specialSkillTable;

        currentTable = table;
        SetList();
    }
    public void DisableAll()
    {
        foreach(SpecialSkillTipLayoutElement n in list)
        {
            n.Init();
        }
    }
    public void OnItemRevealed(string key)
    {
        foreach(SpecialSkillTipLayoutElement n in list)
        {
            Debug.Log(n.skillDesc.key);
            if (n.isTarget(key))
            {
                // Only the first matching slot is revealed. The layout is redone because revealing
                // changes that slot's height.
                n.OnRevealed();
                SetList();
                break;
            }
        }
    }
    public void CheckState()
    {
        foreach(SpecialSkillTipLayoutElement n in list)
        {
            if (n.skillDesc == null)
                continue;
            if (n.skillDesc.isRevealed)
            {
                if (!n.revealed)
                {
                    n.OnRevealed();
                }
                else
                {
                    n.SetText(n.skillDesc);
                }
                SetList();
            }
        }
    }
    public void OnStageRelease()
    {
        if (currentModel != null)
            currentModel = null;

        DisableAll();
    }
}
