// Stand-in for Apple Game Center (achievements and leaderboards UI): it only records and prints what was asked.
using System;
using System.Collections.Generic;

public static class GameCenter
{
    // What was asked, in order: "ShowAchievements", "ShowLeaderboards", "ReportAchievement <id> <percent>".
    public static readonly List<string> Requests = new List<string>();

    public static void ShowAchievements()
    {
        Record("ShowAchievements");
    }

    public static void ShowLeaderboards()
    {
        Record("ShowLeaderboards");
    }

    public static void ReportAchievement(string id, double percent)
    {
        Record("ReportAchievement " + id + " " + percent.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    private static void Record(string request)
    {
        Requests.Add(request);
        Console.Error.WriteLine("[GameCenter] " + request);
    }
}
