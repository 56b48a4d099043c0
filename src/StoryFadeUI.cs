/*
 * Fades a black overlay in over one second and out over the next. At the midpoint it calls the end
 * callback once and passes it the next story name, while the screen is near full black.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryFadeUI : MonoBehaviour {

    public delegate void StoryFadeEnd(string nextStory);

    public Image fadeImage;

    private bool _fade = false;
    private float _elapsedTime;
    private StoryFadeEnd _callback;
    private string _nextStory;

    public void StartFade(StoryFadeEnd endCallback, string nextStory)
    {
        _callback = endCallback;
        _nextStory = nextStory;

        _fade = true;
        _elapsedTime = 0f;
    }

    private void Update()
    {
        if (_fade)
        {
            _elapsedTime += Time.deltaTime;

            if (_elapsedTime < 1f)
            {
                fadeImage.color = new Color(0f, 0f, 0f, _elapsedTime);
            }
            else if (_elapsedTime < 2f)
            {
                // For example, at 1.25 s the alpha is 0.75. The callback is cleared before it
                // runs, so it fires once, and a StartFade call made inside it keeps its own new
                // callback.
                fadeImage.color = new Color(0f, 0f, 0f, 2f - _elapsedTime);
                
                if(_callback != null)
                {
                    var _callbackTemp = _callback;
                    _callback = null;
                    _callbackTemp(_nextStory);
                }
            }
            else
            {
                fadeImage.color = new Color(0f, 0f, 0f, 0f);
                _fade = false;
            }
        }
    }
}
