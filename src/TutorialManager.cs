/*
 * Runs the tutorial scene: Tutorial components register themselves on Awake, and when the
 * loading-end notice arrives, TutorialStart prepares agents, money, equipment and creature data
 * for the current tutorialStep, then starts the component with Order 0. Update calls
 * CheckIfHappening on the current tutorial every frame, and each completion calls
 * CompleteTutoiral, which starts Order + 1. When no component has that Order, the sequence ends
 * with a pop-up offering the next tutorial scene, or with a return to the title after the last
 * scene. Escape toggles a quit panel at any time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CommandWindow;


// 책임
// 1) 튜토리얼 배열을 가지고 있고, 인덱스로서 접근할 수 있다
// 인스펙터 창
// 1) 다음 튜토리얼을 실행하도록 한다
// 튜토리얼 효과
// 2) 여러 캔버스를 동시에 입력제한 할 수 있다
// 3) 특정 UI 하나를 특별히 강조표시 할 수 있다(+검은 화면)
public class TutorialManager : MonoBehaviour, IObserver
{ 
    /// <summary>
    /// Shared click blocker: tutorials show it while a step runs, and SetPopUp shows it behind the
    /// pop-up.
    /// </summary>
    public Canvas clickBlockCanvas;
    public GameObject blackScreen;
    public GameObject popUp;
    public GameObject escape;

    /// <summary>
    /// One object per tutorial scene, picked in OnEnable from tutorialStep, so this array needs at
    /// least three entries.
    /// </summary>
    public GameObject[] tutorialObjs;
    public GameObject DragObjectTutorialImage;
    public GameObject DragCameraTutorialImage;
    public GameObject ScrollTutorialImage;
    
    public ArrowManager ArrowManager;

    // 정의
    // 1) 참조 인덱스를 갖고 있다
    // 2) 참조값을 번호만 받아서 저장한 뒤에 set할 수 있다
    private Tutorial currentTutorial;
    
    /// <summary>
    /// Filled in Awake order of the Tutorial components. Lookups by Order return the first match,
    /// so a duplicate Order never runs.
    /// </summary>
    private List<Tutorial> tutorials = new List<Tutorial>();

    /// <summary>
    /// Returns -1 when no tutorial is running, either before the first starts or after the last
    /// completes.
    /// </summary>
    public int CurrentOrder
    {
        get
        {
            if (!currentTutorial)
            {
                return -1;
            }
            return currentTutorial.Order;
        }
    }

    public Tutorial CurrentTutorial
    {
        get
        {
            return currentTutorial;
        }
    }

    private static TutorialManager _instance;
    public static TutorialManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TutorialManager>();
            }
            if (_instance == null)
            {
                _instance = new TutorialManager();
            }
            return _instance;
        }
    }

    public void AddTutorial(Tutorial tutorial)
    {
        tutorials.Add(tutorial);
    }

    void Update()
    {
        // Escape toggles the quit panel even while a tutorial step is running.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SetEscape(!escape.activeSelf);
        }
        
        // This per-frame call is what drives pause timing, arrow tracking and each subclass's
        // completion test.
        if (currentTutorial)
        {
            currentTutorial.CheckIfHappening();
        }
    }

    void OnEnable()
    {
        // Starting waits for the loading-end notice, handled in OnNotice.
        Notice.instance.Observe(NoticeName.OnLoadingEnd, this);
        
        SetPopUp(false);
        SetEscape(false);
        TutorialImagesOff();
        
        // tutorialStep is one-based here: step 1 shows tutorialObjs[0] and step 3 shows [2], while
        // anything below 1 falls back to [0] and anything above 3 to [2].
        int tutorialStep = GlobalGameManager.instance.tutorialStep - 1;
        for (int i = 0; i < tutorialObjs.Length; i++)
        {
            tutorialObjs[i].SetActive(false);
        }

        if (tutorialStep < 0)
        {
            tutorialObjs[0].SetActive(true);
        }
        else if(tutorialStep > 2)
        {
            tutorialObjs[2].SetActive(true);
        }
        else
        {
            tutorialObjs[tutorialStep].SetActive(true);
        }

        // The tutorial mission starts only for steps 1 and 2.
        if (tutorialStep == 0 || tutorialStep == 1)
        {
            MissionManager.instance.StartTutorialMission();
        }
    }

    void OnDisable()
    {
        // Mirrors OnEnable by removing both the tutorial mission and the loading-end observer.
        MissionManager.instance.RemoveTutorialMission();
        Notice.instance.Remove(NoticeName.OnLoadingEnd, this);
    }

    /// <summary>
    /// Takes the order to start, not the finished one, and a missing order ends the whole sequence.
    /// Orders must therefore run 0, 1, 2 without gaps: with 0, 1 and 3, finishing 1 looks for 2,
    /// finds none and never reaches 3.
    /// </summary>
    public void SetNextTutorial(int currentOrder)
    {
        currentTutorial = GetTutorialByOrder(currentOrder);
        if (currentTutorial)
        {
            currentTutorial.StartTutorial();
        }
        else
        {
            CompletedAllTutorials();
        }
    }


    /// <summary>
    /// Steps 1 and 2 offer the next scene through the pop-up, while step 3 goes straight back to
    /// the menu.
    /// </summary>
    public void CompletedAllTutorials()
    {
        if (HasNextTutotiralScene())
        {
            SetPopUp(true);
        }
        else
        {
            ReturnToMenu();
        }
    }

    public void CompleteTutoiral()
    {
        // ArrowManager.Init runs before the next tutorial switches on its own arrows in
        // StartTutorial.
        this.ArrowManager.Init();
        
        // With no current tutorial the next order is 1, not 0.
        int currentOrder = 0;
        if (currentTutorial != null)
        {
            currentOrder = currentTutorial.Order;
        }
        SetNextTutorial(currentOrder + 1);
    }

    public Tutorial GetTutorialByOrder(int order)
    {
        for (int i = 0; i < tutorials.Count; i++)
        {
            if (tutorials[i].Order == order)
            {
                return tutorials[i];
            }
        }
        return null;
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnLoadingEnd)
        {
            TutorialStart();
        }
    }

    private void TutorialStart()
    {
        Camera cam = UIActivateManager.instance.GetCam();
        
        SetPopUp(false);
        SetEscape(false);
        TutorialImagesOff();
        
        // Deactivating and reactivating the camera object reruns OnDisable and OnEnable on its
        // enabled components.
        cam.gameObject.SetActive(false);
        cam.gameObject.SetActive(true);
        
        // Seeding only happens in TUTORIAL game mode; otherwise the sequence still starts from
        // order 0.
        if (GlobalGameManager.instance.gameMode == GameMode.TUTORIAL)
        {
            Sefira malkut = SefiraManager.instance.GetSefira(SefiraEnum.MALKUT);

            int step = GlobalGameManager.instance.tutorialStep;
            switch (step)
            {
                case 1:
                    // Step 1 adds one agent with all four stats at 30, places it on a random
                    // Malkut node, and starts management with the deploy canvas hidden.
                    AgentModel agent1 = AgentManager.instance.AddSpareAgentModel();
                    int defaultStatTutorial1 = 30;
                    agent1.primaryStat.hp = defaultStatTutorial1;
                    agent1.primaryStat.mental = defaultStatTutorial1;
                    agent1.primaryStat.work = defaultStatTutorial1;
                    agent1.primaryStat.battle = defaultStatTutorial1;

                    malkut.AddAgent(agent1);
                    agent1.SetCurrentSefira(malkut.indexString);
                    agent1.GetMovableNode().SetCurrentNode(MapGraph.instance.GetSepiraNodeByRandom(malkut.indexString));
                    
                    DeployUI.instance.canvas.gameObject.SetActive(false);
                    DeployUI.instance.OnManagementStart();
                    DeployUI.instance.IsGameStarted = true;
                    break;
                case 2:
                    // Step 2 adds two such agents, adds 3 to MoneyModel and creates three of each
                    // of two equipment items (six in all), then refreshes the sefira list;
                    // management is not started here.
                    AgentModel agent2 = AgentManager.instance.AddSpareAgentModel();
                    int defaultStatTutorial2 = 30;
                    agent2.primaryStat.hp = defaultStatTutorial2;
                    agent2.primaryStat.mental = defaultStatTutorial2;
                    agent2.primaryStat.work = defaultStatTutorial2;
                    agent2.primaryStat.battle = defaultStatTutorial2;

                    malkut.AddAgent(agent2);
                    agent2.SetCurrentSefira(malkut.indexString);
                    agent2.GetMovableNode().SetCurrentNode(MapGraph.instance.GetSepiraNodeByRandom(malkut.indexString));

                    AgentModel agent3 = AgentManager.instance.AddSpareAgentModel();
                    int defaultStatTutorial3 = 30;
                    agent3.primaryStat.hp = defaultStatTutorial3;
                    agent3.primaryStat.mental = defaultStatTutorial3;
                    agent3.primaryStat.work = defaultStatTutorial3;
                    agent3.primaryStat.battle = defaultStatTutorial3;

                    malkut.AddAgent(agent3);
                    agent3.SetCurrentSefira(malkut.indexString);
                    agent3.GetMovableNode().SetCurrentNode(MapGraph.instance.GetSepiraNodeByRandom(malkut.indexString));

                    MoneyModel.instance.Add(3);
                    DeployUI.instance.sefiraList.Init();

                    for (int i = 0; i < 3; i++)
                    {
                        InventoryModel.Instance.CreateEquipment(200000);
                        InventoryModel.Instance.CreateEquipment(300000);
                    }
                    break;
                case 3:
                    // Step 3 adds three equipped agents, the third with mental 50 (30 + 20), and
                    // starts management as in step 1.
                    AgentModel agent4 = AgentManager.instance.AddSpareAgentModel();
                    int defaultStatTutorial4 = 30;
                    agent4.primaryStat.hp = defaultStatTutorial4;
                    agent4.primaryStat.mental = defaultStatTutorial4;
                    agent4.primaryStat.work = defaultStatTutorial4;
                    agent4.primaryStat.battle = defaultStatTutorial4;

                    malkut.AddAgent(agent4);
                    agent4.SetCurrentSefira(malkut.indexString);
                    agent4.GetMovableNode().SetCurrentNode(MapGraph.instance.GetSepiraNodeByRandom(malkut.indexString));
                    
                    agent4.SetWeapon(InventoryModel.Instance.CreateEquipment(200000) as WeaponModel);
                    agent4.SetArmor(InventoryModel.Instance.CreateEquipment(300000) as ArmorModel);
                
                    AgentModel agent5 = AgentManager.instance.AddSpareAgentModel();
                    agent5.primaryStat.hp = defaultStatTutorial4;
                    agent5.primaryStat.mental = defaultStatTutorial4;
                    agent5.primaryStat.work = defaultStatTutorial4;
                    agent5.primaryStat.battle = defaultStatTutorial4;

                    malkut.AddAgent(agent5);
                    agent5.SetCurrentSefira(malkut.indexString);
                    agent5.GetMovableNode().SetCurrentNode(MapGraph.instance.GetSepiraNodeByRandom(malkut.indexString));

                    agent5.SetWeapon(InventoryModel.Instance.CreateEquipment(200000) as WeaponModel);
                    agent5.SetArmor(InventoryModel.Instance.CreateEquipment(300000) as ArmorModel);
                    
                    AgentModel agent6 = AgentManager.instance.AddSpareAgentModel();
                    agent6.primaryStat.hp = defaultStatTutorial4;
                    agent6.primaryStat.mental = defaultStatTutorial4 + 20;
                    agent6.primaryStat.work = defaultStatTutorial4;
                    agent6.primaryStat.battle = defaultStatTutorial4;

                    malkut.AddAgent(agent6);
                    agent6.SetCurrentSefira(malkut.indexString);
                    agent6.GetMovableNode().SetCurrentNode(MapGraph.instance.GetSepiraNodeByRandom(malkut.indexString));

                    agent6.SetWeapon(InventoryModel.Instance.CreateEquipment(200000) as WeaponModel);
                    agent6.SetArmor(InventoryModel.Instance.CreateEquipment(300000) as ArmorModel);
                    
                    DeployUI.instance.canvas.gameObject.SetActive(false);
                    DeployUI.instance.OnManagementStart();
                    DeployUI.instance.IsGameStarted = true;

                    // Assumes at least one creature exists; the first one gets every region in
                    // regionName and careTakingRegion observed.
                    CreatureModel creature = CreatureManager.instance.GetCreatureList()[0];
                    List<string> targetRegions = new List<string>();
                    targetRegions.AddRange(CreatureModel.regionName);
					targetRegions.AddRange(CreatureModel.careTakingRegion);
                    foreach (var regionName in targetRegions)
                    {
                        creature.observeInfo.OnObserveRegion(regionName);
                    }
                    creature.AddObservationLevel();
                    creature.AddObservationLevel();
                    creature.AddObservationLevel();
                    creature.AddObservationLevel();
                    break;
            }
        }
        
        // 튜토리얼 단계로 넘어가기
        SetNextTutorial(0);
        
        // This is set after SetNextTutorial(0), so the first step's StartTutorial has already run
        // when the time scale is reset.
        Time.timeScale = 1.0f;
        
        // The pop-up canvas is tied to the UI camera, so popUp needs a Canvas component.
        Canvas filerCanvas = popUp.GetComponent<Canvas>();
        filerCanvas.worldCamera = UIActivateManager.instance.UICamera;
    }

    private void SetPopUp(bool isActive)
    {
        popUp.SetActive(isActive);
        // The click blocker follows the pop-up, so input behind it is blocked only while the
        // pop-up shows.
        clickBlockCanvas.gameObject.SetActive(isActive);
    }
    private void SetEscape(bool isActive)
    {
        escape.SetActive(isActive);
    }

    private void NextTutorialScene()
    {
        if (HasNextTutotiralScene())
        {
            // A repeated click while the next scene loads advances nothing.
            if (GlobalGameManager.instance.loadingScreen.isLoading)
            {
                return;    
            }
            // The step counter is advanced before InitTutorial and the scene load, which both use
            // the new value; e.g. leaving step 1 loads Tutorial_2.
            GlobalGameManager.instance.tutorialStep++;
            GlobalGameManager.instance.isPlayingTutorial = true;
            CreatureGenerate.CreatureGenerateInfoManager.Instance.Init();
            GlobalGameManager.instance.InitTutorial(GlobalGameManager.instance.tutorialStep);
            
            GlobalGameManager.instance.sceneDataSaver.maxObservedCreauture.Clear();
            
            GlobalGameManager.instance.loadingScene = "TitleEndScene";
            GlobalGameManager.instance.loadingScreen.LoadScene(
                "Tutorial_" 
                + GlobalGameManager.instance.tutorialStep.ToString());
        }
        else
        {
            ReturnToMenu();
        }
    }

    private void ReturnToMenu()
    {
        // Global data is reloaded before leaving, whichever return path is taken.
        GlobalGameManager.instance.LoadGlobalData();
        
        // Uses the in-game return when a GameManager exists, otherwise the story return to the
        // title.
        if (GameManager.currentGameManager != null)
        {
            GameManager.currentGameManager.ReturnToTitle();
        }
        else
        {
            GlobalGameManager.instance.StoryReturnTitle();
        }
    }

    /// <summary>
    /// Pop-up buttons: yes goes on to the next scene, and no returns to the menu.
    /// </summary>
    public void OnClickYes_PopUp()
    {
        NextTutorialScene();
    }

    public void OnClickNo_PopUp()
    {
        ReturnToMenu();
    }

    /// <summary>
    /// Escape panel buttons: yes returns to the menu, and no just hides the panel.
    /// </summary>
    public void OnClickYes_Escape()
    {
        ReturnToMenu();
    }

    public void OnClickNo_Escape()
    {
        SetEscape(false);
    }

    private bool HasNextTutotiralScene()
    {
        // There are three tutorial scenes, so only steps below 3 have a next one.
        return GlobalGameManager.instance.tutorialStep < 3;
    }

    /// <summary>
    /// Hides the three hint images, both at enable and when the tutorial starts.
    /// </summary>
    private void TutorialImagesOff()
    {
        ScrollTutorialImage.SetActive(false);
        DragCameraTutorialImage.SetActive(false);
        DragObjectTutorialImage.SetActive(false);
    }
}
