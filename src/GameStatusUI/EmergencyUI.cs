/*
 * Shows a timed emergency alert. Emergency filters each requested level, and GenerateEmergecny
 * turns on the panel, sets the Animator's "Alert" flag, writes the trumpet caption and paints
 * every coloured target and icon. Update polls the timer until OnTimerEnd either replays a queued
 * level or hides the panel. _isPlaying, _currengLevel and _waiting are the shared state: a CHAOS
 * request that arrives mid-alert is held in _waiting, while other levels may replace the running
 * alert at once. The colour and sprite arrays are read at indexes 0 to 3 for LEVEL1, LEVEL2,
 * LEVEL3 and CHAOS, so each needs at least four entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameStatusUI;
using Debug = UnityEngine.Debug;

namespace GameStatusUI
{
    public class EmergencyUI : MonoBehaviour
    {
        /// <summary>
        /// Duration handed to the timer for every level except CHAOS.
        /// </summary>
        const float defaultEffectTime = 20f;

        public GameObject ActiveControl;
        public Animator animator;
        public Text CurrentEmergencyLevelDesc;

        public Image[] EmergencyImage;

        public List<MaskableGraphic> coloredTargets;
		public CanvasGroup canvasGroup;

        public Sprite[] ExclamationMarks;
        public Color[] EmergencyColor;

        bool _isPlaying = false;
        public bool IsPlaying => _isPlaying;

        EmergencyLevel _currengLevel;
        /// <summary>
        /// Holds at most one queued level; OnTimerEnd treats NORMAL here as nothing queued.
        /// </summary>
        EmergencyLevel _waiting;

        UnscaledTimer timer = new UnscaledTimer();

        void GenerateEmergecny(EmergencyLevel level)
        {
            ActiveControl.gameObject.SetActive(true);
            animator.SetBool("Alert", true);
            _currengLevel=level;
            _isPlaying=true;
            // CHAOS starts the timer without the defaultEffectTime argument that the other levels
            // pass.
            if(level==EmergencyLevel.CHAOS)
            {
                timer.StartTimer();
            }
            else
                timer.StartTimer(defaultEffectTime);

            // NORMAL's case assigns nothing, so it would leave white with a null sprite. Only
            // CHAOS tints the icon images; the other levels keep them white.
            Color color = Color.white;
            Color imageColor = Color.white;
            Sprite sprite = null;

            CurrentEmergencyLevelDesc.text=GetTrumpetText((int)level);

            
            Debug.Log(CurrentEmergencyLevelDesc.text);

            switch (level)
            {
                case EmergencyLevel.LEVEL1:
                    color = EmergencyColor[0];
                    sprite=ExclamationMarks[0];
                    break;
                case EmergencyLevel.LEVEL2:
                    color = EmergencyColor[1];
                    sprite=ExclamationMarks[1];
                    break;
                case EmergencyLevel.LEVEL3:
                    color = EmergencyColor[2];
                    sprite=ExclamationMarks[2];
                    break;
                case EmergencyLevel.CHAOS:
                    color = EmergencyColor[3];
                    sprite=ExclamationMarks[3];
                    imageColor=EmergencyColor[3];
                    break;
                case EmergencyLevel.NORMAL:
                    break;
            }            

            foreach(var graphics in coloredTargets)
            {
                graphics.color=color;
            }

            foreach(var images in EmergencyImage)
            {
                images.sprite=sprite;
                images.color=imageColor;
            }

        }
        public void Emergency(EmergencyLevel level)
        {
            if(level==EmergencyLevel.NORMAL)
                return;
            if(IsPlaying)
            {
                if(level==_currengLevel)
                    return;

                if(level==EmergencyLevel.CHAOS)
                {
                    // CHAOS is accepted only while the emergency controller already reports
                    // LEVEL3. During a running alert it is queued rather than shown, so the
                    // current alert runs to the end of its timer first.
                    if(PlayerModel.emergencyController.currentLevel!=EmergencyLevel.LEVEL3)
                        return;

                    _waiting=level;
                }
                else
                {
                    // A non-CHAOS level replaces the running alert at once, restarting its timer,
                    // only when it ranks above the queued level in enum order.
                    if(level>_waiting)
                    {
                        GenerateEmergecny(level);
                    }
                }

            }
            else
            {
                if(level==EmergencyLevel.CHAOS)
                {
                    if(PlayerModel.emergencyController.currentLevel!=EmergencyLevel.LEVEL3)
                    return;
                }

                ActiveControl.gameObject.SetActive(true);
                GenerateEmergecny(level);
                
            }
        }

        /// <summary>
        /// _isPlaying is cleared first, so the replayed Emergency call takes the not-playing branch
        /// and shows the queued level. _waiting is reset only after that call returns.
        /// </summary>
        void OnTimerEnd()
        {
            _isPlaying=false;
            Debug.Log("Timer End");
            _currengLevel=EmergencyLevel.NORMAL;
            if(_waiting!=EmergencyLevel.NORMAL)
            {
                Emergency(_waiting);
                _waiting=EmergencyLevel.NORMAL;
            }
            if(!_isPlaying)
            {
                animator.SetBool("Alert", false);
                ActiveControl.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Example: an int of 2 returns "Second", a line break, then "Trumpet". Any value outside 1
        /// to 4 gives only the line break and "Trumpet".
        /// </summary>
        public string GetTrumpetText(int level)
        {
            string retText=string.Empty;
            if(level==1)
            {
                retText="First";
            }
            else if(level==2)
            {
                retText="Second";
            }
            else if(level==3)
            {
                retText="Third";
            }
            else if(level==4)
            {
                retText="Fourth";
            }

            return retText+Environment.NewLine+"Trumpet";
        }

        void Update()
        {
             // OnTimerEnd runs on the frame RunTimer reports true; nothing else ends an alert.
             if (timer.RunTimer())
            {
                OnTimerEnd();
            }
        }
        
        void Start()
        {
            // The panel stays hidden until the first accepted level arrives.
            ActiveControl.gameObject.SetActive(false);
        }
    }
}
