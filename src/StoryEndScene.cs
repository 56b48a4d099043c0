/*
 * Loading screen that fades in eight story lines one after another while animating a synchronising
 * label with cycling dots. It starts the asynchronous map layer load as soon as that layer exists.
 * Once the last line is opaque, the label switches to its complete text and currentIndex counts
 * frames; at 100 it clears loadingScene. Whenever loadingScene is false and the map layer is
 * absent or not loading, isLoading is cleared and loadingScene is set back to true.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryEndScene : LoadingScene
{
    [System.Serializable]
    public class TextObject
    {
        public Text text;
        public int  index;
    }

    public TextObject[] texts;
    private int         currentIndex;
    private int         dotProgress;
    void OnEnable()
    {
        //init
        Color color = texts[0].text.color;
        color.a     = 0;

        // Texts 0 to 7 start transparent, using the colour of texts[0]. texts[8] is the label, so
        // the array needs at least nine entries.
        for (int i = 0; i < 8; ++i)
        {
            texts[i].text.color = color;
        }

        texts[8].text.text = LocalizeTextDataModel.instance.GetTextAppend("StoryEndScene", "Synchronizing");
        dotProgress        = 0;
        layerInited        = false;
        currentIndex       = 0;
        isLoading          = true;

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
                layerInited = true;

                SefiraMapLayer.instance.LoadLayerAsync();
            }
        }

        if (texts[7].text.color.a < 1)
        {
            if (currentIndex <= 7)
            {
                Color color      = texts[currentIndex].text.color;
                // Alpha rises 0.04 per frame, so each line takes about 25 frames. The guard stops
                // the index at 7, and the last line's opacity ends this phase.
                color.a         += 0.04f;
                texts[currentIndex].text.color = color;

                if (color.a >= 1)
                {
                    ++currentIndex;
                }
            }

            // dotProgress cycles every 120 frames: 0–29 shows no dots, 30–59 one, 60–89 two,
            // 90–119 three, and then it resets.
            if (dotProgress < 30)
            {
                texts[8].text.text = LocalizeTextDataModel.instance.GetTextAppend("StoryEndScene", "Synchronizing");
            }
            else if (dotProgress < 60)
            {
                texts[8].text.text = LocalizeTextDataModel.instance.GetTextAppend("StoryEndScene", "Synchronizing") + ".";
            }
            else if (dotProgress < 90)
            {
                texts[8].text.text = LocalizeTextDataModel.instance.GetTextAppend("StoryEndScene", "Synchronizing") + "..";
            }
            else if (dotProgress < 120)
            {
                texts[8].text.text = LocalizeTextDataModel.instance.GetTextAppend("StoryEndScene", "Synchronizing") + "...";
            }
            else
            {
                dotProgress = 0;
            }
        }
        else
        {
            texts[8].text.text = LocalizeTextDataModel.instance.GetTextAppend("StoryEndScene", "SynchronizeComplete");

            // currentIndex is 8 when this phase begins and keeps counting, so about 92 frames pass
            // before loadingScene is cleared.
            if (currentIndex >= 100)
            {
                loadingScene = false;
            }

            ++currentIndex;
        }

        ++dotProgress;

        if (SefiraMapLayer.instance == null || SefiraMapLayer.instance.nowLoading == false)
        {
            if (loadingScene == false)
            {
                isLoading    = false;
                loadingScene = true;
            }

        }
    }
}
