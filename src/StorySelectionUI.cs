/*
 * Shows a set of story choices as a staggered slide-in and reports the picked index to one
 * registered callback. Options are placed on optionUIs in reverse order, so option 0 uses the last
 * slot. Start must create one Timer per slot before ShowSelection runs, because ShowSelection
 * indexes the timer list by option.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class StorySelectionUI : MonoBehaviour {
    public delegate void OnSelectCallback(int index);

    private OnSelectCallback onSelectCallback;
    public StorySelectionOptionUI[] optionUIs;

    public List<Timer> timer = new List<Timer>();

    string[] textData = new string[3];
    

    public float Delay = 0.2f;
    public void SetOnSelectListener(OnSelectCallback callback) {
        onSelectCallback = callback;
    }

    public void ShowSelection(string[] options) {
        float time = 0.0f;
        for (int i = 0; i < optionUIs.Length && i < options.Length; i++) {
            if(i == 0)
            {
                optionUIs[optionUIs.Length - 1 - i].Show(options[i]);
                 time += Delay;
            }
            else { 
                // Each later option waits one more Delay than the one before. With Delay 0.2,
                // option 1 starts after 0.2 and option 2 after 0.4, and its text is held in
                // textData until then.
                timer[i].StartTimer(time);
                time += Delay;
                textData[i] = options[i];
            }
        }
    }

    public void HideSelction() {
        for (int i = 0; i < optionUIs.Length; i++) {
            optionUIs[i].Hide();
        }
    }

    public void OnSelect(int index) {
        onSelectCallback(index);
    }

    public void OnButtonEnter(GameObject button)
    {
        button.transform.SetAsLastSibling();
    }

    void Start()
    {
        for (int i = 0; i < optionUIs.Length; i++)
        {
            timer.Add(new Timer());
        }
    }

    void FixedUpdate()
    {    
        for (int index = 0; index < optionUIs.Length; index++)
        {
            Timer timerNow = timer[index];

            // When a slot's timer reports completion, OnTimerEnd shows the held text on the
            // mirrored slot and clears it.
            if (timerNow.RunTimer())
            {
                OnTimerEnd(index);
            }
        }
    }

    void OnTimerEnd(int index)
    {
        string text = textData[index];
       
        optionUIs[optionUIs.Length - 1 - index].Show(text);
        textData[index] = string.Empty;
    }
}
