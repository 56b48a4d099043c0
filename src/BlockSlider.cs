/*
 * Splits a percentage across a row or column of equal blocks laid out by the GridLayoutGroup:
 * whole blocks are shown full, the next one partly filled, and the rest hidden. SliderSet rebuilds
 * the blocks and sizes the grid cells, and SetValue applies currentValue to them. Update reapplies
 * the value whenever currentValue changes and, outside play mode, rebuilds the blocks when level
 * changes.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform), typeof(GridLayoutGroup))]
public class BlockSlider : MonoBehaviour
{
    public bool Horizontal = true;
    public bool remainderDisplay = true;
    public delegate void OnClickEvent(float rate);
    protected OnClickEvent clickEvent;
    public bool interactable;
    public GameObject blockItem;

    protected int prev = 0;
    [Range(0, 100)]
    public int currentValue;
    protected int prevCurrentValue;
    public Color initialColor;
    public Color disableColor;
    [Space(5)]
    public Sprite initialSprite;
    public Sprite disableSprite;


    [HideInInspector]
    public List<GameObject> blockList = new List<GameObject>();
    [HideInInspector]
    public List<BlockSliderUnit> unitList = new List<BlockSliderUnit>();

    public int level = 10;
    [HideInInspector]
    public int maxValue = 100;
    protected bool init;
    protected GridLayoutGroup grid => gameObject.GetComponent<GridLayoutGroup>();
    protected RectTransform rect => gameObject.GetComponent<RectTransform>();

    // Start is called before the first frame update
    protected virtual void Start()
    {
    }


    protected virtual void Awake()
    {
        Init();
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        if ((!Application.isPlaying) && prev != level)
        {
            SliderSet();
        }

        if (prevCurrentValue != currentValue)
        {
            SetValue(currentValue);
        }
    }

    /// <summary>
    /// Runs once; the init flag keeps later calls from rebuilding the blocks.
    /// </summary>
    public virtual void Init()
    {
        if (init)
            return;
        init = true;
        SliderSet();
    }

    protected virtual void SetValue(int value)
    {
        prevCurrentValue = value;
        int current = 0;
        // Example with maxValue 100 and level 10: a value of 35 gives current 3 and remainder 3.5,
        // so result is 0.5. Blocks 0 to 2 are full and block 3 is half filled.
        current = (int)(((float)value / maxValue) * level);

        float remainder = (((float)value / maxValue) % level) * level;
        float result = remainder - current;
        for (int i = 0; i < level; i++)
        {
            var item = unitList[i];
            if (i < current)
            {
                item.SetEnable();
            }
            else
            {
                item.SetDisable();
            }
        }

        if (remainderDisplay)
        {
            if (result != 0 && current < level)
            {
                int index = current;
                // If unitList holds fewer than level units, the partial block is skipped.
                try
                {
                    var item = unitList[index];
                    item.SetEnable();
                    item.SetValue(result);
                }
                catch (ArgumentOutOfRangeException)
                {
                }
            }
        }
    }

    public virtual void SliderSet()
    {
        // DestroyImmediate removes the old units at once, which also works outside play mode,
        // where Destroy cannot be used.
        foreach (var item in this.unitList)
        {
            if (item != null)
                DestroyImmediate(item.gameObject);
        }

        unitList.Clear();
        prev = level;

        float with = rect.rect.width;
        float height = rect.rect.height;
        float totalWith = with - (grid.padding.left + grid.padding.right);
        float totalHeight = height - (grid.padding.top + grid.padding.bottom);
        float totalBetweenWith = grid.spacing.x * (level - 1);
        float totalBetweenHeight = grid.spacing.y * (level - 1);
        // Example: a width of 200, no padding, spacing 5 and level 10 leave 45 for the gaps, so
        // each cell is (200 - 45) / 10 = 15.5 wide.
        float calWith = (totalWith - totalBetweenWith) / level;
        float calHeight = (totalHeight - totalBetweenHeight) / level;
        if (Horizontal)
        {
            grid.cellSize = new Vector2(calWith, totalHeight);
        }
        else
        {
            grid.cellSize = new Vector2(totalWith, calHeight);
        }

        // Without blockItem no units are created, and unitList stays empty.
        if (blockItem != null)
        {
            for (int i = 0; i < level; i++)
            {
                GameObject go = Instantiate(blockItem);
                var item = go.GetComponent<BlockSliderUnit>();
                go.transform.SetParent(rect);
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
                item.Init(this, initialColor, disableColor, i);
                unitList.Add(item);
            }
        }
    }

    /// <summary>
    /// Converts the input to a percentage and truncates it: max 8 and value 3 give 37.5, so
    /// currentValue is 37. SetValue divides by maxValue, so this reads as a percentage with the
    /// default maxValue of 100.
    /// </summary>
    public virtual void SetValueRate(int max, float value)
    {
        var rate = (value / max) * 100;
        currentValue = (int)(rate);
        SetValue(currentValue);
    }

    public virtual void SetValueRate(float max, float value)
    {
        float rate = (value / max) * 100;
        currentValue = (int)(rate);
        SetValue(currentValue);
    }

    /// <summary>
    /// The reported rate is a fixed 0.1 per block index (index 3 gives 0.3), whatever level is.
    /// </summary>
    public virtual void OnSliderItemClick(int index)
    {
        if (!interactable)
            return;

        if (clickEvent != null)
        {
            clickEvent(index * 0.1f);
        }
    }
}
