/*
 * Runs the credits scene: the conversation shows first, and when it ends the credits take over.
 * The credit side calls back here to change play speed and to leave the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Credit
{
    public class CreditSceneController : MonoBehaviour
    {
        public static CreditSceneController Controller { get; private set; }
        void Awake()
        {
            Controller = this;
        }

        [Header("Control Scripts")]
        public CreditController creditController;
        public CreditConversationController conversationController;

        void Start()
        {
            creditController.gameObject.SetActive(false);
            conversationController.gameObject.SetActive(true);

            // The queue is filled before the first fade starts.
            conversationController.Init();
            conversationController.StartConversation();
        }



        
        // Update is called once per frame
        void Update()
        {
        }


        private bool _conv_activated = false;
        void LateUpdate()
        {
            _conv_activated = true;
        }
        public void OnEndConversation()
        {
            conversationController.gameObject.SetActive(false);
            creditController.gameObject.SetActive(true);
        }

        /// <summary>
        /// At scale 2 the fixed step grows to 0.03, so FixedUpdate runs about 67 times per real
        /// second instead of 100; at normal speed it runs 50 times.
        /// </summary>
        private void SetPlaySpeed(float value = 1f)
        {
            Time.timeScale = value;
            if(value == 2f)
            {
                Time.fixedDeltaTime = 0.03f;
            }
            else
            {
                Time.fixedDeltaTime = 0.02f;
            }
        }

        public void SetNormalSpeed()
        {
            SetPlaySpeed(1f);
        }

        public void SetFastSpeed()
        {
            SetPlaySpeed(2f);
        }


        public void EndCreditScene()
        {
            // The loading scene name is set on the global manager before the title scene is
            // loaded.
            GlobalGameManager.instance.loadingScene = "CreditLoadingScene";
            GlobalGameManager.instance.loadingScreen.LoadScene("AlterTitleScene");
        }
    }
}
