/*
 * Acts as the stage-start hub for the status widgets. Awake publishes the instance through the
 * static Window. OnEnable hides the log, speed setting, energy and Sefira conversation widgets and
 * subscribes to the OnStageStart notice; OnNotice turns them back on and passes the stage start to
 * the energy and scene controllers. OnDisable removes the subscription so a disabled instance is
 * not notified.
 */
using System;
using System.Runtime.Remoting.Messaging;
using UnityEngine;

namespace GameStatusUI
{
    public class GameStatusUI : MonoBehaviour, IObserver
    {
        /// <summary>
        /// Window returns whichever instance ran Awake last.
        /// </summary>
        static GameStatusUI _window;
        public static GameStatusUI Window => _window;

        public GameObject ActiveControl;
        public EmergencyUI emergencyController;
        public GameSceneController sceneController;
        public EnergyController energyContorller;
        public PlaySpeedSettingUI playSpeedSetting;
        public SystemLogScript logController;
        public AngelaConversationUI conversationController;

        public SefiraConversationController sefiraConversationController;

        void Awake()
        {
            _window=this;
        }

        /// <summary>
        /// The int is cast straight to EmergencyLevel, so it must match one of that enum's values.
        /// </summary>
        public void EmergencyActivate(int level)
        {
            emergencyController.Emergency((EmergencyLevel)level);
        }
        
        void Update()
        {

        }

        void OnEnable()
        {
            logController.gameObject.SetActive(false);
            playSpeedSetting.gameObject.SetActive(false);
            energyContorller.ActiveControl.SetActive(false);

            sefiraConversationController.gameObject.SetActive(false);

            Notice.instance.Observe(NoticeName.OnStageStart, this);
        }

        void OnDisable()
        {
            Notice.instance.Remove(NoticeName.OnStageStart, this);
        }


        public void OnNotice(string notice, params object[] param)
        {
            if (notice == NoticeName.OnStageStart)
            {
                logController.gameObject.SetActive(true);
                energyContorller.OnStageStart();
                energyContorller.ActiveControl.SetActive(true);
                playSpeedSetting.gameObject.SetActive(true);
                sefiraConversationController.gameObject.SetActive(true);
                // Runs last: it clears the end-of-day flags and reloads the day labels for the new
                // stage.
                sceneController.OnStageStart();
            }
        }
    }
}
