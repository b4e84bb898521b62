using System;
using System.IO;
using UnityEngine;
using Xunit;

// Text and languages: the language choice and table, labels with %token% values, fonts from the build configuration.
public class TextTests
{
    [Fact]
    public void LabelShowsItsTableTextWithTokensAndTheConfiguredFont()
    {
        UiRig.Start();
        CCFont outline = new CCFont { name = "outline" };
        Engine.RegisterResource("fonts/outline", outline);
        UiRig.Make("FontMapper", null, typeof(FontMapper));
        UiRig.Make("FishVsCrabFormatter", null, typeof(FishVsCrabFormatter));
        Engine.RunFrames(1);

        Wallet.Instance.InGameCoins = 12500;
        LocalizeText label = UiRig.Drawn("Shells", null, typeof(LocalizeText)).GetComponent<LocalizeText>();
        label.textID = "shellcounter";
        label.fontID = FontMapper.FontID.outline;
        Engine.RunFrames(1);

        Assert.Equal("12,500", label.Text);
        Assert.Same(outline, label.Font);

        label.SetTextID("GreenSeasDesc");
        Assert.Equal("Fish can't be upgraded. Score 1.25x.", label.Text);
        // A stock string, merged under the shipped table.
        label.SetTextID("tryagain");
        Assert.Equal("Try Again", label.Text);
    }

    [Fact]
    public void SavedLanguageWinsAndAMissingTableKeepsTheLanguageInUse()
    {
        UiRig.Start();
        // No saved choice: the system language, which off Windows is none, so English.
        Assert.Equal(Localize.SupportedLanguages.English, Localize.Instance.CurrentLanguage);
        Assert.Equal("Grouper II", Localize.GetString("Grouper2Name"));
        Assert.Equal("Yellow Tang", Localize.GetString("ri_yellowtang"));

        PlayerPrefs.SetString("Language", "fr");
        Assert.Equal(Localize.SupportedLanguages.French, Localize.Instance.GetSystemLanguage());
        // No French table ships: the choice is undone and the English table stays.
        Localize.Instance.CurrentLanguage = Localize.SupportedLanguages.French;
        Assert.Equal(Localize.SupportedLanguages.English, Localize.Instance.CurrentLanguage);
        Assert.Equal("en", PlayerPrefs.GetString("Language"));
        Assert.Equal("Play", Localize.GetString("play"));
    }

    [Fact]
    public void TokensNextToEachOtherAreAllFilled()
    {
        UiRig.Start();
        StringFormatter.ParseString parser = (ref string key) => key == "%a%" ? "1" : key == "%b%" ? "22" : null;
        Assert.Equal("122 of 100%", StringFormatter.Instance.FormatString("%a%%b% of 100%%", parser));
    }
}
