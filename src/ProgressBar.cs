/*
 * Builds a progress bar out of instantiated unit objects, keeping every unit it creates in one
 * list. SetRate adds at most one unit per call, and only while the given rate is above the running
 * fill count, which grows by a tenth with each unit. The flagged SetRate overload gathers flags
 * between additions and lets the majority pick either a success unit under the grid or a recolored
 * failure unit under the failure bar. Hiding schedules Disable on a timer, and Disable destroys
 * every unit and resets the count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    /// <summary>
    /// Fill already shown, rising by 0.1 per unit and reset to 0 by ClearBarList.
    /// </summary>
    private float cnt;
    private List<GameObject> list = new List<GameObject>();
    public GameObject barUnit;
    public GameObject failUnit;
    [HideInInspector]
    public Sprite unitSprite;
    public GridLayoutGroup gridParent;
    public RectTransform failureBar;
    /// <summary>
    /// The bar's visible frame, which the tutorial arrow points at.
    /// </summary>
    public GameObject ActiveContorl;

    /// <summary>
    /// The success units now shown, oldest first; failure units are the ones under failureBar.
    /// </summary>
    public List<GameObject> SuccessObject
    {
        get { return list.FindAll(o => o.transform.parent != failureBar); }
    }

    public List<GameObject> FailObject
    {
        get { return list.FindAll(o => o.transform.parent == failureBar); }
    }
    public float delayForDisable;
    /// <summary>
    /// Flags gathered since the last added unit, emptied whenever a unit is added.
    /// </summary>
    private List<bool> currentSuccess = new List<bool>();
    AutoTimer disableTimer = new AutoTimer();
    private void Awake()
    {
        cnt = 0;
        disableTimer.Init();
    }
    public void Init(Sprite s)
    {
        unitSprite = s;
    }
    public void SetVisible(bool b)
    {
        if (!b)
        {
            // The object stays active until the timer calls Disable after delayForDisable.
            disableTimer.StartTimer(delayForDisable, Disable, AutoTimer.UpdateMode.FIXEDUPDATE);
        }
        else
        {
            // When a hide is still pending, showing again cancels it, but the current units are
            // still cleared at once.
            if (disableTimer.started)
            {
                ClearBarList();
                disableTimer.StopTimer();
            }
            this.gameObject.SetActive(true);
        }
    }
    private void OnDestroy()
    {
        disableTimer.OnDestroy();
    }

    private void ClearBarList()
    {
        foreach (GameObject o in list)
        {
            Destroy(o);
        }
        list.Clear();
        cnt = 0;
    }
    private void Disable()
    {
        ClearBarList();
        this.gameObject.SetActive(false);
    }
    public void SetRate(float rate)
    {
        if (rate > 1)
        {
            return;
        }
        // Adds one unit at most, even after a big jump: rate 0.35 with cnt 0 adds one unit and
        // leaves cnt at 0.1.
        if (rate > cnt)
        {
            cnt += 0.1f;
            GameObject t = Instantiate(barUnit);
            t.transform.SetParent(this.gridParent.gameObject.transform);
            list.Add(t);
        }
    }

    public void SetRate(float rate, bool isSuccess)
    {
        currentSuccess.Add(isSuccess);
        if(rate > 1)
        {
            return;
        }
        if(rate > cnt)
        {
            cnt += 0.1f;
            bool white = false;
            int cntfail = 0, cntsucc = 0;
            foreach (bool b in currentSuccess)
            {
                if (b)
                {
                    cntsucc++;
                }

                else cntfail++;
            }
            // Ties count as success: flags true and false give 1 against 1, so a success unit is
            // added.
            if (cntsucc >= cntfail) white = true;
            if (!white)
            {
                GameObject t = Instantiate(failUnit);
                list.Add(t);
                Image imgc = t.GetComponent<Image>();
                Color pc = imgc.color;
                // Subtracts fixed amounts from the prefab's red, green and blue and keeps alpha.
                imgc.color = new Color(pc.r - 0.109375f, pc.g - 0.574218f, pc.b - 0.296875f, pc.a);
                t.transform.SetParent(this.failureBar);
            }
            else
            {
                GameObject t = Instantiate(barUnit);
                list.Add(t);
                if (this.gridParent != null)
                {
                    t.transform.SetParent(this.gridParent.gameObject.transform);
                }
            }
            currentSuccess.Clear();
        }
    }

    /// <summary>
    /// Leaves cnt and the gathered flags alone, yet ClearBarList still destroys these units.
    /// </summary>
    public void AddBar(bool isSuccess)
    {
        if (!isSuccess)
        {
            GameObject t = Instantiate(failUnit);
            list.Add(t);
            Image imgc = t.GetComponent<Image>();
            Color pc = imgc.color;
            imgc.color = new Color(pc.r - 0.109375f, pc.g - 0.574218f, pc.b - 0.296875f, pc.a);
            t.transform.SetParent(this.failureBar);
        }
        else
        {
            GameObject t = Instantiate(barUnit);
            list.Add(t);
            if (this.gridParent != null)
            {
                t.transform.SetParent(this.gridParent.gameObject.transform);
            }
        }
    }
}
