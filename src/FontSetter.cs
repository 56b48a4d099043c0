/*
 * Replaces this object's Text font with the assigned one once at start, only when the current
 * language is "kr". Other languages keep the existing font.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontSetter : MonoBehaviour
{
    public Font font;

    // Start is called before the first frame update
    void Start()
    {
        string language = GlobalGameManager.instance.GetCurrentLanguage();
        if(language == "kr")
        {
            var text = gameObject.GetComponent<Text>();
            text.font = font;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
