// The player's scene table, part 15: title, story between days, expansion, tutorials, archive, credits.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterTitle()
        {
            // The PAX intro goes straight to the story: it boots as the intro scene does.
            Roots["PAXIntro"] = new[] { "GlobalGameManager", "GlobalAudioManager", "StartSceneRoot", "IntroPlayer" };
            AddParts("PAXIntro", () => SceneParts["Intro"]());
            AddParts("Intro", () =>
            {
                var screen = GlobalGameManager.instance.loadingScreen;
                screen.titleEndScene.angela = Part<Image>(screen.titleEndScene.transform, "Angela");
                // The continue panel's lines and its eleven department nodes (MALKUT .. DAAT) with their lines.
                var cont = screen.continueLoadingScene;
                cont.texts = Enumerable.Range(0, 5).Select(i => new ContinueLoadingScene.TextObject { text = Part<Text>(cont.transform, "Text" + i), index = i }).ToArray();
                cont.sefiras = Enumerable.Range(0, 11).Select(i => new ContinueLoadingScene.SefiraObject
                {
                    lines = new[] { Part<Image>(cont.transform, "Line" + i) },
                    sefira = Part<Image>(cont.transform, "Sefira" + i),
                    name = Part<Text>(cont.transform, "Name" + i),
                }).ToArray();
                cont.daatLines = Enumerable.Range(0, 3).Select(i => new ContinueLoadingScene.DaatLine { line = Part<Image>(cont.transform, "DaatLine" + i) }).ToArray();
            });
            foreach (var title in new[] { "NewTitleScene", "AlterTitleScene" })
                AddParts(title, () =>
                {
                    var anim = UnityEngine.Object.FindObjectOfType<TitleCameraAnim>();
                    // The scene's shockwave interval.
                    anim._effectFreq = new MinMax(4f, 8f);
                    var game = GlobalGameManager.instance;
                    Part<Button>(anim.transform, "NewGameButton").onClick.AddListener(() =>
                    {
                        game.ReleaseGame();
                        game.InitStoryMode();
                        SceneManager.LoadSceneAsync("StoryV2");
                    });
                    Part<Button>(anim.transform, "ContinueButton").onClick.AddListener(() =>
                    {
                        game.InitStoryMode();
                        if (!game.LoadData() || game.loadingScreen.isLoading) return;
                        game.loadingScene = "ContinueLoadingScene";
                        game.loadingScreen.LoadScene("Main");
                    });
                    Part<Button>(anim.transform, "TutorialButton").onClick.AddListener(() =>
                    {
                        game.InitTutorial(1);
                        game.isPlayingTutorial = true;
                        game.loadingScene = "TitleEndScene";
                        game.loadingScreen.LoadScene("Tutorial_1");
                    });
                });
        }
    }
}
