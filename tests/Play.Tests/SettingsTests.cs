using Play;
using Xunit;

// Config (the settings file) and Localization, which reads its language from Config.
[Collection("state")]
public class SettingsTests : IDisposable
{
    static string K(int id) => StringTable.ok(id);

    public SettingsTests() { Reset(); }

    public void Dispose() { Reset(); }

    static void Reset()
    {
        Config.Data.Clear();
        Config.Default.Clear();
        if (File.Exists(Config.GetConfigFilePath())) File.Delete(Config.GetConfigFilePath());
        Localization.Languages.Clear();
        Localization.Translations.Clear();
        Localization.CurrentLanguage = null;
    }

    static void Restart()
    {
        Config.Data.Clear();
        Config.Default.Clear();
        Config.Initialize();
    }

    [Fact]
    public void SettingsFile_ReadsBackItsFirstKey()
    {
        Config.Initialize();
        Config.Set("a", "1");
        Restart();

        // The key/value and line separators are hidden strings; the stand-in gives 10-digit tokens.
        // Initialize cuts the value at index + 1 (one character for the real separator), so it keeps
        // the token's last nine digits, and the line token, being no line break, stays at its end.
        Assert.True(Config.IsSet("a"));
        Assert.Equal(K(1857400600).Substring(1) + "1" + K(1857401509), Config.Get("a"));

        // With more than one key the stand-in writes the file as a single line: the first key reads
        // back and the others fold into its value.
        Config.Set("b", "2");
        Restart();
        Assert.True(Config.IsSet("a"));
        Assert.False(Config.IsSet("b"));
        Assert.Contains("b" + K(1857400600) + "2", Config.Get("a"));
    }

    [Fact]
    public void Set_OneArgumentAndUnsetAreSaved()
    {
        Config.Initialize();
        Config.Set("key");
        Assert.Equal(string.Empty, Config.Get("key"));
        Assert.Equal("key" + K(1857400600) + K(1857401509), File.ReadAllText(Config.GetConfigFilePath()));

        // The third argument removes another key (Games swaps the last and the installed path).
        Config.Set("other", "v", "key");
        Assert.False(Config.IsSet("key"));
        Config.Set("key", "w");
        Config.Unset("other");
        Assert.Equal("key" + K(1857400600) + "w" + K(1857401509), File.ReadAllText(Config.GetConfigFilePath()));
    }

    [Fact]
    public void Settings_DefaultUntilSet_NameWithoutDefaultIgnored()
    {
        Config.Initialize();
        string name = K(1857401605);
        Assert.Equal(K(1857401661), Config.GetSetting(name));

        Config.SetSetting(name, "x");
        Assert.Equal("x", Config.GetSetting(name));
        Assert.Equal("x", Config.Get(K(1857401484) + name));

        Config.SetSetting("none", "y");
        Assert.False(Config.IsSet(K(1857401484) + "none"));
        Assert.Equal(K(1857401533), Config.GetSetting("none"));
    }

    [Fact]
    public void Localization_SavedLanguageIsLoaded()
    {
        Config.Set(K(1857392072), K(1857392001));
        Localization.Initialize();

        Assert.Equal(K(1857392001), Localization.CurrentLanguage);
        Assert.Equal(K(1857395612), Localization.Translate(K(1857394809), null));
    }

    // A missing setting, or one holding a display name rather than a code, falls to the system's
    // language. The stand-in's language codes are 10-digit tokens that no system language equals,
    // so here the system step always ends in the default (the first entry's code and its texts).
    [Theory]
    [InlineData(null)]
    [InlineData(1857392017)]
    public void Localization_WithoutAValidSavedCode_TakesTheDefault(int? saved)
    {
        if (saved.HasValue) Config.Set(K(1857392072), K(saved.Value));
        Localization.Initialize();

        Assert.Equal(K(1857389166), Localization.CurrentLanguage);
        Assert.Equal(K(1857373891), Localization.Translate(K(1857394809), null));
    }

    [Fact]
    public void Translate_FillsNumberedPlaceholders_BracketsUnknownKey()
    {
        string p = K(1857390250);
        Localization.Translations["k"] = p + "2 then " + p + "1, " + p + "3";

        Assert.Equal("b then a, " + p + "3", Localization.Translate("k", new[] { "a", "b" }));
        Assert.Equal(K(1857332347) + "nope" + K(1857332323), Localization.Translate("nope", null));
    }

    [Fact]
    public void Languages_NamesIndexesAndPositionsAgree()
    {
        Localization.Initialize();
        List<string> names = Localization.GetLanguageNames();

        Assert.Equal(4, names.Count);
        for (int i = 0; i < names.Count; i++)
        {
            Assert.Equal(names[i], Localization.GetLanguageAt(i, true));
            Assert.Equal(i, Localization.IndexOfLanguage(names[i]));
            Assert.Equal(i, Localization.IndexOfLanguage(Localization.GetLanguageAt(i, false)));
        }
        Assert.Equal(K(1857389166), Localization.GetLanguageAt(0, false));
        Assert.Equal(string.Empty, Localization.GetLanguageAt(4, true));
        Assert.Equal(-1, Localization.IndexOfLanguage("none"));
    }
}
