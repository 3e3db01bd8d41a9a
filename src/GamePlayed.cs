/*
 * Serializable record of a game's id, high score and whether it was never played, all set by the
 * constructor.
 */
using System;

[Serializable]
public class GamePlayed {
	public int GameId;
	public int Highscore;
	public bool NeverPlayed;

	public GamePlayed(int gameId, int highscore, bool neverPlayed)
	{
		GameId = gameId;
		Highscore = highscore;
		NeverPlayed = neverPlayed;
	}
}
