using UnityEngine;

public class LoadingMap : MonoBehaviour
{
    bool loadingScene;
    bool condition;
    void Start()
    {
        GlobalGameManager.instance.loadingScreen.gameObject.SetActive(true);
        SefiraMapLayer.instance.LoadLayerAsync();
        loadingScene = false;
    }

    void Update()
    {
        // A scene load in progress keeps its screen (its panel may still hold, and the load puts the
        // volume back when it ends); the screen is hidden once, on the first frame after that load
        // and the map layer's async load are both finished.
        if (GlobalGameManager.instance.loadingScreen.isLoading)
        {
            return;
        }
        if (!SefiraMapLayer.instance.nowLoading && !loadingScene)
        {
            GlobalGameManager.instance.loadingScreen.gameObject.SetActive(false);
            loadingScene = true;
        }
    }
}
