using System;

public static class PurakuriChallengeHelper {
	private const int MIN_STICKERS = 3;
	private const int MAX_STICKERS = 6;
	private const int MAX_DROP_STICKERS = 3;

	// Stickers on the table for a challenge.
	public static int GetStickerAmount(int challengeID)
	{
		return Math.Min(MIN_STICKERS + challengeID, MAX_STICKERS);
	}

	// Drop targets on the face for a challenge; never more than the stickers on the table.
	public static int GetDropStickerAmount(int challengeID)
	{
		return Math.Min(1 + challengeID / 2, MAX_DROP_STICKERS);
	}
}
