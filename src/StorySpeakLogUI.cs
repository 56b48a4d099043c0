/*
 * Builds a scrollable speech log by instantiating one prefab item per SpeakLog under the layout
 * and filling it with speaker and text. SetLogList only appends and never clears earlier items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StorySpeakLogUI : MonoBehaviour {
    public ScrollRect scrollRect;
    public GameObject speakLogItemPrefab;
    public Transform speakLogLayout;
	public StorySpeakLogUI() {

	}
	public void SetLogList(IList<StoryUI.SpeakLog> logs) {
        foreach (StoryUI.SpeakLog log in logs) {
            AddLog(log);
        }
    }

    public void AddLog(StoryUI.SpeakLog log) {
        GameObject obj = Instantiate(speakLogItemPrefab, speakLogLayout);
        StoryLogItemUI item = obj.GetComponent<StoryLogItemUI>();
        item.Init(log.speaker, log.text);

        obj.SetActive(true);
    }

    public void Show() {
        gameObject.SetActive(true);
        // Setting normalizedPosition to (0, 0) scrolls to the bottom-left end of the content.
        scrollRect.normalizedPosition = new Vector2(0f, 0f);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
