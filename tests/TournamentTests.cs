using System;
using UnityEngine;
using Xunit;

public class TournamentTests : GameTest
{
    static void ToMenu()
    {
        StartLevel(0);
        Click("Accept");
        Click("TapToStart");
        Click("StoryButton1");
        Click("StoryButton2");
        Run(2);
    }

    static void PlayTo(int points, int bonus)
    {
        Click("Start");
        while (TutorialController.Instance.isShowingTutorial)
            Click("TutorialOK");
        Run(2);
        UnityEngine.Object.FindObjectOfType<MiniGameControl>().GoToResultsScreen(points, bonus);
        Run(3);
    }

    [Fact]
    public void Explore()
    {
        ToMenu();
        Click("PlayAll");
        Run(2);
        System.IO.File.AppendAllText("/tmp/h10/out.txt", "-----\n" + Screen());
        PlayTo(100, 1);
        System.IO.File.AppendAllText("/tmp/h10/out.txt", "-----\n" + Screen());
        Click("NextGame");
        Run(2);
        System.IO.File.AppendAllText("/tmp/h10/out.txt", "-----\n" + Screen());
        PlayTo(200, 2);
        System.IO.File.AppendAllText("/tmp/h10/out.txt", "-----\n" + Screen());
        Click("NextGame");
        Run(2);
        PlayTo(300, 0);
        System.IO.File.AppendAllText("/tmp/h10/out.txt", "-----\n" + Screen());
        Click("TotalScores");
        System.IO.File.AppendAllText("/tmp/h10/out.txt", "-----\n" + Screen());
        Click("PlayAgain");
        Run(2);
        System.IO.File.AppendAllText("/tmp/h10/out.txt", "-----\n" + Screen());
    }
}
