using System;
using UnityEngine;
using Xunit;

// The Pancake level (level 2) started directly, as `--level 2` does, and played through the game's own code.
public class PancakeTests : GameTest
{
    /// <summary>
    /// Each Engine.Step advances one frame at 30 frames a second, so 30 steps make one second of
    /// play.
    /// </summary>
    const float Frame = 1f / 30f;
    /// <summary>
    /// -1 means no score event has come in yet, which a test can tell apart from a reported 0.
    /// </summary>
    float lastScore = -1;

    public PancakeTests()
    {
        // Set before the level starts, so the level is set up for a device without tilt.
        SystemInfo.supportsAccelerometer = false;
        StartLevel(2);
        // lastScore keeps only the most recent value reported.
        EventController.Instance.OnUpdateScore += score => lastScore = score;
    }

    // Dismisses the tutorial messages that are up, then plays on through the countdown.
    static void DismissTutorialsAndCountDown()
    {
        DismissTutorials();
        // Two seconds cover the countdown and leave about half a second of the pancake in the pan.
        Run(2f);
    }

    /// <summary>
    /// The digit key sets how hard the toss is. After the two frames a FlyingPancake exists, and
    /// the tests look it up straight away.
    /// </summary>
    static void Toss(KeyCode key)
    {
        Input.PressKey(key);
        Engine.Step(Frame);
        Engine.Step(Frame);
    }

    /// <summary>
    /// Screen x 384, pressed at y 600 and released at toY. Flick(0) drags 600 pixels and Flick(256)
    /// drags 344.
    /// </summary>
    static void Flick(float toY)
    {
        Program.Mouse(384, 600, "down");
        Program.Mouse(384, toY, "drag");
        Program.Mouse(384, toY, "up");
    }

    [Fact]
    public void KickStartedPancakeIsPlayedToItsScore()
    {
        Assert.Equal(GameState.GameInProgress, GameController.Instance.GetCurrentGameState());
        Assert.Equal(1, GameController.Instance.GetCurrentGameId());
        DismissTutorialsAndCountDown();

        // a hard flick, the mouse dragged all the way down, makes a Great Flip; a gentle one scores fewer flips
        Flick(0);
        Run(1f);
        // Points are ten per flip, so four flips give 40.
        Assert.Equal(40, lastScore);
        Assert.Equal("4", Text("FlipChallenge/Flips"));
        Assert.Equal("Great Flip!!", Text("PancakeHUD/BonusText"));
        Flick(256);
        Assert.Equal(60, lastScore);

        // left in the pan it burns (after the burning tip), and the game ends with the points and one Great Flip
        Run(5f);
        DismissTutorials();
        Run(6f);
        Assert.Equal(60, GameController.Instance.GetEndedGameScore());
        Assert.Equal(1, GameController.Instance.GetEndedGameBonusActions());
        Assert.Equal(GameState.State_SG_Score, GameController.Instance.GetCurrentGameState());
    }

    [Fact]
    public void CaughtPancakeScoresItsFlipsAndAGreatFlipFromFour()
    {
        DismissTutorialsAndCountDown();
        Transform pan = PancakeControl.instance.pancakePos;

        Toss(KeyCode.Alpha5);
        FlyingPancake pancake = UnityEngine.Object.FindObjectOfType<FlyingPancake>();
        float lowest = float.MaxValue;
        int flips = 0;
        // Unity objects test false once destroyed, so the loop ends when the pancake lands. lowest
        // ends with its y in the last frame it flew.
        while (pancake)
        {
            flips = pancake.GetNrFlips();
            lowest = pancake.transform.position.y;
            Engine.Step(Frame);
        }
        Assert.Equal(2, flips);
        Assert.InRange(lowest, pan.position.y - 0.5f, pan.position.y + 0.5f);
        Assert.Equal(20, lastScore);
        Assert.Equal("2", Text("FlipChallenge/Flips"));

        // four flips reach the goal of five and make a Great Flip
        Run(0.5f);
        Toss(KeyCode.Alpha0);
        Run(3f);
        Assert.Equal(60, lastScore);
        // Once the goal is reached, the counter goes back to "0" and the goal rises to "8".
        Assert.Equal("0", Text("FlipChallenge/Flips"));
        Assert.Equal("8", Text("FlipChallenge/Goal"));
        Assert.Equal("Great Flip!!", Text("PancakeHUD/BonusText"));
    }

    [Fact]
    public void PancakeTossedIntoTheRoofSticksAndScoresNothing()
    {
        DismissTutorialsAndCountDown();
        Toss(KeyCode.Alpha8);
        FlyingPancake pancake = UnityEngine.Object.FindObjectOfType<FlyingPancake>();
        Run(3f);
        // The pancake is still there and was never destroyed, so it stuck.
        Assert.True(pancake);
        Assert.Equal(GameObject.Find("Roof").transform.position.y, pancake.transform.position.y, 3);
        // <= 0 also covers -1, when no score event was reported at all.
        Assert.True(lastScore <= 0);

        // a new pancake is in the pan: the next toss flies
        Toss(KeyCode.Alpha5);
        // The stuck pancake and the newly tossed one.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<FlyingPancake>().Length);
    }

    [Fact]
    public void PancakeLeftInThePanSmokesThenBurnsAndEndsTheGame()
    {
        // about half a second of the pancake in the pan has gone by after the countdown
        DismissTutorialsAndCountDown();
        GameObject flame = PancakeControl.instance.flameSystem;
        // 0.5 + 2.3 gives 2.8 s in the pan with no flame yet. At 3.3 s the flame is on.
        Run(2.3f);
        Assert.False(flame.activeSelf);
        Run(0.5f);
        Assert.True(flame.activeSelf);
        Assert.Equal("Flip it!", Text("PancakeHUD/FlashingText"));

        // a second later the burning tip holds the game until OK
        Run(1f);
        Assert.Equal(GameController.Instance.GetCurrentGame().tutorialMessages[5].text, Text("TutorialWindow/TutorialMessage"));
        // These five seconds pass while the tip holds play. At 129, 0.5 + 2.3 + 0.5 + 1 + 1.5 =
        // 5.8 s of play, just under six.
        Run(5f);
        DismissTutorials();
        Run(1.5f);
        Assert.Equal(GameState.GameInProgress, GameController.Instance.GetCurrentGameState());

        // burnt at six seconds in the pan: the game is over
        Run(4.5f);
        Assert.Equal(GameState.State_SG_Score, GameController.Instance.GetCurrentGameState());
        Assert.Equal(0, GameController.Instance.GetEndedGameScore());
    }

    [Fact]
    public void TutorialHoldsPlayUntilEachMessageIsDismissed()
    {
        // a first play: the four intro messages (0,4) come up at once
        Assert.True(TutorialController.Instance.isShowingTutorial);
        // Play is paused while a tutorial message is up.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Tilt your device to move the pan.", Text("TutorialWindow/TutorialMessage"));

        Run(5f);
        // Five seconds with the message up start no countdown.
        Assert.Null(Text("PancakeHUD/QuickText"));

        // Message 0 is already showing, so each OK brings up message i.
        for (int i = 1; i < 4; i++)
        {
            Click("TutorialOK");
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(GameController.Instance.GetCurrentGame().tutorialMessages[i].text, Text("TutorialWindow/TutorialMessage"));
        }
        DismissTutorials();
        Assert.False(TutorialController.Instance.isShowingTutorial);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Text("TutorialWindow/TutorialMessage"));
        Run(0.3f);
        // The countdown starts only once the last message is dismissed.
        Assert.Equal("3..", Text("PancakeHUD/QuickText"));
    }
}
