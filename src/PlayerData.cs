/*
 * Serializable record of one player: ids, name, icon id, a local flag, current counters and a
 * GamePlayed list that starts empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerData {
	public int playerId;
	public Guid playerSessionId;
	public string playerName;
	public int playerIconId;
	public bool local;
	public int currentScore;
	public int currentCoins;
	public int currentTournamenetScore;
	public List<GamePlayed> currentListOfGamesPlayed = new List<GamePlayed>();
}
