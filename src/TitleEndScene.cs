/*
 * Title loading screen that fades in nine text lines in order and, alongside them, the angela
 * image, while starting the asynchronous map layer load once that layer exists. After the last
 * line is opaque, currentIndex counts frames up to 100 and clears loadingScene. Whenever
 * loadingScene is false and the map layer is absent or not loading, isLoading is cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleEndScene : LoadingScene
{

    [System.Serializable]
    public class TextObject
    {
        public Text text;
        public int index;
    }

    public TextObject[] texts;
    public Image angela;
    private int currentIndex;

    void OnEnable()
    {
        //init
        Color color = texts[0].text.color;
        color.a = 0;

        // Texts 0 to 8 start transparent, using the colour of texts[0], so at least nine entries
        // are required.
        for (int i = 0; i < 9; ++i)
        {
            texts[i].text.color = color;
        }
        angela.color = new Color(255, 255, 255, 0);
        layerInited = false;
        currentIndex = 0;
        isLoading = true;
        if (ExpandUI.instance != null)
        {
            ExpandUI.instance.SceneLoadAnim.gameObject.SetActive(false);
        }
    }
    void Update()
    {
        if (layerInited == false)
        {
            if (SefiraMapLayer.instance != null)
            {
                Debug.Log("MapLayer Init");
                layerInited = true;
                SefiraMapLayer.instance.LoadLayerAsync();
            }
        }


        if (texts[8].text.color.a < 1)
        {
            if (currentIndex <= 8)
            {
                Color color = texts[currentIndex].text.color;
                color.a += 0.04f;
                texts[currentIndex].text.color = color;

                if (color.a >= 1)
                {
                    ++currentIndex;
                }
            }
        }
        else
        {
            //interpe end


            if (currentIndex >= 100)
            {
                loadingScene = false;
            }
            ++currentIndex;
        }

        {
            Color color = angela.color;
            // The image gains 0.005 alpha per frame, about 200 frames to full, independent of the
            // text fade.
            color.a += 0.005f;
            angela.color = color;

            if (SefiraMapLayer.instance == null || SefiraMapLayer.instance.nowLoading == false)
            {
                if (loadingScene == false)
                {
                    isLoading = false;
                    loadingScene = true;
                }

            }
        }
    }
}
