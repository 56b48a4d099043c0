/*
 * Blocks the speed controls while the Chokhmah boss is set. SetChokhmaBossBase registers
 * OnTryTimePause for the TIMESTOP_PAUSE action and hands the boss's OnTryTimeMultiply to the base
 * class, so both kinds of attempt reach the boss. A pause attempt forwards to the boss and then
 * fades the message group along the curve through the inherited Timer. During a Kether boss,
 * OnShow shows nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameStatusUI
{
    public class ChokhmahPlaySpeedBlockUI : PlaySpeedSettingBlockedUI
    {
        ChokhmahBossBase _chokhmah;
        public ChokhmahBossBase Chokhmah => _chokhmah;
        public AnimationCurve curve;
        public CanvasGroup group;
        public Text textDisplayed;

        public void SetChokhmaBossBase(ChokhmahBossBase chokhmah)
        {
            _chokhmah=chokhmah;
            AddAction(PlaySpeedSettingBlockFunction.TIMESTOP_PAUSE, OnTryTimePause);
            SetTimeMultiplyingAction(chokhmah.OnTryTimeMultiply);
            group.alpha=0f;
        }

        public void OnTryTimePause()
        {
            // The boss is told about the attempt even when OnShow then suppresses the display.
            Chokhmah.OnTryTimePause();
            OnShow();
        }

        public override void OnShow()
        {
            if(SefiraBossManager.Instance.IsKetherBoss())
                return;

            base.OnShow();
        }
        
        public override bool IsFunctionEnabled(PlaySpeedSettingBlockFunction function)
        {
            // Under Kether boss E3 the answer ignores function: it is false at a Qliphoth overload
            // level of 7 or below and true from 8 up. Otherwise only SPEEDMULTIPLIER is reported.
            if(SefiraBossManager.Instance.IsKetherBoss(KetherBossType.E3))
            {
                if(CreatureOverloadManager.instance.GetQliphothOverloadLevel()<=7)
                    return false;

                return true;
            }
                
            return function==PlaySpeedSettingBlockFunction.SPEEDMULTIPLIER;
        }

        public override bool OnTryDisplay(PlaySpeedSettingBlockFunction function)
        {
            // Only SPEEDMULTIPLIER is displayed, whatever the boss state.
            return function==PlaySpeedSettingBlockFunction.SPEEDMULTIPLIER;
        }

        public override void Update()
        {

            if(Timer.started)
            {
                group.alpha=curve.Evaluate(Timer.Rate);
                if(Timer.RunTimer())
                {
                    group.alpha=0f;
                    OnClose();
                }
            }
        }

        public void SetText(string text)
        {
            textDisplayed.text=text;
        }

        public override void OnTryFunction(PlaySpeedSettingBlockFunction function, bool isOnCheck=false)
        {
            // Calls flagged isOnCheck stop here without reaching the base handler; real attempts
            // pass through to it unchanged.
            if(isOnCheck)
                return;

            base.OnTryFunction(function, isOnCheck);
        }
    }
}
