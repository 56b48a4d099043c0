using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Screen effects, facility map drawing, worker looks.</summary>
public class LookTests : GameTest
{
    /// <summary>The first day from the player's Main scene, a new game's, with the creature given in its room.</summary>
    static void StartDay(long creature = 100001)
    {
        NewGame(1, creature);
        Player.Program.Command("scene Main");
        Player.Program.Command("seconds 0.5");
        BeginDay();
    }

    [Fact]
    public void ScreenEffectPlaysItsTimeThenFreesItsSlot()
    {
        StartDay();
        // The scene's effect manager, its blackout fading its overlay in for a second.
        var manager = UIEffectManager.instance;
        var overlay = manager.renderImage[(int)UIEffectType.FADE];
        var anim = overlay.GetComponent<Animator>();

        manager.StartEffect(UIEffectName.Blackout);
        Assert.True(overlay.enabled);
        Assert.True(anim.GetBool("fade"));
        // A second effect of the same kind is refused while the first plays; an int id is no id.
        manager.StartEffect("Blackout");
        manager.StartEffect(0);
        Assert.Contains("Currently Playing Effect FADE", Debug.History);
        Assert.Contains("Not Acceptable Param", Debug.History);

        Player.Program.Command("seconds 1.2");
        Assert.False(overlay.enabled);
        Assert.True(anim.GetBool("Terminal"));
        Assert.False(manager.isUsingAry[(int)UIEffectType.FADE]);
    }

    [Fact]
    public void MainSceneDrawsEveryPassageAndHallwaysRaiseTheAlarm()
    {
        StartDay(100043);
        var views = SefiraMapLayer.instance.GetComponentsInChildren<PassageObject>(true);
        Assert.Equal(MapGraph.instance.GetPassageObjectList().Length, views.Length);
        Assert.Equal(MapGraph.instance.GetPassageObjectList().Count(p => p.GetPassageType() == PassageType.HORIZONTAL), views.OfType<PassageWayObject>().Count());
        var hall = (PassageWayObject)GameObject.Find("SefiraMapLayer/Passage Malkut-hall-left").GetComponent<PassageObject>();
        Assert.Equal(hall.model.position, hall.transform.position);
        Assert.False(hall.EscapeFrame.gameObject.activeSelf);
        Assert.True(hall.LightObjects.activeSelf);

        // Match Girl out (her counter at zero lets her out by her own script) walks to the staff; the agents, sent at her
        // as she nears the hallway, meet her in it: its alarm frame shows in place of its lights.
        var creature = CreatureManager.instance.GetCreatureList().Single();
        creature.SubQliphothCounter();
        for (int i = 0; i < 30 && creature.GetMovableNode().GetCurrentViewPosition().x < -28f; i++) Player.Program.Command("seconds 0.5");
        Player.Program.Command("click Creature " + creature.metaInfo.name);
        for (int i = 1; i <= 5; i++) Player.Program.Command("click SuppressSlotPrefab(Clone)#" + i);
        for (int i = 0; i < 30 && !hall.model.GetEnteredTargets().Any(t => t.GetUnit() == creature); i++) Player.Program.Command("seconds 1");
        Player.Program.Command("frames 1");
        Assert.True(hall.EscapeFrame.gameObject.activeSelf);
        Assert.False(hall.LightObjects.activeSelf);

        // Her blast there suppresses her: the frame goes, the lights come back.
        for (int i = 0; i < 30 && creature.state == CreatureState.ESCAPE; i++) Player.Program.Command("seconds 1");
        Player.Program.Command("frames 1");
        Assert.Equal(CreatureState.SUPPRESSED, creature.state);
        Assert.Contains(hall.model.GetEnteredTargets(), t => t.GetUnit() == creature);
        Assert.False(hall.EscapeFrame.gameObject.activeSelf);
        Assert.True(hall.LightObjects.activeSelf);
    }

    [Fact]
    public void AgentsOfTheDayWearALookFromTheSpriteData()
    {
        StartDay();
        // Each agent's view shows the front hair of its own look, in a hair colour of the data's
        // presets, and the looks drawn differ.
        var shown = new HashSet<Sprite>();
        foreach (var agent in AgentManager.instance.GetAgentList())
        {
            var setter = agent.GetUnit().spriteSetter;
            Assert.NotNull(setter.FrontHairRenderer.sprite);
            Assert.Same(agent.spriteData.FrontHair, setter.FrontHairRenderer.sprite);
            Assert.Contains(WorkerSpriteDataLoader.Loader.colorLoaded, p => p.color == setter.FrontHairRenderer.color);
            shown.Add(setter.FrontHairRenderer.sprite);
        }
        Assert.True(shown.Count > 1);
    }
}
