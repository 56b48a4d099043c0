/*
 * Plays a timed two-part intro by fading images with animation curves over elapsed time, then
 * loads the next scene exactly once. Mouse clicks or Escape skip ahead only inside fixed time
 * windows. The next scene is StoryV2 when the active scene is PAXIntro, otherwise one of two title
 * scenes chosen by the true-ending flag, and PAXINIT offers a direct way into story mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroPlayer : MonoBehaviour
{
    public RawImage intro1;
    public RawImage intro2;
    public List<MaskableGraphic> intro2Texts;
    MovieTexture mt1;
    MovieTexture mt2;

    public AnimationCurve alphacurve1;
    public AnimationCurve alphacurve2;

    /// <summary>
    /// Seconds accumulated since updates began; drives both alpha curves and every timing check.
    /// </summary>
    float _elapsedTime;

    bool introEnd = false;

    void Awake()
    {
    }

    void Start()
    {
    }

    /// <summary>
    /// Timeline: curves are applied every frame first, input is ignored before 2s, a click or
    /// Escape between 2s and 5s jumps to 5.5s, 5s to 8s waits, input between 8s and 11s jumps to
    /// 11.1s, and after 12s the scene loads.
    /// </summary>
    void Update()
    {
        _elapsedTime += Time.deltaTime;

        intro1.color = new Color(1, 1, 1, alphacurve1.Evaluate(_elapsedTime));
        float a = alphacurve2.Evaluate(_elapsedTime);
        intro2.color = new Color(1, 1, 1, a);
        // The text graphics share the second image's alpha so they fade together with it.
        foreach (var graphic in intro2Texts)
        {
            graphic.color = new Color(1, 1, 1, a);
        }

        if (_elapsedTime < 5.0f)
        {
            if (_elapsedTime < 2.0f)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape))
            {
                // Jumping to 5.5s skips the rest of the first part; the curves are evaluated at
                // 5.5s on the next frame.
                _elapsedTime = 5.5f;
            }
            return;
        }

        if (_elapsedTime < 8.0f)
        {
            return;
        }

        if (_elapsedTime < 11.0f)
        {
            if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape))
            {
                _elapsedTime = 11.1f;
            }
        }

        else if (_elapsedTime > 12.0f && introEnd == false)
        {
            // Between 11s and 12s no branch runs, so a skip to 11.1s still waits until 12s before
            // loading.
            if(SceneManager.GetActiveScene().name == "PAXIntro")
            {
                SceneManager.LoadSceneAsync("StoryV2");
            }
            else
            {
                if (GlobalEtcDataModel.instance.trueEndingDone)
                {
                    SceneManager.LoadSceneAsync("AlterTitleScene");
                }
                else
                {
                    SceneManager.LoadSceneAsync("NewTitleScene");
                }
            }
            // Update keeps running during the async load, and this flag keeps the load from being
            // requested again.
            introEnd = true;
        }
    }

    /// <summary>
    /// Movie-driven variant: whichever movie belongs to the visible image ends, or input arrives,
    /// and the same next scene is loaded once.
    /// </summary>
    void _Lagacy()
    {
        if (intro1.gameObject.activeSelf)
        {
            // An active first image selects the first movie; otherwise the second movie is
            // checked.
            if (mt1.isPlaying == false || Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape))
            {
                if (introEnd == false)
                {
                    Scene currentScene = SceneManager.GetActiveScene();
                    if (currentScene.name == "PAXIntro")
                    {
                        SceneManager.LoadSceneAsync("StoryV2");
                    }
                    else
                    {
                        if (GlobalEtcDataModel.instance.trueEndingDone)
                        {
                            SceneManager.LoadSceneAsync("AlterTitleScene");
                        }
                        else
                        {
                            SceneManager.LoadSceneAsync("NewTitleScene");
                        }
                    }
                    introEnd = true;
                }
            }
        }
        else
        {
            if (mt2.isPlaying == false || Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape))
            {
                if (introEnd == false)
                {
                    if (SceneManager.GetActiveScene().name == "PAXIntro")
                    {
                        SceneManager.LoadSceneAsync("StoryV2");
                    }
                    else
                    {
                        if (GlobalEtcDataModel.instance.trueEndingDone)
                        {
                            SceneManager.LoadSceneAsync("AlterTitleScene");
                        }
                        else
                        {
                            SceneManager.LoadSceneAsync("NewTitleScene");
                        }
                    }
                    introEnd = true;
                }
            }
        }
    }

    /// <summary>
    /// Marks the tutorial as playing, starts story mode and clears the saved observed-creature list
    /// before loading StoryV2; these steps still run when an active loading screen makes it return
    /// without loading.
    /// </summary>
    public void PAXINIT()
    {
        GlobalGameManager.instance.isPlayingTutorial = true;
        GlobalGameManager.instance.InitStoryMode();


        if (GlobalGameManager.instance.sceneDataSaver.maxObservedCreauture.Count != 0)
        {
            GlobalGameManager.instance.sceneDataSaver.maxObservedCreauture.Clear();
        }

        if (GlobalGameManager.instance.loadingScreen.isLoading)
        {
            return;
        }
        SceneManager.LoadSceneAsync("StoryV2");
    }
}
