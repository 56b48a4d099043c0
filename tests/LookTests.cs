using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J41 screen effects, J42 facility map drawing, J43 worker looks.</summary>
public class LookTests : GameTest
{
    static void StartDay()
    {
        Random.InitState(11);
        Runtime.DoLoadScene(Player.Scenes.Boot);
        GlobalGameManager.instance.ReleaseGame();   // a new game: no creature or agent left from another
        PlayerModel.instance.SetDay(0);
        Runtime.DoLoadScene("Main");
        Runtime.RunSeconds(0.5f);
        BeginDay();
    }

    [Fact]
    public void ScreenEffectPlaysItsTimeThenFreesItsSlot()
    {
        StartDay();
        // The effect manager as its scene holds it: a siren, the overlays and one fade module.
        var go = new GameObject("UIEffectManager");
        go.SetActive(false);
        var manager = go.AddComponent<UIEffectManager>();
        manager.Siren = new GameObject("Siren");
        manager.Siren.AddComponent<Image>();
        var overlay = new GameObject("Overlay").AddComponent<Image>();
        var anim = overlay.gameObject.AddComponent<Animator>();
        manager.renderImage = new List<Image> { overlay, overlay, overlay };
        manager.modules = new List<ScreenEffectModule> { new ScreenEffectModule { name = "Blackout", id = UIEffectName.Blackout, effectType = UIEffectType.FADE, defaultDisplayTime = 1f, hasAnim = true, SpriteSrc = "Sprites/Black" } };
        go.SetActive(true);
        Runtime.Frame();

        manager.StartEffect(UIEffectName.Blackout);
        Assert.True(overlay.enabled);
        Assert.True(anim.GetBool("fade"));
        // A second effect of the same kind is refused while the first plays; an int id is no id.
        manager.StartEffect("Blackout");
        manager.StartEffect(0);
        Assert.Contains("Currently Playing Effect FADE", Debug.History);
        Assert.Contains("Not Acceptable Param", Debug.History);

        Runtime.RunSeconds(1.2f);
        Assert.False(overlay.enabled);
        Assert.True(anim.GetBool("Terminal"));
        Assert.False(manager.isUsingAry[(int)UIEffectType.FADE]);
    }

    [Fact]
    public void MainSceneDrawsEveryPassageAndHallwaysRaiseTheAlarm()
    {
        StartDay();
        var views = SefiraMapLayer.instance.GetComponentsInChildren<PassageObject>(true);
        Assert.Equal(MapGraph.instance.GetPassageObjectList().Length, views.Length);
        Assert.Equal(MapGraph.instance.GetPassageObjectList().Count(p => p.GetPassageType() == PassageType.HORIZONTAL), views.OfType<PassageWayObject>().Count());
        var hall = views.OfType<PassageWayObject>().First();
        Assert.Equal(hall.model.position, hall.transform.position);

        // A hallway as its prefab holds it, with an alarm frame and lights; an escaped creature walks in.
        var go = new GameObject("Hall");
        go.SetActive(false);
        var way = go.AddComponent<PassageWayObject>();
        way.EscapeFrame = new GameObject("Frame").AddComponent<SpriteRenderer>();
        way.EscapeFrame.transform.SetParent(go.transform);
        way.EscapeFrame.gameObject.SetActive(false);
        way.LightObjects = new GameObject("Lights");
        way.Init(hall.model);
        go.SetActive(true);
        Runtime.Frame();
        Assert.False(way.EscapeFrame.gameObject.activeSelf);
        var creature = CreatureManager.instance.GetCreatureList()[0];
        creature.state = CreatureState.ESCAPE;
        creature.GetMovableNode().SetCurrentNode(hall.model.GetNodeList()[0]);
        Runtime.Frame();
        Assert.True(way.EscapeFrame.gameObject.activeSelf);
        Assert.False(way.LightObjects.activeSelf);
    }

    [Fact]
    public void AgentsOfTheDayWearALookFromTheSpriteData()
    {
        Random.InitState(7);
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
