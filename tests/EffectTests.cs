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
}
