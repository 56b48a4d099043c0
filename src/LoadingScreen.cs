/*
 * Switches scenes behind a loading overlay. LoadScene mutes audio, picks one of the assigned
 * loading-scene objects by GlobalGameManager.loadingScene, shows it and starts the Load coroutine.
 * Load waits until both the async scene load and the chosen loading scene have finished. It then
 * clears the loading flag, notifies the audio and game managers, and restores the saved volume.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class LoadingScreen : MonoBehaviour
{
    public LoadingScene currentLoadingScene;

    public DayEndScene dayEndScene;
    public StoryEndScene storyEndScene;
    public TitleEndScene titleEndScene;
    public DefaultEndScene defaultEndScene;
    public ContinueLoadingScene continueLoadingScene;
    public CreditLoadingScene creditLoadingScene;
    public CreditLoadingScene endingLoadingScene;

    /// <summary>
    /// The order must match the switch in LoadScene: position 0 maps to dayEndScene, and so on up
    /// to position 6, which maps to endingLoadingScene.
    /// </summary>
    List<string> loadingScenes = new List<string>
    {
        "DayEndScene",
        "StoryEndScene",
        "TitleEndScene",
        "DefaultEndScene",
        "ContinueLoadingScene",
        "CreditLoadingScene",
        "EndingLoadingScene"
    };

    bool nowLoading = false;

    public bool isLoading
    {
        get
        {
            return nowLoading;
        }
    }

    /// <summary>
    /// Chooses between the two title scenes by whether the true ending has been completed.
    /// </summary>
    public void LoadTitleScene()
    {
        if (GlobalEtcDataModel.instance.trueEndingDone)
            LoadScene("AlterTitleScene");
        else
            LoadScene("NewTitleScene");
    }

    public void LoadScene(string sceneName)
    {
        Debug.Log("Scene move to " + sceneName);
        nowLoading = true;

        // The volume is stored so that Load can restore it once the new scene is ready.
        GlobalGameManager.instance.sceneDataSaver.currentVolume = AudioListener.volume;
        AudioListener.volume = 0;

        gameObject.SetActive(true);

        if (loadingScenes.Contains(GlobalGameManager.instance.loadingScene))
        {
            switch (loadingScenes.IndexOf(GlobalGameManager.instance.loadingScene))
            {
                case 0:
                    currentLoadingScene = dayEndScene;
                    break;
                case 1:
                    currentLoadingScene = storyEndScene;
                    break;
                case 2:
                    currentLoadingScene = titleEndScene;
                    break;
                case 3:
                    currentLoadingScene = defaultEndScene;
                    break;
                case 4:
                    currentLoadingScene = continueLoadingScene;
                    break;
                case 5:
                    currentLoadingScene = creditLoadingScene;
                    break;
                case 6:
                    currentLoadingScene = endingLoadingScene;
                    break;
            }
        }
        else
        {
            // Any name not in the list falls back to defaultEndScene.
            currentLoadingScene = defaultEndScene;
        }

        currentLoadingScene.gameObject.SetActive(true);

        StartCoroutine(Load(sceneName));
    }

    public void Update()
	{
    }

    public void FixedUpdate()
    {
    }

    IEnumerator Load(string sceneName)
    {
        AsyncOperation op = SceneManager.LoadSceneAsync(sceneName);
        // Both conditions must clear, so a loading animation that is still playing keeps the
        // overlay up after the scene itself has loaded.
        while (!op.isDone || currentLoadingScene.isLoading)
        {
            yield return null;
        }

        nowLoading = false;
        GlobalAudioManager.instance.OnSceneLoad();
        GlobalGameManager.instance.isLoaded = true;

        if (currentLoadingScene is DayEndScene)
        {
            // Resets the first seven text backgrounds to fully transparent; dayEndScene.texts
            // needs at least seven entries.
            for (int i = 0; i < 7; ++i)
            {
                dayEndScene.texts[i].bg.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            }
        }

        AudioListener.volume = GlobalGameManager.instance.sceneDataSaver.currentVolume;
    }
}
