using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading panel shown between days: its lines stand on backgrounds that LoadingScreen clears
/// when the load ends. It holds until the map layer has loaded.
/// </summary>
public class DayEndScene : LoadingScene
{
    [System.Serializable]
    public class TextObject
    {
        public Text text;
        public GameObject bg;
    }

    public TextObject[] texts;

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
