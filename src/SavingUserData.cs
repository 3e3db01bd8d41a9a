/*
 * Stores the tournament highscore and one highscore per game in PlayerPrefs and rebuilds the
 * user's list of played games from them on load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

public class SavingUserData
{
	private string FileFullPath
	{
		get
		{
			return Application.persistentDataPath + FileName;
		}
	}

	public void SaveUserData()
	{
		// Save the tournament highscore
		PlayerPrefs.SetInt("T_HIGHSCORE", User.tournamentHighscore);
		
		foreach (GamePlayed gamePlayed in User.ListOfGamesPlayed)
		{
			// Keys are built from the game id, so a game with id 3 is saved under SCORE_3.
			PlayerPrefs.SetInt("SCORE_" + gamePlayed.GameId, gamePlayed.Highscore);
		}
	}
	
	public void LoadUserData()
	{
		if (PlayerPrefs.HasKey("T_HIGHSCORE"))
		{
			User.tournamentHighscore = PlayerPrefs.GetInt("T_HIGHSCORE");
		}
		// The list is replaced, not merged, so after loading it holds exactly six entries for ids
		// 0 to 5 in order.
		User.ListOfGamesPlayed = new List<GamePlayed>();
		for (int id = 0; id < 6; id++)
		{
			if (PlayerPrefs.HasKey("SCORE_"+id))
			{
				User.ListOfGamesPlayed.Add(new GamePlayed(id, PlayerPrefs.GetInt("SCORE_"+id), false));
			}
			else
			{
				// A game with no saved key still gets an entry, with a highscore of 0 and the
				// third argument set to true instead of false.
				User.ListOfGamesPlayed.Add(new GamePlayed(id, 0, true));
			}
		}

	}

	[Serializable]
	public class HelperSerialization
	{
		public ItemPurchased[] ListOfItemsPurchased;
		public GamePlayed[] ListOfGamesPlayed;
		public int coinsEarned;
		public int tournamentHighscore;
	}

	public HelperSerialization _instance = new HelperSerialization();
	const String FileName = "/UserData.dat";
	BinaryFormatter format = new BinaryFormatter();

	private void PrintUserData()
	{
		GlitchDebug.Log("UserCoins= " + _instance.coinsEarned, "GUI");
		
		foreach (GamePlayed gamePlayed in _instance.ListOfGamesPlayed)
		{
			GlitchDebug.Log("The Game is =  " + gamePlayed.GameId, "GUI");
			GlitchDebug.Log("The GameHighscore = " + gamePlayed.Highscore, "GUI");
		}
		GlitchDebug.Log("The AllPlay highScore = " + _instance.tournamentHighscore, "GUI");
	}
}
