// Bridge to the device's native services (Game Center).
public static class GlitchNative {
	/// <summary>
	/// While true, each of the three methods returns before calling GameCenter.
	/// </summary>
	public static bool DISABLE_GAMECENTER = false;

	public static void GameCenterShowAchievements()
	{
		if (DISABLE_GAMECENTER)
		{
			return;
		}
		GameCenter.ShowAchievements();
	}

	public static void GameCenterShowLeaderboards()
	{
		if (DISABLE_GAMECENTER)
		{
			return;
		}
		GameCenter.ShowLeaderboards();
	}

	public static void ReportAchievement(string achievementId)
	{
		if (DISABLE_GAMECENTER)
		{
			return;
		}
		// Reports the achievement as fully complete, 100 percent.
		GameCenter.ReportAchievement(achievementId, 100.0);
	}
}
