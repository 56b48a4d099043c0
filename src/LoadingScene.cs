using UnityEngine;

/// <summary>
/// A panel of the loading screen. LoadingScreen waits while isLoading is set; loadingScene is the
/// hold flag that the panels share, and layerInited tells whether a panel has started the map
/// layer's load.
/// </summary>
public class LoadingScene : MonoBehaviour
{
    public bool isLoading = false;
    protected static bool loadingScene = true;
    protected bool layerInited = false;
}
