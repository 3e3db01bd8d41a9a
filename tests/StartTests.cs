using UnityEngine;
using Xunit;

// App start, title card and the way into the main menu, from level 0 as the player starts.
public class StartTests : GameTest
{
    [Fact]
    public void FirstRunAsksForTheTermsOnceAndTheStoryLeadsToTheMainMenu()
    {
        StartLevel(0);
        Assert.True(Find("TOUPopup").activeInHierarchy);
        Click("Accept");
        Assert.False(Find("TOUPopup").activeInHierarchy);

        Click("TapToStart");
        Click("StoryButton1");
        Click("StoryButton2");
        Run(2);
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
        Assert.Equal("127.0.0.1", PlayerPrefs.GetString("MasterServerIP"));
        Assert.True(PlayerPrefs.GetInt("MasterServerPort") > 0);
        Assert.False(Find("NoInternetPopup").activeInHierarchy);

        Engine.Start(0);
        Object.FindObjectOfType<AppInitializer>().url_cn = "file://Resources/missing.json";
        Run(0.5f);
        Assert.True(Find("NoInternetPopup").activeInHierarchy);
    }
}
