/*
 * One line of a log panel (LoggingScript): its text, laid out to the panel's width; Reset gives
 * back its height, which the panel uses to stack the lines.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogItemScript : MonoBehaviour
{
    public Text text;

    [System.NonSerialized]
    public int index;

    private float _horizontalSpacing;
    private float _verticalSpacing;

    public void SetText(string context, float width, int fontSize, float horizontalSpacing, float verticalSpacing)
    {
        text.text = context;
        text.fontSize = fontSize;
        _horizontalSpacing = horizontalSpacing;
        _verticalSpacing = verticalSpacing;
        RectTransform rect = GetComponent<RectTransform>();
        if (rect != null)
        {
            rect.sizeDelta = new Vector2(width - 2f * horizontalSpacing, rect.sizeDelta.y);
        }
    }

    /// <summary>
    /// Fits the line's height to its text and returns it.
    /// </summary>
    public float Reset()
    {
        float height = text.preferredHeight + _verticalSpacing;
        RectTransform rect = GetComponent<RectTransform>();
        if (rect != null)
        {
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
        }
        return height;
    }
}
