/*
 * Shows floating text on the global canvas that rises from a world position and removes itself
 * after six seconds. Create loads the text prefab, sets its text and color, and places it.
 * FixedUpdate then moves the stored world point up half a unit per second and projects it to
 * screen again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextAppearEffect : MonoBehaviour
{
    float elapsedTime;

    Vector2 worldPos;

    void Start()
    {
        elapsedTime = 0;
    }

    void FixedUpdate()
    {
        elapsedTime += Time.deltaTime;
        worldPos.y += Time.deltaTime / 2;
        transform.position = Camera.main.WorldToScreenPoint(worldPos);

        if(elapsedTime > 6)
        {
            Destroy(this.gameObject);
        }
    }

    public static TextAppearEffect Create(Vector2 pos, string text, Color color)
    {
        GameObject textObj = Prefab.LoadPrefab("Text");
        textObj.transform.SetParent(GameObject.FindGameObjectWithTag("GlobalCanvas").transform);
        Text t = textObj.GetComponent<Text>();
        t.text = text;
        t.color = color;
        TextAppearEffect script = textObj.GetComponent<TextAppearEffect>();
        script.worldPos = pos;
        textObj.transform.position = Camera.main.WorldToScreenPoint(pos);
        return script;
    }
}
