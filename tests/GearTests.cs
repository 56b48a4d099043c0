using System.Linq;
using GlobalBullet;
using UnityEngine;
using Xunit;

/// <summary>Manager bullets: the dead take none (the bullets' firing and count: DayWindowTests; the gear's scripts: GearScriptTests).</summary>
public class GearTests : GameTest
{
    static void StartDay()
    {
        Random.InitState(11);
        Runtime.DoLoadScene(Player.Scenes.Boot);
        GlobalGameManager.instance.ReleaseGame();   // a new game: no creature or agent left from another
        PlayerModel.instance.SetDay(0);
        Player.Program.Command("scene Main");
        Player.Program.Command("seconds 0.5");
        BeginDay();
    }

    /// <summary>Points at a unit's view, as the mouse does, and presses the left button.</summary>
    static void ClickAt(Component view)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(view.transform.position);
        Player.Program.Command(System.FormattableString.Invariant($"mouse {screen.x} {screen.y}"));
        Player.Program.Command("key Mouse0");
    }

    [Fact]
    public void TheExecutionBulletKillsAnAgentAndTheDeadTakeNoBullet()
    {
        StartDay();
        var agent = AgentManager.instance.GetAgentList()[0];
        var view = UnityEngine.Object.FindObjectsOfType<AgentUnit>().Single(u => u.model == agent);
        Player.Program.Command("click BulletEXCUTE");
        ClickAt(view);
        Assert.True(agent.IsDead());
        ClickAt(view);
        Assert.Contains("[Bullet] EXCUTE refused for " + agent.GetUnitName() + ", 9 left", Debug.History);
        Assert.Equal(9, GlobalBulletWindow.CurrentWindow.remainBullet);
    }
}
