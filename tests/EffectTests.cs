using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J15 animation events, J18 controlled states (Sakura, ViscusSnake), J23 ordeal creatures' views, J30 bullet effects, J43 death and effect prefabs.</summary>
public class EffectTests : GameTest
{
    /// <summary>The first day from the player's Main scene, its escapable creature run by the script named.</summary>
    static CreatureModel StartDayWith(string script)
    {
        Random.InitState(3);
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        GlobalGameManager.instance.ReleaseGame();
        GlobalGameManager.instance.InitStoryMode();
        CreatureTypeList.instance.GetData(100002).script = script;
        CreatureManager.instance.AddCreature(100001, CreatureManager.instance.GetFreeRoom(null));
        Random.InitState(3);
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(0.5f);
        return CreatureManager.instance.FindCreature(100002);
    }

    [Fact]
    public void TheJacketsTransformClipEndsItsStandStillAndItRoams()
    {
        var creature = StartDayWith("StraitJacket");
        Assert.IsType<StraitJacket>(creature.script);
        creature.script.ActivateQliphothCounter();
        var start = creature.GetMovableNode().GetCurrentViewPosition();
        Runtime.RunSeconds(1.5f);
        Assert.True(creature.IsEscaped());
        Assert.Equal(start, creature.GetMovableNode().GetCurrentViewPosition());   // still transforming
        Runtime.RunSeconds(3f);
        Assert.NotEqual(start, creature.GetMovableNode().GetCurrentViewPosition());
    }

    [Fact]
    public void TheLuredWorkersArriveOneIsEatenAndTheOthersComeBackHurt()
    {
        var creature = StartDayWith("Sakura");
        creature.SetQliphothCounter(0);
        var lured = WorkerManager.instance.GetWorkerList().Where(w => w.unconAction is Uncontrollable_Sakura).ToList();
        Assert.True(lured.Count > 1);
        Assert.All(lured, w => Assert.True(w.CannotControll()));
        for (int i = 0; i < 60 * 60 && (lured.Any(w => w.unconAction != null) || !lured.Any(w => w.IsDead())); i++) Runtime.Frame();

        // The first to arrive is eaten as its animation kills it; the others are let go, their minds hurt.
        var eaten = Assert.Single(lured, w => w.GetWorkerUnit().animChanger.animator.runtimeAnimatorController.name == "SakuraAgentDead");
        Assert.True(eaten.IsDead());
        Assert.All(lured.Where(w => w != eaten), w => { Assert.Null(w.unconAction); Assert.True(w.mental < w.maxMental); });
        Assert.Contains(lured, w => w != eaten && !w.CannotControll());
        Runtime.RunSeconds(4f);
        Assert.Equal(creature.metaInfo.qliphothMax, creature.qliphothCounter);   // the sacrifice's end resets the tree
    }
}
