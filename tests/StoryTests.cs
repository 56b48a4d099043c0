using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J37 credits: the credit scene rolls the credits once its conversation has been read through.</summary>
public class StoryTests : GameTest
{
    static void Boot()
    {
        Runtime.DoLoadScene(Player.Scenes.Boot);
        Runtime.Frame();
    }

    [Fact]
    public void CreditConversationWaitsForAKeyAfterEachLineThenTheCreditsRoll()
    {
        Boot();
        Runtime.DoLoadScene("Credit");
        var scene = Credit.CreditSceneController.Controller;

        // No key: the first line stays on screen.
        Runtime.RunSeconds(5f);
        Assert.True(scene.conversationController.gameObject.activeSelf);
        Assert.False(scene.creditController.gameObject.activeSelf);

        Input.PressKey(KeyCode.Space);
        Runtime.RunSeconds(30f);
        Input.ReleaseKey(KeyCode.Space);
        Runtime.Frame();
        Assert.False(scene.conversationController.gameObject.activeSelf);
        Assert.True(scene.creditController.gameObject.activeSelf);
        Assert.Contains("[StaticData] credit sections: 3", Debug.History);
    }
}
