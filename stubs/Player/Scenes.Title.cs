// The stand-in player's scene table, part 15: title, story between days, expansion, tutorials, archive, credits.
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
            // The story's choices: three option slots, the first option shown by the last slot; a click on
            // the slot that shows option k (Option1..Option3) chooses it.
            AddParts("StoryV2", () => SelectionParts(UnityEngine.Object.FindObjectOfType<StoryUI>().selectionUI));
            AddParts("StoryViewer", () => SelectionParts(UnityEngine.Object.FindObjectOfType<StoryViewer>().storyUI.selectionUI));
            // The story's camera, which its filters stand on.
            AddRoots("StoryV2", "Camera");
            AddRoots("StoryViewer", "Camera");
            // The department expansion, shown at the day's story's end.
            AddRoots("StoryV2", "RectTransform,ExpandUI");
            AddParts("StoryV2", () => ExpandParts(ExpandUI.instance));
            clips["ExpandUI Appear"] = Clip("Appear", 0.5f, "OnCalled", 0);
            clips["ExpandUI Disappear"] = Clip("Disappear", 0.5f, "OnCalled", 1);
            clips["SceneLoadEvents Start"] = Clip("Start", 1f, "OnCalled", null);
            // The rolling text after an ending (AutoMover); no line of the game loads it by name, the player starts there.
            AddRoots("AutoMover", "RectTransform,AutoMover");
            // The special ending, started by name too: its movie is a blank placeholder of a second.
            AddRoots("SpecialEnding", "RectTransform,SpecialEnding");
            RootParts[typeof(SpecialEnding)] = c => ((SpecialEnding)c).endingImg.texture = new MovieTexture();
            // The credits: the camera the names' sparks are placed by, the rolling text's prefab (a line of
            // outlined text) and the scene's timings.
            AddRoots("Credit", "Camera");
            RootParts[typeof(Credit.CreditController)] = c =>
            {
                var credit = (Credit.CreditController)c;
                credit.CreditTextUnit = PrefabOf<Credit.CreditTextUnit>(credit.CreditTextUnit).gameObject;
                credit.MainRevelFreq = 1f;
                credit.TextRevealFreq = new MinMax(0.5f, 1f);
                credit.TextSpeed = new MinMax(1f, 2f);
                credit.TextLifeTime = new MinMax(4f, 6f);
                credit.TextVerticalAppearList.Add(new MinMax(-600f, 600f));
                credit.RegionAlphaCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            };
            RootParts[typeof(Credit.CreditTextUnit)] = c =>
            {
                var unit = (Credit.CreditTextUnit)c;
                UnityEngine.Object.DestroyImmediate(unit.creditTextUi.gameObject);
                unit.creditTextUi = unit.gameObject.AddComponent<Text>();
                unit.gameObject.AddComponent<Outline>();
            };
            // The archive's story screen: its leader list shows and hides through its UIController.
            AddParts("StoryViewer", () =>
            {
                var leaders = UnityEngine.Object.FindObjectOfType<StoryViewer>().storyUI.sefiraInfoUI;
                if (leaders.GetComponent<UIController>() == null) leaders.gameObject.AddComponent<UIController>();
            });
            AddParts("Main", () =>
            {
                // The result's next-day prompt and its accept button, which ends the day.
                var result = ResultScreen.instance;
                Part<Button>(result.report.nextDayClicked.transform, "ResultAccept").onClick.AddListener(result.OnClickNextDayAccept);
                // Each department's panel with its recall button (RecallButton_MALKUT, ...).
                var gauges = new GameObject("SefiraRecoverGauges").transform;
                foreach (SefiraEnum sefira in Enum.GetValues(typeof(SefiraEnum)))
                {
                    if (sefira == SefiraEnum.TIPERERTH2 || sefira >= SefiraEnum.DAAT) continue;
                    var gauge = Part<SefiraRecoverGaugeUI>(gauges, "SefiraRecoverGauge_" + sefira);
                    gauge.sefiraEnum = sefira;
                    Part<Button>(gauge.buttonCanvas.transform, "RecallButton_" + sefira).onClick.AddListener(gauge.OnClickRecall);
                }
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

        static void SelectionParts(StorySelectionUI selection)
        {
            selection.optionUIs = Enumerable.Range(0, 3).Select(i => Part<StorySelectionOptionUI>(selection.transform, "Option" + (3 - i))).ToArray();
            for (int i = 0; i < 3; i++)
            {
                int index = i;
                Part<Button>(selection.transform, "Option" + (i + 1)).onClick.AddListener(() => selection.OnSelect(index));
            }
        }

        /// <summary>
        /// The expansion screen's three layers (SefiraLevelData's) and a tile for each department: in a layer each
        /// tile opens once the one before it is full, the layer's first once the layer above is. A click on a tile
        /// (ExpandPanel_MALKUT...) chooses it, ConfirmButton and CancelButton in the dialogue answer.
        /// </summary>
        static void ExpandParts(ExpandUI ui)
        {
            var layers = new[] { SefiraLevelData.Upper, SefiraLevelData.Middle, SefiraLevelData.Lower };
            ui.levelData = Enumerable.Range(0, 3).Select(l => new ExpandUI.SefiraLevelData { level = (SefiraLevel)l, containsSefra = layers[l].ToList() }).ToArray();
            ui.Deco_LayerColor = new[] { Color.white, Color.white, Color.white };
            for (int l = 0; l < 3; l++)
            {
                SefiraEnum? previous = null;
                foreach (var sefira in layers[l].Where(s => s != SefiraEnum.TIPERERTH2 && s != SefiraEnum.DAAT))
                {
                    var tile = Part<ExpandSefiraPanel>(ui.ActiveContorl.transform, "ExpandPanel_" + sefira);
                    tile.Filled = Enumerable.Range(0, 5).Select(i => { var pip = Part<Image>(tile.transform, "Pip" + i); Part<Image>(pip.transform, "Fill"); return pip; }).ToArray();
                    tile.initialScale = Vector3.one;
                    // The block's text stands in the block, which SetUI hides once the department is open.
                    StandIn(tile.BlockedActiveContorl.transform, tile.BlockedStateText);
                    Part<Button>(ui.ActiveContorl.transform, tile.name).onClick.AddListener(tile.OnClick);
                    ui.panels.Add(new ExpandUI.ExpandPanelData { sefira = sefira, script = tile });
                    ui.conditions.Add(new ExpandUI.ExpandCondition
                    {
                        sefira = sefira,
                        RequireSefira = previous ?? sefira,
                        hasPreviousSefira = previous != null,
                        RequireLayer = (SefiraLevel)Math.Max(l - 1, 0),
                        hasPreviousLayer = l > 0,
                    });
                    previous = sefira;
                }
            }
            ui.BlockLayer = Part<RectTransform>(ui.transform, "BlockLayer");
            ui.diaglogUI.gameObject.AddComponent<UIController>();
            Part<Button>(ui.diaglogUI.transform, "ConfirmButton").onClick.AddListener(ui.OnClickConfirm);
            Part<Button>(ui.diaglogUI.transform, "CancelButton").onClick.AddListener(ui.OnClickCancel);
            // The supervisor appears by the screen's own animator, whose events it hears; the scene-load fade's
            // end loads the day.
            UnityEngine.Object.DestroyImmediate(ui.appearAnim.gameObject);
            ui.appearAnim = ui.gameObject.AddComponent<Animator>();
            ui.SceneLoadAnim.gameObject.AddComponent<SceneLoadEvents>();
            ui.SceneLoadAnim.gameObject.SetActive(false);
        }

        sealed class SceneLoadEvents : MonoBehaviour
        {
            void OnCalled() => ExpandUI.instance.OnCalled();
        }

        static AnimatorClipData Clip(string name, float length, string function, int? argument)
        {
            var clip = new AnimationClip { name = name, length = length };
            clip.AddEvent(new AnimationEvent { time = length, functionName = function, intParameter = argument ?? 0 });
            return new AnimatorClipData { clip = clip };
        }
    }
}
