/*
 * Plays Pancake as a single game from the main menu, tossing with the debug number keys and
 * running frames in between. The constructor turns the accelerometer off and zeroes the static
 * coins, so the coin totals the first test reads come only from its own game. StartPancake and
 * Toss dismiss tutorial messages between runs. Toss runs six half-second steps, three seconds in
 * all, before the next assertion reads the score.
 */
using UnityEngine;
using Xunit;

// A single Pancake game from the main menu, as the player plays it with key presses (the debug keys 0-9 toss the pancake).
public class SingleGameTests : GameTest
{
    public SingleGameTests()
    {
        SystemInfo.supportsAccelerometer = false;
        User.coinsEarned = 0;
    }

    // Main menu → Pancake → Start, then through the tutorial and the countdown.
    static void StartPancake()
    {
        Click("Pancake");
        Click("Start");
        DismissTutorials();
        Run(2);
    }

    static void Toss(KeyCode key)
    {
        Input.PressKey(key);
        for (int i = 0; i < 6; i++)
        {
            DismissTutorials();
            Run(0.5f);
        }
    }

    [Fact]
    public void PancakeFromTheMenuIsPlayedToItsScoreAndItsHighscoreIsKept()
    {
        ToMainMenu();
        // Program.Click reports whether the click landed. Half a second in, the intro still says
        // Loading..., and the Start label appears only after a further second.
        Assert.True(Program.Click("Pancake"));
        Run(0.5f);
        Assert.Equal(GameMode.SingleGame, GameController.Instance.GetCurrentGameMode());
        Assert.Equal(1, GameController.Instance.GetCurrentGameId());
        Assert.Equal("Loading...", Line("GameIntro/Start/Label"));
        Run(1);
        Assert.Equal("Start", Line("GameIntro/Start/Label"));
        Assert.Equal("PANCAKE", Line("Card/GameName"));
        Assert.StartsWith("Tilt to move the pan", Line("Card/Introduction"));
        Assert.Equal("0", Line("Card/HighscoreValue"));
        Assert.False(Find("Dots").activeSelf);
        Assert.False(Find("Dot1").activeSelf);

        // The start event is counted to check that one Start click raises it exactly once.
        int started = 0;
        EventController.Instance.OnMiniGameStarted += () => started++;
        Click("Start");
        Assert.Equal(1, started);
        DismissTutorials();
        Run(2);
        Toss(KeyCode.Alpha0);   // 4 flips: 40 and a Great Flip
        Assert.Equal("40", Line("Ingame/Score"));
        Assert.InRange(Find("BearOMeter").GetComponent<BearOMeter>().goalFillAmount, 0.1f, 0.99f);
        Toss(KeyCode.Alpha5);   // 2 flips: 60

        // left in the pan it burns after the burning tip: 60 + 1 x 50 = 110, Good
        for (int i = 0; i < 15 && State == GameState.GameInProgress; i++)
        {
            DismissTutorials();
            Run(1);
        }
        Assert.Equal(GameState.State_SG_Score, State);
        Run(3);
        Assert.Equal("60", Line("Panel/PointsValue"));
        Assert.Equal("1 x 50", Line("Panel/BonusValue"));
        Assert.Equal("110", Line("Panel/GameScoreValue"));
        // The card still shows the old highscore of 0 here; the new 110 appears on the next intro
        // card.
        Assert.Equal("0", Line("Panel/HighscoreValue"));
        Assert.Equal("10", Line("Coins/Value"));
        Assert.Equal("GOOD!", Line("Panel/RewardMessage"));
        Assert.Equal("10", Line("TotalCoins/Value"));

        Click("PlayAgain");
        Assert.Equal(GameState.State_GameIntro, State);
        Assert.Equal("110", Line("Card/HighscoreValue"));
        Assert.DoesNotContain("Game over!", Screen());

        // After Restart the title and story are clicked through again. The card must still show
        // 110, so the highscore was saved and not just held in memory.
        Restart();
        Click("TapToStart");
        Click("StoryButton1");
        Click("StoryButton2");
        Run(2);
        Click("Pancake");
        Assert.Equal("110", Line("Card/HighscoreValue"));
        PlayToResults(0, 0);
        Click("Menu");
        Click("Yes");
        Assert.Equal(GameState.State_OnlineMenu, State);
        Assert.Equal(1, Application.loadedLevel);

        // left while the points still count up, the score screen keeps the score it was reset to
        Click("Pancake");
        Click("Start");
        DismissTutorials();
        Run(3);
        // GoToResultsScreen is called directly with 100 points, and PlayAgain follows 1.3 seconds
        // later.
        Object.FindObjectOfType<MiniGameControl>().GoToResultsScreen(100, 0);
        Run(1.3f);
        Assert.True(Program.Click("PlayAgain"));
        Run(0.5f);
        Assert.False(Find("SG_Score").activeSelf);
        Assert.Equal("100", Find("SG_Score").GetComponent<Script_GUI_SG_Score>().PointsValue.text);
    }

    [Fact]
    public void PauseStopsTheGameClockResumeGoesOnAndQuitLeavesForTheMenu()
    {
        ToMainMenu();
        int paused = 0;
        EventController.Instance.OnMiniGamePaused += () => paused++;
        StartPancake();

        // the pancake in the pan burns at six seconds: paused for twenty it has not even smoked
        Click("Pause");
        Assert.Equal(GameState.State_GamePause, State);
        Assert.Equal(1, paused);
        // Pause sets timeScale to 0 and Resume sets it back to 1. The pause event fires on both,
        // so the count goes from 1 to 2.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Resume", Line("GameIntro/Resume/Label"));
        Run(20);
        Click("Resume");
        Assert.Equal(GameState.GameInProgress, State);
        Assert.Equal(2, paused);
        Assert.Equal(1f, Time.timeScale);
        // The flame is off right after resume and on after two more seconds of play, so the twenty
        // paused seconds did not count toward burning.
        Assert.False(PancakeControl.instance.flameSystem.activeSelf);
        Run(2);
        Assert.True(PancakeControl.instance.flameSystem.activeSelf);

        Click("Pause");
        Click("Quit");
        // Quit from the pause screen asks for confirmation first. Yes leads to level 1's main menu
        // with timeScale back at 1, even though the game was left while paused.
        Assert.True(Find("PopUpMultiplayer").activeInHierarchy);
        Click("Yes");
        Run(2);
        Assert.Equal(GameState.State_OnlineMenu, State);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ThreeGreatFlipsInAGameReportTheAchievementToGameCenter()
    {
        ToMainMenu();
        StartPancake();
        // The requests are cleared after the start so only the tosses count. The achievement
        // report must appear on the third Great Flip and not before.
        GameCenter.Requests.Clear();
        Toss(KeyCode.Alpha0);
        Toss(KeyCode.Alpha0);
        Assert.Empty(GameCenter.Requests);
        Toss(KeyCode.Alpha0);
        Assert.Equal(new[] { "ReportAchievement wbb.pancake.greatcatches 100" }, GameCenter.Requests);
    }
}
