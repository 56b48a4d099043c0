/*
 * Blocks the time-stop control during the Binah fight's third phase. SetBinah registers
 * OnTryTimeStop for the TIMESTOP_PAUSE action. A time-stop attempt in phase P3 shows a random
 * caption from SetText, plays the clip, and fades the group along the curve until the inherited
 * Timer finishes and OnClose runs. SetBinah must be called first, since binah is read in every
 * check.
 */
using System;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Random = System.Random;
using UnityEngine;
using UnityEngine.UI;

namespace GameStatusUI
{
    public class BinahPlaySpeedBlockUI : PlaySpeedSettingBlockedUI
    {
        public AnimationCurve curve;
        public CanvasGroup group;
        public Text textDisplayed;
        public AudioClip clip;

        BinahCoreScript binah;

        List<string> textList = new List<string>();

        public void SetBinah(BinahCoreScript binah)
        {
            this.binah = binah;
            // Kept invisible until OnShow's fade begins.
            group.alpha = 0f;
            AddAction(PlaySpeedSettingBlockFunction.TIMESTOP_PAUSE, OnTryTimeStop);
        }    

        public void OnTryTimeStop()
        {
            if(binah.Phase!=BinahBoss.BinahPhase.P3)
                return;

            OnShow();
        }

        public override void OnShow()
        {
            base.OnShow();

            // Range(int, int) excludes its upper bound, so the index falls between 0 and Count-1.
            // SetText must already have supplied at least one string.
            textDisplayed.text= textList[UnityEngine.Random.Range(0,textList.Count)];

            GlobalAudioManager.instance.PlayLocalClip(clip);
        }

        public void SetText(params string[] texts)
        {
            textList.Clear();

            foreach(var text in texts)
                textList.Add(text);
        }

        public override void Update()
        {
            if(Timer.started)
            {
                // Alpha follows the curve at Timer.Rate each frame and is forced to 0 when the
                // timer ends, so the group ends fully hidden.
                group.alpha=curve.Evaluate(Timer.Rate);
            
                if(Timer.RunTimer())
                {
                    group.alpha=0f;
                    OnClose();
                }
            }
        }

        public override bool IsFunctionEnabled(PlaySpeedSettingBlockFunction function)
        {
            // Returns true only for TIMESTOP while in P3; every other function, and any call
            // outside P3, gets false.
            return function==PlaySpeedSettingBlockFunction.TIMESTOP&&binah.Phase==BinahBoss.BinahPhase.P3;
        }
    }
}
