/*
 * Drives the settings menu and the screens next to it from level 0 or the main menu, and checks
 * both the text read back through Screen and the controller state behind it. Mute and language are
 * checked again after Restart, and the font version after StartWith, to show that these choices
 * outlive a launch. The two font tests write their own settings and font files under DataPath.
 * They then point the next launch at them, so StartWith's order matters: quit, start level 0, set
 * the URL, then run frames. Tests that change statics, the platform or the console output put them
 * back in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Settings, languages, credits, web pages and services, clicked from the menus as the player does.
public class SettingsTests : GameTest
{
    /// <summary>
    /// Collects the clip names recorded as played by every AudioSource in the scene right now.
    /// Comparing the length before and after an action shows whether anything sounded. Sources that
    /// are gone by the second call no longer add their entries.
    /// </summary>
    static string[] Heard()
    {
        return UnityEngine.Object.FindObjectsOfType<AudioSource>().SelectMany(s => s.played).ToArray();
    }

    [Fact]
    public void SoundsAndMuteShowOneStateThatSurvivesARestart()
    {
        ToMainMenu();
        Click("Settings");
        // One click on Sounds from its default turns sound off and also shows Mute as on, so the
        // two buttons display one shared state.
        Click("Sounds");
        Assert.Contains("Sounds/Value: Off", Screen());
        Assert.Contains("Mute[on]", Screen());

        // The mute flag is read after a Restart to show that it was kept across launches, not only
        // held in memory.
        Restart();
        Click("Settings");
        Assert.True(GameController.Instance.IsMute());
        Assert.Contains("Sounds/Value: Off", Screen());
        Click("Sounds");
        Assert.Contains("Sounds/Value: On", Screen());
        // Mute right after Sounds turns sound off again, because both buttons flip the same flag
        // and the last click decides.
        Click("Mute");
        Assert.True(GameController.Instance.IsMute());
        Assert.Contains("Sounds/Value: Off", Screen());
    }

    [Fact]
    public void MuteSilencesMenuAndMiniGameSoundsUntilUnmuted()
    {
        ToMainMenu();
        Click("Mute");
        Assert.Contains("Mute[on]", Screen());
        // With mute set from the main menu, this count is the baseline. Opening Pancake, the
        // tutorial and a toss must then add no played clips at all.
        int heard = Heard().Length;
        Click("Pancake");
        Run(2);
        Click("Start");
        DismissTutorials();
        Run(3);
        // Alpha0 is a debug toss key, which gives the game a reason to play a sound.
        Input.PressKey(KeyCode.Alpha0);
        Run(3);
        Assert.Equal(heard, Heard().Length);

        // Unmuting from the pause screen must reach the running game: after the next toss, both
        // the button click and an in-air clip are recorded.
        Click("Pause");
        Click("Mute");
        Click("Resume");
        Input.PressKey(KeyCode.Alpha0);
        Run(3);
        Assert.Contains("ButtonClick", Heard());
        Assert.Contains(Heard(), clip => clip.Contains("InAir"));
    }

    [Fact]
    public void HintsToggleIsHiddenTheFirstTimeAGameIsPlayed()
    {
        ToMainMenu();
        Click("Pancake");
        Run(2);
        // On the first visit to a game the hints toggle is inactive. It is shown only on the intro
        // after PlayAgain, and its 'Enable hints' label turns into 'Disable hints' once tutorials
        // are on.
        Assert.False(Find("Hints").activeSelf);

        PlayToResults(100, 0);
        Click("PlayAgain");
        Run(2);
        Assert.Contains("Hints/Label: Enable hints", Screen());
        Click("Hints");
        Assert.True(GameController.Instance.IsTutorialEnabled());
        Assert.Contains("Hints/Label: Disable hints", Screen());
    }

    [Fact]
    public void SpanishRelabelsTheScreensReloadsToLanguagesAndSurvivesARestart()
    {
        ToMainMenu();
        Click("Settings");
        Click("Language");
        Click("Spanish");
        // Choosing Spanish lands in the languages state on level 1, not back in settings. The
        // second of frames lets that load finish before the toggles and labels are read.
        Run(1);
        Assert.Equal(GameState.State_Languages, State);
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(Find("Spanish").GetComponent<Toggle>().isOn);
        Assert.False(Find("English").GetComponent<Toggle>().isOn);
        Assert.Contains("Back/Label: Atrás", Screen());

        Click("Back");
        Assert.Contains("Settings/Sounds/Label: Sonidos", Screen());
        Assert.Contains("Language/Value: Español", Screen());
        // The logo sprite is swapped for a Spanish one, not just the texts.
        Assert.Equal("WBB_FFA_Logo_2004x586_es", Find("Logo").GetComponent<Image>().sprite.name);
        Click("Back");
        Assert.Contains("PlayAll/Label: Jugar todos", Screen());
        Assert.Contains("SystemButtons/Settings/Label: Ajustes", Screen());
        Assert.Contains("SystemButtons/Mute/Label: Sonidos", Screen());

        // After Restart the title and story are clicked through again, and the main menu must come
        // up in Spanish without choosing the language anew.
        Restart();
        Click("TapToStart");
        Click("StoryButton1");
        Click("StoryButton2");
        Run(2);
        Assert.Contains("Multiplayer/Label: Jugar con amigos", Screen());
        Assert.Contains("Pancake/Label: Panqueques", Screen());
        Assert.Contains("Shop/Label: Tienda", Screen());
        Click("Settings");
        Click("Language");
        Click("English");
        Run(1);
        Assert.Contains("Back/Label: Back", Screen());
    }

    [Fact]
    public void CreditsShowTheTeam()
    {
        ToMainMenu();
        Click("Settings");
        // Back from Credits returns to Settings, not to the main menu.
        Click("Credits");
        Assert.Equal(GameState.State_Credits, State);
        Assert.Contains("Credits/Producer: Producer", Screen());
        Assert.Contains("Credits/ArtDirector: Art Director", Screen());
        Click("Back");
        Assert.Equal(GameState.State_Settings, State);
    }

    [Fact]
    public void PageButtonsOpenTheWebViewAndTheStore()
    {
        // On level 0 the terms popup is still up, and its Terms of Use link opens the web view
        // before Accept. Privacy Policy is opened later from Settings on the same UniWebView
        // object, so hiding and showing are checked on one instance.
        StartLevel(0);
        Click("TermsOfUse");
        UniWebView webView = UnityEngine.Object.FindObjectOfType<UniWebView>();
        Assert.True(webView.Visible);
        Assert.EndsWith("termsofuse.html", webView.CurrentUrl);
        Click("CloseWebview");
        Assert.False(webView.Visible);
        Click("Accept");

        Click("Settings");
        Click("PrivacyPolicy");
        Assert.True(webView.Visible);
        Assert.EndsWith("privacy.html", webView.CurrentUrl);
        Click("CloseWebview");
        Assert.False(webView.Visible);

        // The store button reports its open-URL request on standard output. Console output is
        // therefore captured in a StringWriter around the click and restored in finally, even if
        // the click throws.
        StringWriter output = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(output);
        try { Click("GooglePlay"); } finally { Console.SetOut(stdout); }
        Assert.StartsWith("OpenURL https://play.google.com/", output.ToString());
    }

    [Fact]
    public void ServiceButtonsAskUpsightAndGameCenterOnIPhoneUnlessDisabled()
    {
        // The placement and Game Center request lists are statics, so they are cleared first to
        // hold only this test's clicks.
        Upsight.Sdk.RequestedPlacements.Clear();
        GameCenter.Requests.Clear();
        // The platform is set to iPhone for this test and restored in finally, so later tests run
        // on the platform they started with.
        RuntimePlatform platform = Application.platform;
        Application.platform = RuntimePlatform.IPhonePlayer;
        try
        {
            StartLevel(0);
            Click("Accept");
            Click("Settings");
            Click("MoreGames");
            Click("Achievements");
            Click("LeaderBoard");
            // MoreGames asks for one placement, and Achievements and LeaderBoard each ask for the
            // same second one. That gives three placements but only two Game Center calls.
            Assert.Equal(new[] { "game_morecn", "game_gamecenter", "game_gamecenter" }, Upsight.Sdk.RequestedPlacements);
            Assert.Equal(new[] { "ShowAchievements", "ShowLeaderboards" }, GameCenter.Requests);

            // With the disable flag set, Settings is left and opened again, and both Game Center
            // buttons must then be inactive. The flag is a static and is reset in finally.
            GlitchNative.DISABLE_GAMECENTER = true;
            Click("Back");
            Click("Settings");
            Assert.False(Find("Achievements").activeSelf);
            Assert.False(Find("LeaderBoard").activeSelf);
        }
        finally
        {
            GlitchNative.DISABLE_GAMECENTER = false;
            Application.platform = platform;
        }
    }

    // A server of the test's own: the shipped settings with `fontVersion`, and `fonts` as its font bundle.
    string Server(int fontVersion, string fonts)
    {
        // Copies the shipped settings into a server folder under DataPath, changing only the
        // fontVersion entry, and writes the given text as the font file. The Replace matches the
        // exact text "fontVersion": 1. For example, Server(2, ...) writes "fontVersion": 2, and if
        // that text were absent the shipped version would stay unchanged.
        string dir = Path.Combine(DataPath, "server");
        Directory.CreateDirectory(dir);
        string settings = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "settings.json"));
        File.WriteAllText(Path.Combine(dir, "settings.json"), settings.Replace("\"fontVersion\": 1", "\"fontVersion\": " + fontVersion));
        File.WriteAllText(Path.Combine(dir, "fonts"), fonts);
        return "file://" + dir + "/settings.json";
    }

    // The next launch, with its settings from `url`.
    static void StartWith(string url)
    {
        // The URL is set on the new AppInitializer before any frame runs, so the half second of
        // frames that follows runs with the given settings.
        Engine.Quit();
        Engine.Start(0);
        UnityEngine.Object.FindObjectOfType<AppInitializer>().url_cn = url;
        Run(0.5f);
    }

    static string StoryFont()
    {
        // The atlas name of the first story text shows which font the styled texts were given.
        return Find("StoryText1").GetComponent<TextMeshProUGUI>().font.atlas.name;
    }

    [Fact]
    public void ANewerFontVersionGivesTheStyledTextsTheNewFontOnTheNextStart()
    {
        StartLevel(0);
        Click("Accept");
        Click("TapToStart");
        // The first launch shows the shipped atlas. A second launch with version 2 and a bundle
        // naming atlas_en_v2 must show that atlas and save 2.
        Assert.Equal("en_es_pt_fr_it_atlas", StoryFont());

        StartWith(Server(2, "{\"fonts\": [{\"name\": \"en_es_pt_fr_it_v2\", \"atlas\": \"atlas_en_v2\"}]}"));
        Click("TapToStart");
        Assert.Equal("atlas_en_v2", StoryFont());
        Assert.Equal(2, PlayerPrefs.GetInt("fontVersion"));
    }

    [Fact]
    public void ABrokenFontBundleIsDeletedAndResetsTheFontVersion()
    {
        // A font file that is not a bundle must leave the saved version at 0 and the file removed
        // from DataPath.
        StartWith(Server(2, "not a bundle"));
        Assert.Equal(0, PlayerPrefs.GetInt("fontVersion"));
        Assert.False(File.Exists(Path.Combine(DataPath, "fonts")));
    }
}
