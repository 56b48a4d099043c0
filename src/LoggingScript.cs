/*
 * Builds a vertical log list under a parent RectTransform. MakeText instantiates an item prefab,
 * sets its text and appends it. Sort then stacks all items top to bottom with optional separator
 * lines and resizes the parent to fit. DeleteLine runs at the start of every Sort, so repeated
 * sorts do not pile up separators, and DeleteAll clears the items as well.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoggingScript : MonoBehaviour
{
    public bool autoPositionSet = true;

    public GameObject item;
    public RectTransform parent;
    public float leftSpacing;
    public int fontSize;
    public float horizontalSpacing;
    public float verticalSpacing;
    public float lineSpacing;
    /// <summary>
    /// Visible height; once the content grows past it, Sort scrolls the parent so the bottom stays
    /// in view. A value of 0 turns this off.
    /// </summary>
    public float defaultY;

    public bool islineable;
    public GameObject line;

    List<LogItemScript> list;
    List<GameObject> lineSep;

    public void Awake()
    {
        list = new List<LogItemScript>();
        lineSep = new List<GameObject>();
    }

    public void Start()
    {
    }

    public void OnEnalbed()
    {
        if (list == null)
        {
            list = new List<LogItemScript>();
        }
    }

    /// <summary>
    /// The item's index is its position in the list at creation. Its vertical place stays at 0
    /// until Sort runs.
    /// </summary>
    public LogItemScript MakeText(string context)
    {
        GameObject item_instance = Instantiate(item);
        LogItemScript component = item_instance.GetComponent<LogItemScript>();
        RectTransform rect = item_instance.GetComponent<RectTransform>();
        component.SetText(context, parent.rect.width, fontSize, horizontalSpacing, verticalSpacing);
        component.Reset();

        rect.SetParent(parent);
        rect.localPosition = Vector3.zero;
        rect.anchoredPosition = new Vector2(leftSpacing, 0);
        rect.localScale = Vector3.one;

        component.index = list.Count;
        list.Add(component);
        return component;
    }

    /// <summary>
    /// c is the running downward offset. Each item is placed at -c, then c grows by the height that
    /// Reset returns plus lineSpacing and verticalSpacing, and by each separator's height. No
    /// separator is added after the last item.
    /// </summary>
    public void Sort()
    {
        float c = 0;
        DeleteLine();
        int index = 0;
        int count = list.Count;

        foreach (var i in list)
        {
            index++;
            RectTransform rect = i.GetComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -c);
            c += (i.Reset() + lineSpacing + verticalSpacing);

            if (islineable)
            {
                if (index == list.Count)
                {
                    break;
                }
                GameObject tmp = Instantiate(line);
                RectTransform rectline = tmp.GetComponent<RectTransform>();

                rectline.SetParent(parent);
                rectline.localScale = Vector3.one;
                rectline.localPosition = Vector3.zero;
                rectline.anchoredPosition = new Vector2(leftSpacing, -(c));
                c += rectline.rect.height;
                lineSep.Add(tmp);
            }
        }

        // For example, a content height c of 500 with defaultY 300 moves the parent up by 200,
        // showing the newest lines.
        parent.sizeDelta = new Vector2(parent.sizeDelta.x, c);
        if (autoPositionSet)
            if (defaultY != 0 && c > defaultY)
            {
                float topvalue = c - defaultY;
                parent.anchoredPosition = new Vector2(parent.anchoredPosition.x, topvalue);
            }
    }

    public void DeleteAll()
    {
        DeleteLine();
        if (list == null)
        {
            Debug.Log("DAFADF");
            return;
        }
        foreach (var i in list)
        {
            Destroy(i.gameObject);
        }
        list.Clear();
    }

    /// <summary>
    /// Separators are rebuilt by every Sort, so the old ones are destroyed first.
    /// </summary>
    public void DeleteLine()
    {
        if (lineSep.Count == 0)
        {
            return;
        }
        foreach (var i in lineSep)
        {
            Destroy(i);
        }
        lineSep.Clear();
    }

    public void SetPosToEnd()
    {
    }
}
