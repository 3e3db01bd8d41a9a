/*
 * Keeps one persistent PlayerController that holds the session's players and moves their results
 * into the static User record. Instance creates the controller lazily from a resource prefab,
 * while Awake keeps the first copy alive across scene loads and destroys later ones. Start loads
 * saved user data, then creates a local player with a fresh Guid, which becomes currentPlayer
 * because the list is empty. Game, coin and tournament results are copied from currentPlayer into
 * User, and SaveUserDataToDevice writes them out through the same SavingUserData object that
 * loaded them.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Main handler for incoming players and i/o
/// to and from database or memory.
/// </summary>
public class PlayerController : MonoBehaviour
{
	public PlayerData currentPlayer;
	public List<PlayerData> ListOfPlayers;
    private static PlayerController _instance;
    private SavingUserData _instanceSavingData = new SavingUserData();

    public static PlayerController Instance
    {
        get
        {
            if (_instance == null)
            {
                GlitchDebug.Log("************************** This is the first time PlayerController is instantiated **************************","GUI");
                // Resources.Load looks for a GameObject named _PlayerController under a Resources
                // folder; if the prefab is active, its Awake runs inside Instantiate and already
                // registers it, so this assignment points at the same component.
                var prefab = Instantiate(Resources.Load("_PlayerController", typeof(GameObject))) as GameObject;
                _instance = prefab.GetComponent<PlayerController>();
                if (_instance != null)
                    DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            // A duplicate, such as a second copy placed in a scene, destroys its whole GameObject
            // so that only the first registered controller survives.
            if (this != _instance)
                Destroy(this.gameObject);
        }
    }

    void Start()
    {
        Initialization();
    }

    /// <summary>
    /// Initializes the player and stuff.
    /// </summary>
    void Initialization ()
    {
        _instanceSavingData.LoadUserData();
        // The list must exist before InstantiatePlayer, which reads its Count; because it is empty
        // here, InstantiatePlayer also sets currentPlayer itself.
        ListOfPlayers = new List<PlayerData>();
        currentPlayer = InstantiatePlayer(true, Guid.NewGuid());
    }

    void AddPlayerToListOfPlayers (PlayerData player)
    {
        ListOfPlayers.Add(player);
    }

    public void RemovePlayer (Guid playerId)
    {
        // Removes the first player whose session id matches.
        ListOfPlayers.Remove (ListOfPlayers.Find (x => x.playerSessionId == playerId));
    }

    public PlayerData InstantiatePlayer (bool local, Guid sessionId)
    {
        PlayerData ply      = new PlayerData();
        // Id and default name come from the list size, e.g. with two players already listed the
        // new one gets id 2 and the name Player2.
        ply.playerId        = ListOfPlayers.Count;
        ply.playerSessionId = sessionId;
        ply.playerName      = "Player" + ListOfPlayers.Count;
        ply.playerIconId    = SelectPlayerIcon();
        ply.currentCoins    = 0;
        ply.local           = local;

        if (ListOfPlayers.Count == 0)
        {
            currentPlayer = ply;
        }

        AddPlayerToListOfPlayers (ply);

        return ply;
    }

    int SelectPlayerIcon ()
    {
        int result  = 0;

        do
        {
            // Draws random indexes into the sprite list until one is not used by any listed
            // player, so listed players get distinct icons; the loop can only end if an unused
            // index exists.
            result = UnityEngine.Random.Range(0, GameDataController.Instance.ListOfPlayerSprites.Count);
        } while (ListOfPlayers.Any(item => item.playerIconId == result));

        return result;
    }

    public PlayerData GetCurrentPlayer ()
    {
        return currentPlayer;
    }

    public List<PlayerData> GetListOfPlayers()
    {
        return ListOfPlayers;
    }

	public List<GamePlayed> GetListOfGamePlayed()
	{
		return currentPlayer.currentListOfGamesPlayed;
	}

    public void SetListOfPlayers(List<PlayerData> playerList)
    {
        ListOfPlayers = playerList;
    }

    public void ClearPlayerList ()
    {
        ListOfPlayers.Clear();
    }

    public void AddGameToUser()
    {
        // The entry stores the current game's id with currentPlayer's score as its highscore; an
        // existing entry for that id is replaced at the same index only when the new score is
        // strictly higher.
        GamePlayed newGame  = new GamePlayed(GameController.Instance.currentGame.gameId, currentPlayer.currentScore, false);
        GamePlayed game     = User.ListOfGamesPlayed.Find(x => x.GameId == newGame.GameId);

        if (game == null)
        {
            User.ListOfGamesPlayed.Add(newGame);
            GlitchDebug.Log("/////////////////////////////// AddGameToUser to List of gamesplayed","GAME");
        }
        else
        {
            if (newGame.Highscore > game.Highscore)
            {
                int index    = User.ListOfGamesPlayed.IndexOf(game);
                User.ListOfGamesPlayed.RemoveAt(index);
                User.ListOfGamesPlayed.Insert(index, newGame);
                GlitchDebug.Log("/////////////////////////////// InserGame to List of gamesplayed","GAME");
            }
        }
    }

    public void AddCoinsToUser ()
    {
        // Coins are added without being cleared, so another call before a reset adds them again.
        User.coinsEarned += currentPlayer.currentCoins;
    }

    public void AddTournamentToUser()
    {
        int currentTournamentScore = 0;

        // The tournament score is the sum of Highscore over currentPlayer's own list, not User's;
        // e.g. games of 120 and 80 give 200, which replaces User.tournamentHighscore only if
        // larger.
        foreach (GamePlayed gameplayed in currentPlayer.currentListOfGamesPlayed)
        {
            currentTournamentScore += gameplayed.Highscore;
        }

        GlitchDebug.Log("currentTournamentScore= " + currentTournamentScore,"GAME");
        if (User.tournamentHighscore < currentTournamentScore)
            User.tournamentHighscore = currentTournamentScore;
    }

    public void SaveUserDataToDevice ()
    {
        _instanceSavingData.SaveUserData();
    }

    public Guid GeneratePlayerGuid ()
    {
        return Guid.NewGuid();
    }

    public void ResetSG_CurrentPlayer ()
    {
        PlayerData currentPlayer = GetCurrentPlayer();
        currentPlayer.currentCoins = 0;
        currentPlayer.currentScore = 0;
    }

    public void ResetT_CurrentPlayer()
    {
        PlayerData currentPlayer = GetCurrentPlayer();
        currentPlayer.currentCoins = 0;
        currentPlayer.currentScore = 0;
        // Unlike ResetSG_CurrentPlayer, also clears the tournament score.
        currentPlayer.currentTournamenetScore = 0;
    }

    public int GetUserHighscoreByGameId (int gameId)
    {
        int currentHighscore;
        // Returns 0 both for an empty list and for a game id with no entry.
        if (User.ListOfGamesPlayed.Count != 0)
        {
            // Find Game Played in User.ListOfGamesPlayed
            GamePlayed game = User.ListOfGamesPlayed.Find(x => x.GameId == gameId);
            if (game != null)
                currentHighscore = game.Highscore;
            else
                currentHighscore = 0;
        }
        else
        {
            currentHighscore = 0;
        }

        return currentHighscore;
    }

    public PlayerData GetWinnerPlayer()
    {
        // Create empty integer for each player in game
        int[] playerScores = new int[GetListOfPlayers().Count];

        int i = 0;

        foreach (PlayerData player in GetListOfPlayers())
        {
            // Scores are copied in list order so the maximum can be taken; Find then returns the
            // first player holding it, so a tie goes to the earlier player. With no players the
            // predicate never runs and Find returns the default value.
            playerScores[i] = player.currentScore;
            i++;
        }

        return GetListOfPlayers().Find(x => x.currentScore == playerScores.Max()); // The player with the highest amount of points in the list
    }

    void OnApplicationQuit()
    {
        Destroy(this.gameObject);
    }
}
