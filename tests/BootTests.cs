using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The boot scene loads the static data and the map, once.</summary>
public class BootTests : GameTest
{
    [Fact]
    public void BootSceneLoadsStaticDataAndMapOnce()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Assert.Equal(8, SkillTypeList.instance.GetList().Length);
        Assert.Equal("Cleaning", SkillTypeList.instance.GetData(2).calledName);
        Assert.Equal(96, MapGraph.instance.GetPassageObjectList().Length);
        Assert.Contains("[StaticData] skills: 8", Debug.History);
        Assert.Contains(Debug.History, l => l.StartsWith("[Map] nodes: 228"));

        // The intro scene comes again after an ending: its second boot object removes itself.
        int loads = Debug.History.Count(l => l.StartsWith("[Map]"));
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
        Assert.Equal(loads, Debug.History.Count(l => l.StartsWith("[Map]")));
        Assert.Single(Object.FindObjectsOfType<StartSceneRoot>());
    }
}
