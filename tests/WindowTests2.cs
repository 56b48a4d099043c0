using System.Collections.Generic;
using Assets.Scripts.UI.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J21 creature info, J33 play speed, J36 options: the windows of a running day, part two.</summary>
public class WindowTests2 : GameTest
{
    static CreatureModel StartDay()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(0.5f);
        return CreatureManager.instance.GetCreatureList()[0];
    }

    [Fact]
    public void CreatureRecordSectionsArePaidInLobAndNotesOpenInTurn()
    {
        StartDay();
        // The codex opens the record of a type. (The day's creature has special attacks, whose rows
        // need the damage-slot prefab, which isn't here.)
        var type = CreatureTypeList.instance.GetData(100001);
        var window = CreatureInfoWindow.CreateWindow(type);
        Assert.True(window.IsEnabled);
        Assert.True(CreatureInfoWindow.IsCurrentModelNull());
        var observe = CreatureManager.instance.GetObserveInfo(100001);
        Assert.Same(observe, window.ObserveInfo);

        // The stat section costs what the creature's data says, and is refused when short of LOB.
        var stat = window.statRoot;
        int cost = observe.GetObserveCost(stat.AreaName);
        Assert.True(cost > 0);
        Assert.False(observe.GetObserveState(stat.AreaName));
        MoneyModel.instance.money = cost - 1;
        Assert.False(window.OnTryPurchase(stat));
        MoneyModel.instance.money = cost + 2;
        Assert.True(window.OnTryPurchase(stat));
        Assert.Equal(2, MoneyModel.instance.money);
        Assert.True(observe.GetObserveState(stat.AreaName));
        Assert.False(window.OnTryPurchase(stat));

        // Caretaking notes open in chain order: the second waits for the first.
        var notes = window.caretakingRoot.slots;
        Assert.False(notes[1].OnClick());
        Assert.True(notes[0].OnClick());
        Assert.True(notes[1].OnClick());
        Assert.True(notes[1].IsOpened());
    }

    [Fact]
    public void PlayerPauseAndSpeedFollowTheDayAndAreRefusedWhileAnEventHoldsTheControl()
    {
        StartDay();
        var game = GameManager.currentGameManager;
        var speed = Root<PlaySpeedSettingUI>();
        Assert.Equal(GameState.PLAYING, game.state);

        speed.OnClickSpeed(2);
        Assert.Equal(3f, Time.timeScale);
        speed.OnClickPause();
        Assert.Equal(GameState.PAUSE, game.state);
        Assert.Equal(0f, Time.timeScale);
        // Another caller can't end the player's pause.
        speed.OnResume(PAUSECALL.ROULETTE);
        Assert.Equal(GameState.PAUSE, game.state);
        speed.OnClickPause();
        Assert.Equal(GameState.PLAYING, game.state);
        Assert.Equal(3f, Time.timeScale);

        var holder = new object();
        int refused = -1;
        speed.SetBlockEvent(i => refused = i);
        speed.BlockSetting(holder);
        speed.OnClickPause();
        speed.OnClickSpeed(0);
        Assert.Equal(GameState.PLAYING, game.state);
        Assert.Equal(3f, Time.timeScale);
        Assert.Equal((int)PlaySpeedSettingBlockFunction.SPEEDMULTIPLIER, refused);
        speed.ReleaseSetting(holder);
        speed.OnClickSpeed(0);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ChangingTheLanguageInTheOptionsRewritesTheLinkedTexts()
    {
        StartDay();
        var label = Player.Scenes.Part<LocalizeTextLoadScript>(new GameObject("Canvas").transform, "Label");
        label.id = "angela_name";
        Runtime.Frame();
        Assert.Equal("Angela", label.Text.text);
        try
        {
            OptionUI.Instance.OnSetLanguage("kr");
            Assert.Equal("kr", GlobalGameManager.instance.language);
            Assert.Equal("안젤라", label.Text.text);
        }
        finally
        {
            OptionUI.Instance.OnSetLanguage("en");
        }
        Assert.Equal("Angela", label.Text.text);
    }
}
