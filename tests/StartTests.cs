/*
 * Starts the app from level 0 to check the first-run terms popup, the story path into the main
 * menu, the server settings stored at start and the offline popup. MenuTests in the same file
 * walks menus back and forth, quits from a game intro and checks level 1's festival tents. The
 * offline test writes a changed copy of level0.json into a folder under DataPath and points
 * Engine.LevelsPath at it. It restores the path in finally, so later tests load the shipped
 * levels.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// App start, title card and the way into the main menu, from level 0 as the player starts.
public class StartTests : GameTest
{
    [Fact]
    public void FirstRunAsksForTheTermsOnceAndTheStoryLeadsToTheMainMenu()
    {
        StartLevel(0);
        // The terms popup shows on the first start. After Accept it is gone, and it does not
        // return after Restart.
        Assert.True(Find("TOUPopup").activeInHierarchy);
        Click("Accept");
        Assert.False(Find("TOUPopup").activeInHierarchy);

        Click("TapToStart");
        Click("StoryButton1");
        Click("StoryButton2");
        Run(2);
        // The title and the two story buttons, followed by two seconds of frames, lead to the main
        // menu on level 1.
        Assert.Equal(GameState.State_OnlineMenu, State);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Contains("Play All", Screen());

        Restart();
        Assert.False(Find("TOUPopup").activeInHierarchy);
    }

    [Fact]
    public void AppStartStoresTheServerSettingsOrShowsNoInternet()
    {
        StartLevel(0);
        // A normal start stores the master server address and a positive port in PlayerPrefs.
        Assert.Equal("127.0.0.1", PlayerPrefs.GetString("MasterServerIP"));
        Assert.True(PlayerPrefs.GetInt("MasterServerPort") > 0);
        Assert.False(Find("NoInternetPopup").activeInHierarchy);

        // Offline: the title level (whose scene has its own event system) fails to fetch its settings, and the level reloaded for a language keeps the first AppInitializer.
        string levels = Engine.LevelsPath;
        Engine.LevelsPath = Directory.CreateDirectory(Path.Combine(DataPath, "levels")).FullName;
        // The copy points the settings fetch at missing.json and puts an EventSystem at the front
        // of the scene's object list. Each Replace matches exact text from the shipped file, so
        // changed wording would leave the copy as shipped.
        File.WriteAllText(Path.Combine(Engine.LevelsPath, "level0.json"),
            File.ReadAllText(Path.Combine(levels, "level0.json")).Replace("settings.json", "missing.json").Replace("\"objects\": [",
                "\"objects\": [{\"name\": \"EventSystem\", \"components\": [{\"type\": \"UnityEngine.EventSystems.EventSystem\"}, " +
                "{\"type\": \"UnityEngine.EventSystems.StandaloneInputModule\"}, {\"type\": \"UnityEngine.EventSystems.TouchInputModule\"}]},"));
        try
        {
            Engine.Start(0);
            Run(0.5f);
            Assert.True(Find("NoInternetPopup").activeInHierarchy);
            // Even though the scene now brings its own EventSystem, exactly one must exist after
            // the start.
            Assert.Single(Object.FindObjectsOfType<UnityEngine.EventSystems.EventSystem>());
            // After Accept and TryAgain, choosing Spanish reloads the level. The reloaded screen
            // must show Spanish labels and no offline popup.
            Click("Accept");
            Click("TryAgain");
            Click("Settings");
            Click("Language");
            Click("Spanish");
            Run(1);
            Assert.Contains("Back/Label: Atrás", Screen());
            Assert.False(Find("NoInternetPopup").activeInHierarchy);
        }
        finally { Engine.LevelsPath = levels; }
    }
}

public class MenuTests : GameTest
{
    [Fact]
    public void BackWalksTheHotSeatSignUpBackToTheMainMenu()
    {
        ToMainMenu();
        Click("Multiplayer");
        Assert.Equal(GameState.State_MultiplayerMenu, State);
        Click("Play");
        Assert.Equal(GameState.State_SD_SignUpStep1, State);
        Click("TwoPlayers");
        Assert.Equal(GameState.State_SD_SignUpStep2, State);
        Assert.Contains("Player 2", Screen());
        Click("Back");
        Assert.Equal(GameState.State_SD_SignUpStep1, State);
        Click("Back");
        Assert.Equal(GameState.State_MultiplayerMenu, State);
        // Backing out of the sign-up leaves the game mode unset.
        Assert.Equal(GameMode.NotSet, GameController.Instance.GetCurrentGameMode());
        Click("Back");
        Assert.Equal(GameState.State_OnlineMenu, State);
        Click("Settings");
        Click("Back");
        Assert.Equal(GameState.State_OnlineMenu, State);
    }

    [Fact]
    public void QuitAsksFirstAndYesLeavesForTheMultiplayerMenu()
    {
        ToMainMenu();
        Click("Multiplayer");
        Click("Play");
        Click("TwoPlayers");
        Click("StartGame");
        Run(2);
        Assert.Equal(GameState.State_GameIntro, State);
        Click("Quit");
        Assert.True(Find("PopUpMultiplayer").activeInHierarchy);
        // No keeps the intro open. Yes returns to the multiplayer menu, not the main menu.
        Click("No");
        Assert.Equal(GameState.State_GameIntro, State);
        Click("Quit");
        Click("Yes");
        Run(2);
        Assert.Equal(GameState.State_MultiplayerMenu, State);
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void FestivalTentsAreSpawnedDressedAndFaded()
    {
        // Level 1 spawns three tent clones, and after that no object named TentSpawner_Near is
        // found.
        StartLevel(1);
        GameObject[] tents = Engine.AllObjects().Where(g => g.name == "Tent(Clone)").ToArray();
        Assert.Equal(3, tents.Length);
        Assert.Null(Find("TentSpawner_Near"));
        foreach (GameObject tent in tents)
        {
            Assert.StartsWith("Tent_", tent.GetComponent<SpriteRenderer>().sprite.name);
            // Each tent shows exactly one active child.
            Assert.Single(tent.transform.Cast<Transform>(), flag => flag.gameObject.activeSelf);
        }
        Transform camera = Camera.main.transform;
        // Exactly one tent lies more than 40 units from the camera, and its alpha must be 0.
        Assert.Equal(0f, tents.Single(t => (t.transform.position - camera.position).magnitude > 40).GetComponent<SpriteRenderer>().color.a);
        // The crowd faces the same way as the camera, within one degree.
        Assert.True(Vector3.Angle(camera.forward, Find("Crowd").transform.forward) < 1f);
    }
}
