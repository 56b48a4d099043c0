using Xunit;

/// <summary>Texts by id in the current language (the fonts by language: DayWindowTests' options).</summary>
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
}
