/*
 * Supplies a boss core creature that combat cannot touch and that plays an overload sound chosen
 * from the boss base's qliphoth level. OnStageStart arms the timer with a random interval, and
 * Update rearms it with a new interval each time it fires. SetBossBase must run before the first
 * sound so that BossBase is available.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ChokhmahCoreScript : CreatureBase
{
    public ChokhmahCoreAnim _animScript;

    private ChokhmahBossBase _bossBase;

    public ChokhmahCoreAnim AnimScript => _animScript;

    public ChokhmahBossBase BossBase => _bossBase;


    // Play sound constantly each every 8 ~ 20 seconds.
    // Produced sound depends of the qliphoth level of abnormality box.
    private MinMax soundFreq = new MinMax(8, 20);
    private UnscaledTimer _soundTimer = new UnscaledTimer();

    private const string soundPrefix = "SefiraBoss/Chokhmah/Chokma_Overload";

    public override void OnViewInit(CreatureUnit unit)
    {
        _animScript = unit.animTarget as ChokhmahCoreAnim;
        AnimScript.SetScript(this);
    }

    public void SetBossBase(ChokhmahBossBase bossBase)
    {
        _bossBase = bossBase;
    }

    public override bool IsSensoredInPassage()
    {
        return false; // not sensor creature: hostile unit won't automatically attack this unit
    }

    public override bool IsSuppressable()
    {
        return false; // can't be suppressed
    }

    public override bool IsAutoSuppressable()
    {
        return false;
    }

    public override bool IsIndirectSuppressable()
    {
        return false;
    }

    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        return false;
    }

    public override bool HasEscapeUI()
    {
        return false;
    }

    public override bool SetHpSlider(Slider slider)
    {
        return false;
    }

    public override bool IsAttackTargetable()
    {
        return false;
    }

    public override void OnStageStart()
    {
        _soundTimer.StartTimer(soundFreq.GetRandomFloat());
    }

    public void Update()
    {
        // The timer is rearmed before the sound plays, so each interval is drawn fresh.
        if (_soundTimer.RunTimer())
        {
            _soundTimer.StartTimer(soundFreq.GetRandomFloat());
            MakeDefaultSound();
        }
    }

    /// <summary>
    /// Levels below 6 are silent; level 6 plays the prefix with suffix 1, and level 8 plays it with
    /// suffix 3.
    /// </summary>
    private void MakeDefaultSound()
    {

        var qliphothLevel = BossBase.ChokhmahQliphothLevel;

        if (qliphothLevel >= 6)
        {
            var num = qliphothLevel - 5;
            string src = soundPrefix + num;
            MakeSound(src);
        }
    }
}
