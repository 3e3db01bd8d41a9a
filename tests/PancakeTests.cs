using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Pancake level (level 2) started directly, as `--level 2` does, and played through the game's own code.
[Collection("Engine")]
public class PancakeTests : IDisposable
{
    const float Frame = 1f / 30f;
    float lastScore = -1;

    public PancakeTests()
    {
        Engine.LevelsPath = Path.Combine(AppContext.BaseDirectory, "levels");
        Engine.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "pancake-tests-" + Guid.NewGuid().ToString("N"));
        SystemInfo.supportsAccelerometer = false;
        Engine.Start(2);
        EventController.Instance.OnUpdateScore += score => lastScore = score;
    }

    public void Dispose()
    {
        Engine.Reset();
    }

    static void Run(float seconds)
    {
        for (int i = 0; i < (int)Math.Ceiling(seconds / Frame - 0.001); i++)
        {
            Engine.Step(Frame);
        }
    }

    static string Text(string path)
    {
        GameObject go = Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && PathOf(g.transform).EndsWith(path));
        return go == null ? null : go.GetComponent<TextMeshProUGUI>().text;
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    static void PressOK()
    {
        Engine.AllObjects().First(g => g.name == "TutorialOK").GetComponent<Button>().Press();
        Engine.Step(Frame);
    }

    // Dismisses the tutorial messages that are up, then plays on through the countdown.
    static void DismissTutorialsAndCountDown()
    {
        Run(0.2f);
        while (TutorialController.Instance.isShowingTutorial)
        {
            PressOK();
        }
        Run(2f);
    }

    static void Toss(KeyCode key)
    {
        Input.PressKey(key);
        Engine.Step(Frame);
        Engine.Step(Frame);
    }

    [Fact]
    public void KickStartedPancakeIsPlayedToItsScore()
    {
        Assert.Equal(GameState.GameInProgress, GameController.Instance.GetCurrentGameState());
        Assert.Equal(1, GameController.Instance.GetCurrentGameId());
        DismissTutorialsAndCountDown();

        Toss(KeyCode.Alpha0);
        Run(3f);
        Assert.Equal(40, lastScore);
        Assert.Equal("4", Text("FlipChallenge/Flips"));

        // left in the pan it burns, and the game ends with the points and one Great Flip
        Run(15f);
        while (TutorialController.Instance.isShowingTutorial)
        {
            PressOK();
        }
        Run(10f);
        Assert.Equal(40, GameController.Instance.GetEndedGameScore());
        Assert.Equal(1, GameController.Instance.GetEndedGameBonusActions());
        Assert.Equal(GameState.State_SG_Score, GameController.Instance.GetCurrentGameState());
    }

    [Fact]
    public void FlipsAreCountedFromThePancakesRotation()
    {
        DismissTutorialsAndCountDown();
        Toss(KeyCode.Alpha5);
        FlyingPancake pancake = UnityEngine.Object.FindObjectOfType<FlyingPancake>();
        pancake.GetComponent<Rigidbody>().isKinematic = true;
        Assert.Equal(0, pancake.GetNrFlips());

        // 100 degrees a frame about the pan's axis: 7 frames = 700 degrees = one whole turn
        for (int i = 0; i < 7; i++)
        {
            pancake.transform.Rotate(100, 0, 0);
            Engine.Step(Frame);
        }
        Assert.Equal(1, pancake.GetNrFlips());
        pancake.transform.Rotate(100, 0, 0);
        Engine.Step(Frame);
        Engine.Step(Frame);
        Assert.Equal(2, pancake.GetNrFlips());
        Assert.Equal("2", Text("FlipChallenge/Flips"));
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
        Assert.True(pancake);
        Assert.Equal(GameObject.Find("Roof").transform.position.y, pancake.transform.position.y, 3);
        Assert.Equal(0f, lastScore < 0 ? 0f : lastScore);

        // a new pancake is in the pan: the next toss flies
        Toss(KeyCode.Alpha5);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<FlyingPancake>().Length);
    }

    [Fact]
    public void PancakeLeftInThePanSmokesThenBurnsAndEndsTheGame()
    {
        DismissTutorialsAndCountDown();
        GameObject flame = PancakeControl.instance.flameSystem;
        Run(2.5f);
        Assert.False(flame.activeSelf);
        Run(1f);
        Assert.True(flame.activeSelf);
        Assert.Equal("Flip it!", Text("PancakeHUD/FlashingText"));

        // the burning tip comes a second later and holds the game until OK
        Run(1f);
        if (TutorialController.Instance.isShowingTutorial)
        {
            Run(5f);
            Assert.NotEqual(GameState.State_SG_Score, GameController.Instance.GetCurrentGameState());
            PressOK();
        }
        Run(2.6f);
        Assert.Equal(GameState.GameInProgress, GameController.Instance.GetCurrentGameState());
        Run(4f);
        Assert.Equal(GameState.State_SG_Score, GameController.Instance.GetCurrentGameState());
        Assert.Equal(0, GameController.Instance.GetEndedGameScore());
    }

    [Fact]
    public void TutorialHoldsPlayUntilEachMessageIsDismissed()
    {
        if (!MiniGameControl.ShowTutorial)
        {
            GameController.Instance.ToggleTutorial();
        }
        Run(0.2f);
        Assert.True(TutorialController.Instance.isShowingTutorial);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Tilt your device to move the pan.", Text("TutorialWindow/TutorialMessage"));

        Run(5f);
        Assert.Null(Text("PancakeHUD/QuickText"));

        for (int i = 1; i <= 4; i++)
        {
            PressOK();
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(GameController.Instance.GetCurrentGame().tutorialMessages[i].text, Text("TutorialWindow/TutorialMessage"));
        }
        PressOK();
        Assert.False(TutorialController.Instance.isShowingTutorial);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Text("TutorialWindow/TutorialMessage"));
        Run(0.3f);
        Assert.Equal("3..", Text("PancakeHUD/QuickText"));
    }
}
