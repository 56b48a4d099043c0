using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J39: texts by id in the current language, and fonts by language.</summary>
public class LocalizeTests : GameTest
{
    [Fact]
    public void TextsLoadFromTheLanguageFilesWithFallbackMarkers()
    {
        new LocalizeTextDataLoader("en").LoadLocalizeTextData();
        var texts = LocalizeTextDataModel.instance;
        Assert.Equal("Angela", texts.GetText("angela_name"));
        Assert.Equal(LocalizeTextDataModel.Failed, texts.GetText("no_such_id"));
        Assert.Equal(" ", texts.GetText(""));
        Assert.Equal(string.Empty, texts.GetTextAppendFailEmpty("no", "such"));

        // A language with no files of its own falls back to the English files.
        new LocalizeTextDataLoader("xx").LoadLocalizeTextData();
        Assert.Equal("Angela", LocalizeTextDataModel.instance.GetText("angela_name"));
    }

    [Fact]
    public void FontsLoadPerLanguageAndFontSetterAppliesOnlyForKorean()
    {
        var manager = Root<GlobalGameManager>();
        new ExternalFontDataLoader().Load();
        Assert.Equal("Arial", manager.GetLanguageFont("en").GetFont(FontType.SUBTITLE).fontName);

        var go = new GameObject("label");
        go.SetActive(false);
        var text = go.AddComponent<Text>();
        var setter = go.AddComponent<FontSetter>();
        setter.font = new Font("Korean");
        go.SetActive(true);
        Runtime.Frame();
        Assert.NotSame(setter.font, text.font);

        manager.language = "kr";
        var go2 = Object.Instantiate(go);
        Runtime.Frame();
        Assert.Equal("Korean", go2.GetComponent<Text>().font.name);
    }
}
