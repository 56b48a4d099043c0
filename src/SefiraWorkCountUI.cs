/*
 * Shows a department's finished work against its limit as a row of pips and an "n/max" text that
 * becomes "MAX" at the limit. On each stage-start notice, Init looks up the department and its
 * limit and rebuilds one pip per unit of the limit. Update then polls the current count every
 * frame while ActiveControl is active in the hierarchy. It repaints only when that count changes.
 * The subscription lasts only while the component is enabled, so a disabled panel misses stage
 * start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SefiraWorkCountUI : MonoBehaviour, IObserver
{
    public SefiraEnum sefira;

    [Header("UI")]
    public GameObject ActiveControl;
    public RectTransform WorkCounterLayout;
    public List<Image> WorkCounterImage;
    public Text WorkCounterText;

    [Header("Instantiate Unit")]
    public GameObject WorkCounterObject;

    [Header("Color")]
    public Color WorkCount_Enabled;
    public Color WorkCount_Disabled;
    public Color UIColor;
    public Color MaxColor;

    int _oldCount = 0;
    bool _maxWorkCountReached = false;

    int _max = 0;
    int Max => _max;

    private bool IsEnabled => ActiveControl.activeInHierarchy;

    private Sefira _currentSefira;


    public void SetActive(bool state)
    {
        ActiveControl.SetActive(state);
    }

    public void Init()
    {
        Sefira sefira = SefiraManager.instance.GetSefira(this.sefira);
        _currentSefira = sefira;
        // With no department the panel hides itself, and CheckWorkCount returns early while
        // _currentSefira is null.
        if (sefira == null)
        {
            SetActive(false);
            return;
        }
        int maxworkcount = CreatureManager.instance.GetSefiraMaxWorkCount(sefira);
        _max = maxworkcount;

        // Removes the previous stage's pips so repeated stage starts do not pile them up. Unity
        // defers Destroy to the end of the frame, so destroying children during this loop leaves
        // the iteration intact.
        foreach (Transform child in WorkCounterLayout)
        {
            Destroy(child.gameObject);
        }
        WorkCounterImage.Clear();
        for (int i = 0; i < Max; i++)
        {
            var obj = Instantiate(WorkCounterObject);
            obj.transform.SetParent(WorkCounterLayout.transform);
            // Reparenting keeps the world scale, so the local scale is reset to keep each pip at
            // prefab size under a scaled layout.
            obj.transform.localScale = Vector3.one;
            var img = obj.GetComponent<Image>();
            WorkCounterImage.Add(img);
            img.color = WorkCount_Disabled;
        }
        WorkCounterText.text = $"{0}/{maxworkcount}";
        _maxWorkCountReached = false;
    }

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (IsEnabled)
            CheckWorkCount();
	}

    public void CheckWorkCount()
    {
        if (IsEnabled == false)
            return;
        if (_currentSefira == null)
            return;

        int workCountvalue = CreatureManager.instance.GetSefiraWorkCount(_currentSefira);
        if (_oldCount != workCountvalue)
        {
            // With Max 5, a count of 3 shows "3/5" in UIColor and lights pips 0 to 2, while a
            // count of 5 shows "MAX" in MaxColor.
            if (workCountvalue != Max)
            {
                WorkCounterText.color = UIColor;
                _maxWorkCountReached = false;
                WorkCounterText.text = string.Format("{0}/{1}", workCountvalue, Max);
            }
            else
            {
                WorkCounterText.color = MaxColor;
                _maxWorkCountReached = true;
                WorkCounterText.text = "MAX";
            }
            _oldCount = workCountvalue;
            // The loop relies on Init having built exactly Max images in WorkCounterImage.
            for (int i = 0; i < Max; i++)
            {
                var counter = WorkCounterImage[i];
                if (i < workCountvalue)
                    counter.color = WorkCount_Enabled;
                else
                    counter.color = WorkCount_Disabled;
            }
        }
    }

    private void OnEnable()
    {
        Notice.instance.Observe(NoticeName.OnStageStart, this);
    }

    private void OnDisable()
    {
        Notice.instance.Remove(NoticeName.OnStageStart, this);
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnStageStart)
            Init();
    }
}
