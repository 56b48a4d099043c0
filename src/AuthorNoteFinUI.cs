/*
 * Fades a two-image overlay in, holds it, fades it out and then destroys itself, timed by hand
 * from elapsedTime in Update. Start binds the canvas to the camera tagged UICamera and starts both
 * images fully transparent.
 */
using UnityEngine;

public class AuthorNoteFinUI : MonoBehaviour
{
    public Canvas canvas;
    public UnityEngine.UI.Image filterRenderer;
    public UnityEngine.UI.Image finRenderer;
    //타임라인 안쓰고 주먹구구식
    float elapsedTime;

    void Start()
    {
        canvas.worldCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        filterRenderer.color = new Color(1f, 1f, 1f, 0);
        finRenderer.color = new Color(1f, 1f, 1f, 0);
    }

    void Update()
    {
        elapsedTime += Time.deltaTime;
        if(elapsedTime < 2f)
        {
            // Fade-in over two seconds: the filter's alpha rises to 0.8, and fin's rises twice as
            // fast, reaching 0.8 after one second.
            filterRenderer.color = new Color(1f, 1f, 1f, elapsedTime * 0.4f);
            finRenderer.color = new Color(1f, 1f, 1f, elapsedTime * 0.8f);
        }
        else if(elapsedTime < 4f)
        {
            filterRenderer.color = new Color(1f, 1f, 1f, 0.8f);
            finRenderer.color = new Color(1f, 1f, 1f, 1f);
        }
        else //6f
        {
            filterRenderer.color = new Color(1f, 1f, 1f, (6f - elapsedTime)*0.4f);
            finRenderer.color = new Color(1f, 1f, 1f, (6f - elapsedTime) * 0.8f);
        }
        if(elapsedTime > 6f)
        {
            Destroy(gameObject);
        }
            
    }
}
