/*
 * Chokhmah's core suppression: the Chokhmah core stands in the department's centre, out of reach,
 * and time may not be hurried: the play-speed multipliers are refused, and each time the player
 * stops time the qliphoth overload gauge fills by one work's worth. The panel of the play-speed
 * control says so (ChokhmahPlaySpeedBlockUI). Once cleared the core closes over _closeTimer
 * (closeTime seconds, unscaled) before the suppression ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChokhmahBossBase : SefiraBossBase
{
    public const float closeTime = 3f;

    public UnscaledTimer _closeTimer = new UnscaledTimer();

    private ChokhmahCoreScript _core;
    private GameStatusUI.ChokhmahPlaySpeedBlockUI _blockUI;

    public ChokhmahBossBase() : base(SefiraEnum.CHOKHMAH)
    {
        _closeTimer.autoStop = false;
    }

    public int ChokhmahQliphothLevel
    {
        get { return QliphothOverloadLevel; }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        Dictionary<string, DefenseInfo> defense = new Dictionary<string, DefenseInfo>();
        defense.Add("1", MakeDefense(0f));
        _core = MakeCore("ChokhmahCoreScript", "ChokhmahCore", 1000, 0f, defense, Sefira.sefiraPassage.centerNode).script as ChokhmahCoreScript;
        _core.SetBossBase(this);
        _core.OnStageStart();

        CanvasGroup group;
        Text text;
        _blockUI = MakeBlockUI<GameStatusUI.ChokhmahPlaySpeedBlockUI>(out group, out text);
        if (_blockUI != null)
        {
            _blockUI.group = group;
            _blockUI.textDisplayed = text;
            _blockUI.curve = BlockUICurve;
            _blockUI.SetChokhmaBossBase(this);
        }
    }

    public override void Update()
    {
        if (_core != null)
        {
            _core.Update();
        }
        if (_closeTimer.started)
        {
            _closeTimer.RunTimer();
        }
    }

    /// <summary>
    /// The player tried a play-speed multiplier: refused.
    /// </summary>
    public void OnTryTimeMultiply()
    {
        ShowBlockText(0);
    }

    /// <summary>
    /// The player stopped time: the overload gauge fills by one.
    /// </summary>
    public void OnTryTimePause()
    {
        CreatureOverloadManager.instance.AddOverloadGague();
        ShowBlockText(1);
    }

    private void ShowBlockText(int index)
    {
        string desc;
        if (_blockUI != null && SefiraBossManager.Instance.TryGetBossDesc(sefiraEnum, SefiraBossDescType.BATTLE, index, out desc))
        {
            _blockUI.SetText(desc);
        }
    }

    public override void OnCleared()
    {
        base.OnCleared();
        _closeTimer.StartTimer(closeTime);
    }

    public override bool IsReadyToClose()
    {
        return _closeTimer.started && _closeTimer.elapsed >= _closeTimer.maxTime;
    }

    public override void OnStageRelease()
    {
        if (_blockUI != null)
        {
            Object.Destroy(_blockUI.gameObject);
            _blockUI = null;
        }
        _closeTimer.StopTimer();
        _core = null;
        base.OnStageRelease();
    }
}
