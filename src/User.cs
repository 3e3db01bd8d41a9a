/*
 * Static purchase and game lists plus two counters, held in memory for the whole run; both lists
 * start empty.
 */
using System.Collections.Generic;

public static class User {
	public static List<ItemPurchased> ListOfItemsPurchased = new List<ItemPurchased>();
	public static List<GamePlayed> ListOfGamesPlayed = new List<GamePlayed>();
	public static int coinsEarned;
	public static int tournamentHighscore;
}
