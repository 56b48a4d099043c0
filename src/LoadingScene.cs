using UnityEngine;

/// <summary>
/// A panel of the loading screen. LoadingScreen waits while isLoading is set; loadingScene is the
/// panel's own hold flag, and layerInited tells whether it has started the map layer's load.
/// </summary>
public class LoadingScene : MonoBehaviour
{
    public bool isLoading = false;
    protected bool loadingScene = true;
    protected bool layerInited = false;
}
