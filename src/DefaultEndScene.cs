using UnityEngine;

/// <summary>
/// The plain loading panel, used when no other panel is named. It holds until the map layer has
/// loaded.
/// </summary>
public class DefaultEndScene : LoadingScene
{
    void OnEnable()
    {
        isLoading = true;
        layerInited = false;
    }

    void Update()
    {
        if (layerInited == false && SefiraMapLayer.instance != null)
        {
            layerInited = true;
            SefiraMapLayer.instance.LoadLayerAsync();
        }
        if (SefiraMapLayer.instance == null || SefiraMapLayer.instance.nowLoading == false)
        {
            isLoading = false;
        }
    }
}
