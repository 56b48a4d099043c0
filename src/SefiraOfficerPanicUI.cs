/*
 * Shows a countdown over one department while its empty-staff counter is active and hides it
 * otherwise, checking the department every 0.3 to 0.5 seconds instead of every frame. Awake
 * collects the child text and font loaders, and Start hides the canvas and subscribes to
 * game-manager initialization. When that notice arrives, the loaders refresh their texts and
 * fonts. OnDestroy removes the subscription.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SefiraOfficerPanicUI : MonoBehaviour, IObserver
{
    public SefiraEnum sefira;

    public GameObject rootObject;

    public CanvasGroup canvas;

    public Text Count;

    bool _activated;
    Timer _checkTimer = new Timer();

    List<Assets.Scripts.UI.Utils.LocalizeTextLoadScript> textLoadScripts;

    List<FontLoadScript> fontLoadScripts;

    FontLoadScript countFontLoad;

    void Awake()
    {
        var texts = transform.GetComponentsInChildren<Assets.Scripts.UI.Utils.LocalizeTextLoadScript>();
        textLoadScripts = new List<Assets.Scripts.UI.Utils.LocalizeTextLoadScript>(texts);

        var fonts = transform.GetComponentsInChildren<FontLoadScript>();
        fontLoadScripts = new List<FontLoadScript>(fonts);


        // Makes sure the count text has a font loader, adding one when the object lacks it.
        countFontLoad = Count.GetComponent<FontLoadScript>();
        if (countFontLoad == null)
            countFontLoad = Count.gameObject.AddComponent<FontLoadScript>();
    }

    void Start()
    {
        canvas.gameObject.SetActive(false);

        Notice.instance.Observe(NoticeName.OnInitGameManager, this);
    }

    private void OnDestroy()
    {
        Notice.instance.Remove(NoticeName.OnInitGameManager, this);
    }

    void Update()
    {
        if (_checkTimer.RunTimer())
        {
            Sefira office = SefiraManager.instance.GetSefira(sefira);
            // _activated holds the last state applied, so the canvas is switched only when the
            // department's flag changes, not on every check.
            if(_activated == false && office.activatedEmptyCounter == true)
            {
                Activate(true);
                _activated = true;
            }
            else if(_activated == true && office.activatedEmptyCounter == false)
            {
                Activate(false);
                _activated = false;
            }

            if (_activated == true)
                SetCount(30 - (int)(office.agentEmptyElapsedTime));

        }
        if (_checkTimer.started == false)
        {
            // Each restart picks a new interval between 0.3 and 0.5 seconds, so several panels'
            // checks fall on different frames.
            _checkTimer.StartTimer(Random.Range(0.3f, 0.5f));
        }
    }

    public void Activate(bool state)
    {
        canvas.gameObject.SetActive(state);
    }

    public void SetCount(int countValue)
    {
        Count.text = countValue.ToString();
    }

    public void OnNotice(string notice, params object[] param)
    {
        if(notice == NoticeName.OnInitGameManager)
        {
            foreach (var val in textLoadScripts)
            {
                val.SetText();
            }
            foreach(var val in fontLoadScripts)
            {
                val.OnLanguageChanged();
            }
        }
    }
}
