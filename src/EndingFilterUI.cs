/*
 * Full-screen white overlay reached through a static instance. It starts hidden. A fade-out lowers
 * its alpha from 1 to 0 over roughly one second of scaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndingFilterUI : MonoBehaviour
{ 
    static private EndingFilterUI _instance = null;
    public Canvas canvas;
    public Image image;

    public static EndingFilterUI instance
    {
        get{ return _instance; }
    }

    void Awake ()
    {
        canvas.gameObject.SetActive(false);

        // Each Awake overwrites the instance, so the last overlay created wins.
        _instance = this;
    }

    bool _fadeOut = false;
    float _fadeProgress = 0.0f;

    void Update () 
    {
        if(_fadeOut)
        {
            // Progress is never reset, so a second FadeOut leaves the image fully transparent, and
            // Hide does not stop the fade.
            _fadeProgress += Time.deltaTime;
            if (_fadeProgress > 1.0f)
                _fadeProgress = 1.0f;

            image.color = new Color(1.0f,1.0f,1.0f,1.0f - _fadeProgress);
        }
    }

    public void Show()
    {
        canvas.gameObject.SetActive(true);
    }

    public void Hide()
    {
        canvas.gameObject.SetActive(false);
    }

    public void FadeOut()
    {
        _fadeOut = true;
    }
}
