/*
 * Runs a two-phase picture tutorial and a pausable manual window. TutorialManager holds the ui and
 * manage node lists given to Init. TutorialController, a singleton kept across scene loads, steps
 * through the ui list when a stage opens and switches to the manage list after the last ui image.
 * It shows that list again when the stage starts and ends after the last manage image. Clicks or
 * the space bar advance the pictures, and F1 in the Main scene toggles the manual, which pauses
 * and resumes through delegates set by DelegateInit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Legacy
{
    [Serializable]
    public class TutorialNode
    {
        const string defSrc = "Sprites/Tutorial/Interaction/";
        public string imgSrc;
        public int index;

        public TutorialNode(int index ,string src)
        {
            this.index = index;
            imgSrc = src;
        }

        /// <summary>
        /// Loads the image from a folder per language under Sprites/Tutorial/Interaction.
        /// Resources.Load gives null when nothing is there.
        /// </summary>
        public Sprite GetSprite()
        {
            string lang = GlobalGameManager.instance.GetCurrentLanguage();
            string targetSrc = defSrc + lang + "/" + imgSrc;
            return Resources.Load<Sprite>(targetSrc);
        }
    }


    public class TutorialManager
    {
        /// <summary>
        /// Created on first access, so instance never returns null.
        /// </summary>
        private static TutorialManager _instance;

        public static TutorialManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TutorialManager();
                }
                return _instance;
            }
        }


        private bool _loaded;
        public List<TutorialNode> ui;
        public List<TutorialNode> manage;


        public bool isLoaded
        {
            get { return _loaded; }
        }

        /// <summary>
        /// Copies both arrays into new lists and marks the data as loaded. TutorialInit reads the
        /// ui list from here.
        /// </summary>
        public void Init(TutorialNode[] ui, TutorialNode[] manage)
        {
            _loaded = true;
            this.ui = new List<TutorialNode>(ui);
            this.manage = new List<TutorialNode>(manage);
        }
    }

    public class TutorialController : MonoBehaviour, ILanguageLinkedData
    {
        private static TutorialController _instance;

        public static TutorialController instance
        {
            get { return _instance; }
        }


        public List<string> currentEnabled = new List<string>();
        public List<string> doNotReEnableList = new List<string>();
        // 전체 튜토리얼 리스트
        public List<TutorialNode> currentList;
        // 현재 튜토리얼 노드
        private TutorialNode _currentNode;

        // 진행 상황
        public TutorialState state;
        // 이미지 출력 영역
        public Image imageArea;
        // 매뉴얼 창 영역
        public GameObject manualObject;

        public Canvas canvas;
        private bool _tutorialEnabled = false;

        private TutorialController.OnPause pause;
        private TutorialController.OnResume resume;

        public TutorialController()
        {

        }


        public bool manualDisplayed
        {
            get { return manualObject.activeInHierarchy; }
        }

        public bool tutorialEnabled
        {
            get
            {
                return _tutorialEnabled;
            }
        }

        private TutorialNode currentNode
        {
            get { return _currentNode; }
            set
            {
                SetNode(value);
            }
        }

        private int LastIndex
        {
            get
            {
                if (currentList == null)
                    return 0;
                else
                    return currentList.Count - 1;
            }
        }



        /// <summary>
        /// Must be called before the manual opens or closes, since those methods call pause and
        /// resume directly.
        /// </summary>
        public void DelegateInit(OnPause pause, OnResume resume)
        {
            this.pause = pause;
            this.resume = resume;
        }

        private void Awake()
        {
            // A later copy destroys its own GameObject, so the first controller, kept across scene
            // loads, stays the only one.
            if (_instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                _instance = this;
                // A finished tutorial starts in SKIPPED, so OnStageOpen never starts the images.
                if (GlobalEtcDataModel.instance.tutorialDone)
                {
                    state = TutorialState.SKIPPED;
                }
                else
                {
                    state = TutorialState.READY;
                }
                DontDestroyOnLoad(gameObject);
                manualObject.SetActive(false);
            }
        }


        // Start is called before the first frame update
        void Start()
        {

        }

        public void CloseManual()
        {
            manualObject.SetActive(false);
            resume(PAUSECALL.MANAUL);
            CursorManager.instance.CursorSet(MouseCursorType.NORMAL);
        }

        public void OpenManual()
        {
            manualObject.SetActive(true);
            manualObject.GetComponent<ManualObjectScript>().SetFirst();
            pause(PAUSECALL.MANAUL);
        }

        /// <summary>
        /// Toggles the manual. When PlaySpeedSettingUI reports itself unavailable, the request goes
        /// to its CallBlockEvent instead.
        /// </summary>
        public void CallManaul()
        {
            if (!PlaySpeedSettingUI.instance.available)
            {
                PlaySpeedSettingUI.instance.CallBlockEvent(2);
                return;
            }
            bool state = manualObject.activeInHierarchy;
            if (state)
            {
                CloseManual();
            }
            else
            {
                OpenManual();
            }
        }

        public void OnButtonClick()
        {
            if (SceneManager.GetActiveScene().name != "Main")
                return;
            CallManaul();
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.F1))
            {
                // Outside the Main scene, F1 ends this frame's Update, so the space-bar check
                // below is skipped that frame.
                if (SceneManager.GetActiveScene().name != "Main")
                    return;
                CallManaul();
            }
            // 플레이 상태일 때,
            if (state == TutorialState.PLAYING_MANAGE || state == TutorialState.PLAYING_UI)
            {
                // 스페이스바를 누르면 다음으로 넘어감
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    OnClick();
                }
            }
        }



        /// <summary>
        /// Needs TutorialManager.Init to have supplied a non-empty ui list, since this reads the
        /// first node.
        /// </summary>
        public void TutorialInit()
        {
            canvas.worldCamera = UIActivateManager.instance.GetCam();
            if (GlobalEtcDataModel.instance.tutorialDone)
            {
                TutorialDisable();
                return;
            }
            currentList = TutorialManager.instance.ui;
            currentNode = currentList[0];
            state = TutorialState.PLAYING_UI;
        }

        // 노드 세팅 함수
        private void SetNode(TutorialNode node)
        {
            // 들어온 노드가 현재 노드와 같으면 세팅하지 않는다.
            if (node == currentNode)
                return;
            _currentNode = node;
            // 스프라이트 변경 
            imageArea.sprite = _currentNode.GetSprite();
        }


        public void OnClick()
        {
            // 현재 노드의 인덱스 추출
            var index = currentList.IndexOf(currentNode);
            // 현재 노드의 인덱스가 마지막 노드이면
            if (index == LastIndex)
            {
                // 플레이 상태가 유아이 상태일 때,
                if (state == TutorialState.PLAYING_UI)
                {
                    // The manage images come next.
                    state = TutorialState.PLAYING_MANAGE;
                    // 튜토리얼 종료 시점 확인.
                    GlobalEtcDataModel.instance.tutorialDone = true;
                    // 다음 튜토리얼을 매니징 튜토리얼로 세팅
                    currentList = TutorialManager.instance.manage;
                    // Switches to the manage list, then hides the images below; OnStageStart shows
                    // them again.
                    currentNode = currentList[0];
                }
                else if (state == TutorialState.PLAYING_MANAGE)
                {
                    state = TutorialState.ENDED;
                }

                // Reached after the last node of either phase. Setting tutorialDone here records
                // it for the end of the manage phase as well.
                TutorialDisable();
                GlobalEtcDataModel.instance.tutorialDone = true;
                return;
            }

            // Example with three nodes: clicks move from 0 to 1 to 2, and the click on node 2
            // takes the branch above.
            currentNode = currentList[index + 1];
        }

        public void OnManualIndexSet(int index)
        {

        }

        // 튜토리얼 이미지 출력 비활성화
        public void TutorialDisable()
        {
            imageArea.gameObject.SetActive(false);

        }

        // 튜토리얼 이미지 출력 활성화
        public void TutorialEnable()
        {
            imageArea.gameObject.SetActive(true);
            // CallManaul toggles the manual, so this opens it only if it is closed; OnStageOpen
            // closes it beforehand.
            CallManaul();
        }

        // 스테이지 시작시
        public void OnStageOpen()
        {
            manualObject.SetActive(false);
            // 튜토리얼 이미지 출력을 시작한다.(유아이 튜토리얼 이미지)
            if (state == TutorialState.READY)
            {
                imageArea.gameObject.SetActive(true);
                TutorialInit();
            }
            else
            {
                imageArea.gameObject.SetActive(false);
            }
        }

        // 게임 시작시
        public void OnStageStart()
        {
            // Only the manage phase, entered by finishing the ui phase, shows its images when the
            // stage starts.
            if (state == TutorialState.PLAYING_MANAGE)
            {
                TutorialEnable();
            }
        }

        public void OnLanguageChanged()
        {
        }

        /// <summary>
        /// The pause and resume callbacks passed to DelegateInit must match these signatures.
        /// </summary>
        public delegate void OnPause(PAUSECALL caller);

        public delegate void OnResume(PAUSECALL caller);
    }





}
