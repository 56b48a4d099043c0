/*
 * A unit's speech bubble: textObject shows a line for some seconds and then hides itself. A new
 * line replaces the one on display. ForcelyShutUp hides the bubble at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitSpeech : MonoBehaviour
{
    public const float defaultShowTime = 3f;

    public Text textObject;

    private float _remainTime;

    public void Show(string text, float time)
    {
        if (textObject == null || string.IsNullOrEmpty(text))
        {
            return;
        }
        textObject.text = text;
        textObject.gameObject.SetActive(true);
        _remainTime = time;
    }

    /// <summary>
    /// Says one line, at random, of what workers say when a creature acts; situation is the
    /// creature's action that prompts it, kept in the log.
    /// </summary>
    public void ShowCreatureActionLyric(CreatureLyrics.CreatureLyric lyric, string situation)
    {
        if (lyric == null || lyric.Count == 0)
        {
            return;
        }
        string line = lyric.GetDesc();
        Debug.Log("[Speech] " + situation + ": " + line);
        Show(line, defaultShowTime);
    }

    public void ForcelyShutUp()
    {
        _remainTime = 0f;
        if (textObject != null)
        {
            textObject.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (_remainTime <= 0f)
        {
            return;
        }
        _remainTime -= Time.deltaTime;
        if (_remainTime <= 0f)
        {
            ForcelyShutUp();
        }
    }
}
