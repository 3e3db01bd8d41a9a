// Test harness: runs the game on the engine stand-in the way the example player does, with a fresh data folder.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Engine state such as Time, Input and PlayerPrefs is static, which is why the assembly turns off
/// parallel tests.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A new folder for each test instance, so no test reads prefs saved by another.
    /// </summary>
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "wbb-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        // The setter creates the folder and drops the cached prefs, so they are read from this
        // folder.
        Application.persistentDataPath = DataPath;
    }

    protected static void StartLevel(int level)
    {
        Engine.Start(level);
        Program.Run(0.5f);
    }

    // Restarts the game on the same data folder, as a second launch would.
    protected static void Restart(int level = 0)
    {
        Engine.Quit();
        AppInitializer.LocalizationURL = null;
        StartLevel(level);
    }

    protected static void Run(float seconds) { Program.Run(seconds); }

    protected static void Click(string name)
    {
        // Each click is followed by one second of frames, so what it starts has time to happen.
        Assert.True(Program.Click(name), "nothing to click named " + name);
        Program.Run(1f);
    }

    // From a fresh start through the terms and the story to the main menu.
    protected static void ToMainMenu()
    {
        StartLevel(0);
        Click("Accept");
        Click("TapToStart");
        Click("StoryButton1");
        Click("StoryButton2");
        Run(2);
    }

    // Dismisses the tutorial messages that come up, a frame after each.
    protected static void DismissTutorials()
    {
        // Fails if the flag stays set but nothing named TutorialOK can be clicked.
        while (TutorialController.Instance.isShowingTutorial)
        {
            Assert.True(Program.Click("TutorialOK"));
            Run(0.01f);
        }
    }

    // Starts the game on the intro card and, once it runs, ends it as the game does when its time is up.
    protected static void PlayToResults(int points, int bonusActions)
    {
        Click("Start");
        for (int i = 0; i < 4; i++)
        {
            DismissTutorials();
            Run(1);
        }
        UnityEngine.Object.FindObjectOfType<MiniGameControl>().GoToResultsScreen(points, bonusActions);
        Run(2);
    }

    // The text shown at the end of `path`.
    protected static string Line(string path)
    {
        // Takes the first line containing "path:" and the part after its first ": ", e.g.
        // "Card/GameName: X" gives "X".
        return Screen().Split('\n').First(l => l.Contains(path + ":")).Split(": ")[1].Trim();
    }

    protected static GameState State { get { return GameController.Instance.GetCurrentGameState(); } }

    // The texts on screen, as `show` prints them.
    protected static string Screen()
    {
        var output = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(output);
        // Console output is restored even when Show throws.
        try { Program.Show(); } finally { Console.SetOut(stdout); }
        return output.ToString();
    }

    // The text of the active TextMeshPro object whose path ends with `path`, or null.
    protected static string Text(string path)
    {
        GameObject go = Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && PathOf(g.transform).EndsWith(path));
        return go == null ? null : go.GetComponent<TMPro.TextMeshProUGUI>().text;
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    protected static GameObject Find(string name)
    {
        return Engine.AllObjects().FirstOrDefault(go => go.name == name);
    }

    public virtual void Dispose()
    {
        // A test fails when Engine.ExceptionCount is not zero, so the check must run before Reset.
        Assert.Equal(0, Engine.ExceptionCount);
        Engine.Reset();
    }
}
