/*
 * Each mini-game call feeds an amount into Add, which sums it per achievement id and, the first
 * time a sum reaches its goal, logs it and reports it through GlitchNative. NewSession clears the
 * sums but not the reported set, so an achievement is reported at most once while the process
 * runs, however many sessions follow.
 */
using System.Collections.Generic;

// Counts what the mini-games report during one session and reports each achievement once when its goal is reached.
public static class AchievementsManager {
	public const string PANCAKE_FLIPS = "wbb.pancake.flips";
	public const string PANCAKE_GREAT_CATCHES = "wbb.pancake.greatcatches";
	public const string JIUJITSU_PERFECT_MOVES = "wbb.jiujitsu.perfectmoves";
	public const string PURIKURA_STICKERS = "wbb.purikura.stickers";
	public const string SEGWAY_DRIVE = "wbb.segway.drive";
	public const string SEGWAY_OFFROAD = "wbb.segway.offroad";

	/// <summary>
	/// Goals share the unit of the amounts passed in: counts for flips, catches, moves and
	/// stickers, distance for the segway ones. Every id passed to Add must be a key here, or the
	/// lookup throws KeyNotFoundException.
	/// </summary>
	private static readonly Dictionary<string, float> goals = new Dictionary<string, float>
	{
		{ PANCAKE_FLIPS, 25f },
		{ PANCAKE_GREAT_CATCHES, 3f },
		{ JIUJITSU_PERFECT_MOVES, 5f },
		{ PURIKURA_STICKERS, 10f },
		{ SEGWAY_DRIVE, 500f },
		{ SEGWAY_OFFROAD, 100f }
	};

	private static Dictionary<string, float> counts = new Dictionary<string, float>();
	private static HashSet<string> reported = new HashSet<string>();

	public static void NewSession()
	{
		counts.Clear();
	}

	public static void PancakeFlipped()
	{
		Add(PANCAKE_FLIPS, 1f);
	}

	public static void PancakeGreatCatch()
	{
		Add(PANCAKE_GREAT_CATCHES, 1f);
	}

	public static void JiujitsuPerfectMove()
	{
		Add(JIUJITSU_PERFECT_MOVES, 1f);
	}

	public static void PurikuraPhoto(int dropTargetCount)
	{
		// Adds the number of drop targets in one photo; with 4 targets per photo the sum is 12
		// after the third photo, which passes the goal of 10.
		Add(PURIKURA_STICKERS, dropTargetCount);
	}

	public static void SegwayDriveIncrement(float distance)
	{
		Add(SEGWAY_DRIVE, distance);
	}

	public static void SegwayOffroadIncrement(float distance)
	{
		Add(SEGWAY_OFFROAD, distance);
	}

	private static void Add(string achievementId, float amount)
	{
		float count;
		// A missing key leaves count at 0, so the first report for an id starts from zero.
		counts.TryGetValue(achievementId, out count);
		count += amount;
		counts[achievementId] = count;

		// Example: 24 flips plus 1 makes 25, which reaches 25 and reports; the 26th flip still
		// counts but is not reported again.
		if (count >= goals[achievementId] && !reported.Contains(achievementId))
		{
			reported.Add(achievementId);
			GlitchDebug.Log("Achievement reached: " + achievementId, "GAME");
			GlitchNative.ReportAchievement(achievementId);
		}
	}
}
