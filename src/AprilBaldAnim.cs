/*
 * Drives a Spine skeleton through three stacked idle loops. When the level changes it plays a
 * one-shot change clip, then switches to the new level's loop once changeTimer finishes.
 */
using System;
using UnityEngine;

public class AprilBaldAnim : CreatureAnimScript
{
    public Spine.Unity.SkeletonAnimation spineAnimation;
    Timer changeTimer = new Timer();

    private int curLevel = 1;

    void Start()
    {
        spineAnimation.AnimationName = "Default_Stack1";
        spineAnimation.loop = true;
    }

    void Update()
    {
        // When the timer fires, the loop for curLevel is chosen. Level 2 restarts the timer every
        // time, so it keeps alternating at random between its two variants.
        if(changeTimer.RunTimer())
        {
            switch (curLevel)
            {
                case 0:
                    spineAnimation.AnimationName = "Default_Stack1";
                    spineAnimation.loop = true;
                    break;
                case 1:
                    spineAnimation.AnimationName = "Default_Stack2";
                    spineAnimation.loop = true;
                    break;
                case 2:
                    // Range(0, 2) yields 0 or 1, so each variant has an even chance, and the timer
                    // length matches the chosen variant.
                    if (UnityEngine.Random.Range(0, 2) < 1)
                    {
                        spineAnimation.AnimationName = "Default_Stack3_1";
                        changeTimer.StartTimer(3.167f);
                    }
                    else
                    {
                        spineAnimation.AnimationName = "Default_Stack3_2";
                        changeTimer.StartTimer(2.0f);
                    }
                    spineAnimation.loop = true;
                    break;
                default:
                    break;
            }
        }
    }

    public void SetLevel(int level)
    {
        switch (level)
        {
            case 0:
                // The 3-to-1 clip plays only when dropping from level 2; from any other level the
                // level-0 loop starts at once, with no timer.
                if (curLevel == 2)
                {
                    spineAnimation.AnimationName = "Change_3to1";
                    spineAnimation.loop = false;
                    changeTimer.StartTimer(3.033f);
                }
                else
                {
                    spineAnimation.AnimationName = "Default_Stack1";
                    spineAnimation.loop = true;
                }
                break;
            case 1:
                spineAnimation.AnimationName = "Change_1to2";
                spineAnimation.loop = false;
                // 20/30 × 4 ≈ 2.667 seconds pass before Update swaps to the new level's loop.
                changeTimer.StartTimer(20f / 30f * 4);
                break;
            case 2:
                spineAnimation.AnimationName = "Change_2to3";
                spineAnimation.loop = false;
                changeTimer.StartTimer(20f / 30f * 4);
                break;
        }
        // Any value is stored, but levels outside 0–2 change no animation, here or in Update.
        curLevel = level;
    }
}
