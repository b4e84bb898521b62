using UnityEngine;
using Xunit;

// Languages at a start: a saved language that ships no table.
public class MediaTests
{
    [Fact]
    public void ASavedLanguageWithoutATableGoesOnWithTheTableOfTheLanguageRestoredTo()
    {
        UiRig.Start();
        PlayerPrefs.SetString("Language", "fr");
        Assert.Equal(Localize.SupportedLanguages.English, Localize.Instance.CurrentLanguage);
        Assert.True(Localize.HasString("play"));
        Assert.Equal("12,500", Localize.FormatInt(12500));
    }
}
