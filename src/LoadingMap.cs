/*
 * Shows the global loading screen while SefiraMapLayer loads its layer asynchronously, then hides
 * it on the first frame after loading has finished.
 */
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
        // loadingScene makes sure the screen is hidden only once.
        if (!SefiraMapLayer.instance.nowLoading && !loadingScene)
        {
            GlobalGameManager.instance.loadingScreen.gameObject.SetActive(false);
            loadingScene = true;
        }
    }
}
