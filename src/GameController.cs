/*
 * Drives the app's screen states. ChangeGameState stores a GameState, runs that state's side
 * effects and loads the menu level at once or the game's level after the intro transition, then
 * has GUI_Controller lay the screen out. MiniGameEnded turns a finished mini-game into a total
 * score and coins and picks the score screen by mode. The highscore reaches User only later,
 * through RecordEndedGame, which the public setters call first. Tournaments play
 * TournamentListOfGames from its front, and SetNextGameTournament starts the next game or the
 * total-score screen.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game state, game mode, tournament and level loading.
/// Sits on the root of the _GUIController prefab next to GUI_Controller.
/// </summary>
[ScriptOrder(1)]
public class GameController : MonoBehaviour
{
	/// <summary>
	/// Build index of the festival level; menu states load it whenever another level is loaded.
	/// </summary>
	public const int MENU_LEVEL = 1;
	/// <summary>
	/// Size of the multi-device finished array and of every playerIsReady array.
	/// </summary>
	const int MAX_PLAYERS = 3;

	public GameState currentGameState = GameState.State_Main;
	public GameMode currentGameMode = GameMode.NotSet;
	public GameData currentGame;
	public List<int> TournamentListOfGames = new List<int>();

	public bool GamePaused { get; private set; }

	private static GameController _instance;

	/// <summary>
	/// False until Start; before that, state changes lay out no screen.
	/// </summary>
	private bool guiReady;
	/// <summary>
	/// While true, GameIntro to GameInProgress is not treated as a game start: there is no loading
	/// check, time scale reset or start event. Each level load clears it.
	/// </summary>
	private bool isKickStarted;
	private bool isMute;
	private bool tutorialEnabled;
	/// <summary>
	/// True from the moment a load is asked for until OnLevelWasLoaded; while it is set, a game
	/// cannot start.
	/// </summary>
	private bool loadingLevel;
	/// <summary>
	/// The intro card's delayed level load; any later accepted state change cancels it.
	/// </summary>
	private Coroutine pendingLoad;
	private bool reloadingScene;
	private GameState stateBeforeReload;

	/// <summary>
	/// Results of the last ended mini-game, kept for the score screens.
	/// </summary>
	private int endedGameScore;
	private int endedGameBonusActions;
	private int endedGameTotalScore;
	/// <summary>
	/// True while that game's highscore has not yet gone to User.
	/// </summary>
	private bool endedGamePending;
	/// <summary>
	/// Stops RecordTournament from paying the tournament bonus twice; ResetTournament clears it.
	/// </summary>
	private bool tournamentRecorded;

	public static GameController Instance
	{
		get
		{
			// Looks in the cache first, then the scene, then on GUI_Controller's object. The
			// result can still be null if none has the component.
			if (_instance == null)
			{
				_instance = FindObjectOfType<GameController>();
				if (_instance == null)
				{
					GlitchDebug.Log("************************** GameController is taken from _GUIController **************************", "GUI");
					GameObject guiObject = GUI_Controller.Instance.gameObject;
					_instance = guiObject.GetComponent<GameController>();
				}
			}
			return _instance;
		}
	}

	public static bool IsInstantiated()
	{
		// Unity's == makes a destroyed instance count as not instantiated.
		return !(_instance == null);
	}

	void Awake()
	{
		// The first instance survives level loads; any later copy destroys its whole GameObject.
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else if (this != _instance)
		{
			Destroy(gameObject);
		}
	}

	// GUI_Controller.Start lays out the state it finds; after that every change goes through SetGUILayout
	void Start()
	{
		guiReady = true;
	}

	void OnLevelWasLoaded(int level)
	{
		// Lets a game start again now that its level is in.
		loadingLevel = false;

		// A reload returns to the state it was asked from and lays that screen out again with no
		// transition.
		if (reloadingScene)
		{
			reloadingScene = false;
			currentGameState = stateBeforeReload;
			GlitchDebug.Log("GameController: scene reloaded, back to " + currentGameState, "GUI");
			RefreshGUILayout();
		}

		// from now on the mini-games are started by the intro card
		isKickStarted = false;
	}

	void OnApplicationQuit()
	{
		RecordEndedGame();
	}

	#region Game state

	public GameState GetCurrentGameState()
	{
		return currentGameState;
	}

	public void UpdateGameState(GameState gameState)
	{
		// The pending highscore is saved before the score screen is left.
		RecordEndedGame();
		ChangeGameState(gameState, false);
	}

	public void UpdateGameState(int gameState)
	{
		UpdateGameState((GameState)gameState);
	}

	public void UpdateGameState(int gameState, bool goToMenuLevel)
	{
		RecordEndedGame();
		ChangeGameState((GameState)gameState, goToMenuLevel);
	}

	void ChangeGameState(GameState gameState, bool goToMenuLevel)
	{
		GameState previousState = currentGameState;

		// A reload skips the state's side effects and the layout; OnLevelWasLoaded restores the
		// state.
		if (gameState == GameState.State_ReloadScene)
		{
			ReloadScene();
			return;
		}

		// For example, GameIntro to GameInProgress with isKickStarted false starts a game. While
		// the intro's level is still loading, the change is refused and the state stays GameIntro.
		bool startingGame = gameState == GameState.GameInProgress && previousState == GameState.State_GameIntro && !isKickStarted;
		if (startingGame && loadingLevel)
		{
			GlitchDebug.Log("GameController: the game's level is still loading", "warning");
			return;
		}

		GlitchDebug.Log("GameController.UpdateGameState: " + previousState + " -> " + gameState, "GUI");
		currentGameState = gameState;
		// Leaving the intro before its level loads cancels that load.
		KillPendingLoad();

		switch (gameState)
		{
			case GameState.State_OnlineMenu:
				SetCurrentGameMode(GameMode.NotSet);
				break;
			case GameState.State_GameIntro:
				PlayerController.Instance.ResetSG_CurrentPlayer();
				break;
			case GameState.State_GamePause:
				if (!GamePaused)
					TogglePause();
				break;
			case GameState.State_TotalScores:
				RecordTournament();
				break;
		}

		// Menu states load the festival level only when another level is loaded; goToMenuLevel
		// forces that load for any state.
		if ((goToMenuLevel || IsMenuLevelState(gameState)) && Application.loadedLevel != MENU_LEVEL)
		{
			LeaveForLevel(MENU_LEVEL);
		}
		else if (gameState == GameState.State_GameIntro)
		{
			// the card is shown first, then the level loads behind it
			if (currentGame != null && currentGame.LevelId >= 0)
				LeaveForLevelAfter(currentGame.LevelId, GetTransitionDuration(gameState));
			else
				GlitchDebug.Log("GameController: no level for the current game", "error");
		}

		if (guiReady)
			GUI_Controller.Instance.SetGUILayout(gameState, GetTransition(gameState), GetTransitionDuration(gameState));

		if (startingGame)
		{
			// Clears a time scale of 0 left by pausing.
			Time.timeScale = 1;
			if (EventController.Instance.OnMiniGameStarted != null)
				EventController.Instance.OnMiniGameStarted();
		}
	}

	// lays the shown screen out again, so that its scripts set their texts anew
	public void RefreshGUILayout()
	{
		if (guiReady)
			GUI_Controller.Instance.SetGUILayout(currentGameState, GUI_Controller.TransitionType.None, 0f);
	}

	// screens that are shown over the festival (menu) level
	bool IsMenuLevelState(GameState gameState)
	{
		switch (gameState)
		{
			case GameState.State_OnlineMenu:
			case GameState.State_MultiplayerMenu:
			case GameState.State_SD_SignUpStep1:
			case GameState.State_SD_SignUpStep2:
			case GameState.State_MD_NewGame:
			case GameState.State_MD_JoinGame:
			case GameState.State_JoinLobby:
			case GameState.State_NegotiationMenu:
			case GameState.State_ShopItems:
				return true;
		}
		return false;
	}

	GUI_Controller.TransitionType GetTransition(GameState gameState)
	{
		switch (gameState)
		{
			case GameState.State_GameIntro:
			case GameState.State_GamePause:
			case GameState.State_SG_Score:
			case GameState.State_T_Score:
			case GameState.State_SD_Score:
				return GUI_Controller.TransitionType.FadeIn;
			case GameState.GameInProgress:
				return GUI_Controller.TransitionType.FadeOut;
			case GameState.State_Settings:
				return GUI_Controller.TransitionType.Special;
			case GameState.State_Main:
			case GameState.State_OnlineMenu:
				return GUI_Controller.TransitionType.SlideRight;
		}
		// Any state not listed slides left.
		return GUI_Controller.TransitionType.SlideLeft;
	}

	float GetTransitionDuration(GameState gameState)
	{
		GUI_Controller.TransitionType transition = GetTransition(gameState);
		// Slides take 0.5 s; fades, Special and every other transition take 0.6 s.
		if (transition == GUI_Controller.TransitionType.SlideLeft || transition == GUI_Controller.TransitionType.SlideRight)
			return 0.5f;
		return 0.6f;
	}

	void LeaveForLevel(int level)
	{
		// Unpauses first, so the new level does not start frozen at time scale 0.
		if (GamePaused)
		{
			GamePaused = false;
			Time.timeScale = 1;
		}
		loadingLevel = true;
		GlitchDebug.Log("GameController: loading level " + level, "GUI");
		Application.LoadLevel(level);
	}

	void LeaveForLevelAfter(int level, float delay)
	{
		loadingLevel = true;
		pendingLoad = Timer.DelayedExecute(() =>
		{
			// Cleared before loading, so KillPendingLoad does not kill a timer that has already
			// fired.
			pendingLoad = null;
			LeaveForLevel(level);
		}, delay, true);
	}

	void KillPendingLoad()
	{
		if (pendingLoad != null)
		{
			Timer.KillTimer(pendingLoad);
			pendingLoad = null;
			// loadingLevel is reset only when a delayed load is cancelled; a load already asked of
			// Unity keeps it set.
			loadingLevel = false;
		}
	}

	void ReloadScene()
	{
		// A second reload asked before the level is in keeps the first state to return to, not
		// State_ReloadScene.
		if (!reloadingScene)
			stateBeforeReload = currentGameState;
		reloadingScene = true;
		currentGameState = GameState.State_ReloadScene;
		loadingLevel = true;
		GlitchDebug.Log("GameController: reloading level " + Application.loadedLevel, "GUI");
		Application.LoadLevel(Application.loadedLevel);
	}

	#endregion

	#region Game mode and current game

	public GameMode GetCurrentGameMode()
	{
		return currentGameMode;
	}

	public void SetCurrentGameMode(GameMode gameMode)
	{
		bool changed = gameMode != currentGameMode;
		currentGameMode = gameMode;

		// NotSet and SingleGame just clear the tournament. Other modes rebuild it only when the
		// mode changes, so SetNextGameTournament can pass the same mode each time without losing
		// progress.
		if (gameMode == GameMode.NotSet || gameMode == GameMode.SingleGame)
			TournamentListOfGames.Clear();
		else if (changed)
			ResetTournament();
	}

	public void SetCurrentGameMode(int gameMode)
	{
		SetCurrentGameMode((GameMode)gameMode);
	}

	public GameData GetCurrentGame()
	{
		return currentGame;
	}

	public int GetCurrentGameId()
	{
		// -1 means no game is chosen.
		return currentGame != null ? currentGame.gameId : -1;
	}

	public void SetCurrentGame(int gameId)
	{
		RecordEndedGame();
		currentGame = GameDataController.Instance.GetGameByGameId(gameId);
	}

	public void SetIsKickStarted(bool value)
	{
		isKickStarted = value;
	}

	#endregion

	#region Pause, sound, tutorial

	public void TogglePause()
	{
		GamePaused = !GamePaused;
		// A time scale of 0 freezes the mini-game's time-based updates.
		Time.timeScale = GamePaused ? 0 : 1;

		if (EventController.Instance.OnMiniGamePaused != null)
			EventController.Instance.OnMiniGamePaused();
	}

	public bool IsMute()
	{
		return isMute;
	}

	public void MuteSound()
	{
		// Toggles the mute state on each call.
		isMute = !isMute;
		AudioListener.volume = isMute ? 0 : 1;
	}

	public bool IsTutorialEnabled()
	{
		return tutorialEnabled;
	}

	public void ToggleTutorial()
	{
		tutorialEnabled = !tutorialEnabled;
	}

	public bool IsFirstTimePlayingGame()
	{
		if (currentGame == null)
			return false;

		GamePlayed game = User.ListOfGamesPlayed.Find(x => x.GameId == currentGame.gameId);
		// True when the user has no record of the game or its record is NeverPlayed.
		return game == null || game.NeverPlayed;
	}

	#endregion

	#region Mini-game end and scores

	public void MiniGameEnded(float scoreParameter1, float scoreParameter2)
	{
		if (currentGame == null)
			return;

		// Saves the previous game's pending highscore before this game's results replace it.
		RecordEndedGame();

		endedGameScore = (int)scoreParameter1;
		endedGameBonusActions = (int)scoreParameter2;
		// Casts truncate, so 120.7 becomes 120. With 3 bonus actions and a bonusBaseValue of 10,
		// the total is 120 + 30 = 150.
		endedGameTotalScore = endedGameScore + endedGameBonusActions * currentGame.bonusBaseValue;

		GlitchDebug.Log("GameController.MiniGameEnded: " + currentGame.gameName + " score " + endedGameScore + " bonus " + endedGameBonusActions + " total " + endedGameTotalScore, "GAME");

		PlayerData player = PlayerController.Instance.currentPlayer;
		player.currentScore = endedGameTotalScore;
		ScoreDefinition scoreDefinition = GetScoreDefinition();
		player.currentCoins = scoreDefinition != null ? scoreDefinition.coins : 0;

		// the highscore goes to User when the score screen is left, so the screen still shows the old one
		endedGamePending = true;

		// Tournament modes also add the game to the player's list and the total to the player's
		// tournament score.
		if (currentGameMode != GameMode.SingleGame && currentGameMode != GameMode.NotSet)
		{
			player.currentListOfGamesPlayed.Add(new GamePlayed(currentGame.gameId, endedGameTotalScore, false));
			player.currentTournamenetScore += endedGameTotalScore;
		}

		switch (currentGameMode)
		{
			case GameMode.PlayAll:
				PlayerController.Instance.AddCoinsToUser();
				RemoveEndedGameFromTournament();
				ChangeGameState(GameState.State_T_Score, false);
				break;
			case GameMode.SingleDevice:
				bool[] finished = MultiplayerConnector.Instance.playerFinished;
				// The finished flag is indexed by the player's place in ListOfPlayers.
				int index = PlayerController.Instance.ListOfPlayers.IndexOf(player);
				if (finished != null && index >= 0 && index < finished.Length)
					finished[index] = true;
				// The game leaves the list only once every hot-seat player has played it, so until
				// then the next round gives the same game to the next player.
				if (AllPlayersFinished())
					RemoveEndedGameFromTournament();
				ChangeGameState(GameState.State_SD_Score, false);
				break;
			case GameMode.MultiDevice:
				// Multi-device sends the score and drops the game at once. Like hot seat, it pays
				// no coins here.
				MultiplayerConnector.Instance.SendScore(endedGameTotalScore);
				MultiplayerConnector.Instance.SetPlayerFinished();
				RemoveEndedGameFromTournament();
				ChangeGameState(GameState.State_SD_Score, false);
				break;
			default:
				PlayerController.Instance.AddCoinsToUser();
				ChangeGameState(GameState.State_SG_Score, false);
				break;
		}
	}

	public int GetEndedGameScore()
	{
		return endedGameScore;
	}

	public int GetEndedGameBonusActions()
	{
		return endedGameBonusActions;
	}

	public ScoreDefinition GetScoreDefinition()
	{
		ScoreDefinition result = null;
		foreach (ScoreDefinition definition in GameDataController.Instance.GetListOfScoreDefinitions())
		{
			// Picks the definition with the highest minScore not above the total. With minScores
			// 0, 100 and 200, a total of 150 gets 100. On equal minScores, the first one found
			// stays.
			if (definition.minScore <= endedGameTotalScore && (result == null || definition.minScore > result.minScore))
				result = definition;
		}
		if (result == null)
			result = new ScoreDefinition();
		return result;
	}

	void RecordEndedGame()
	{
		// Runs once for each ended game; later calls do nothing until the next MiniGameEnded.
		if (!endedGamePending)
			return;

		endedGamePending = false;
		PlayerController.Instance.AddGameToUser();
		PlayerController.Instance.SaveUserDataToDevice();
	}

	void RecordTournament()
	{
		// Only Play All pays the tournament bonus, and only once for each tournament.
		if (currentGameMode != GameMode.PlayAll || tournamentRecorded)
			return;

		tournamentRecorded = true;
		PlayerController.Instance.AddTournamentToUser();
		// The bonus replaces the player's current coins, so AddCoinsToUser pays exactly the bonus.
		PlayerController.Instance.currentPlayer.currentCoins = GameDataController.Instance.TournamentBonus;
		PlayerController.Instance.AddCoinsToUser();
		PlayerController.Instance.SaveUserDataToDevice();
	}

	#endregion

	#region Tournament (Play All, hot seat, multi device)

	public void ResetTournament()
	{
		RecordEndedGame();

		List<int> games = new List<int>();
		foreach (GameData game in GameDataController.Instance.GetListOfGames())
			games.Add(game.gameId);
		// Every game is in the list once, in shuffled order.
		TournamentListOfGames = GameDataController.Instance.ShuffleList(games);
		tournamentRecorded = false;

		if (PlayerController.Instance.ListOfPlayers != null)
		{
			foreach (PlayerData player in PlayerController.Instance.ListOfPlayers)
			{
				player.currentListOfGamesPlayed.Clear();
				player.currentScore = 0;
				player.currentCoins = 0;
				player.currentTournamenetScore = 0;
			}
		}

		if (currentGameMode == GameMode.SingleDevice || currentGameMode == GameMode.MultiDevice)
		{
			MultiplayerConnector connector = MultiplayerConnector.Instance;
			// Hot seat sizes the finished flags to the player count, and multi-device to
			// MAX_PLAYERS. The array is replaced only when its size differs.
			int playerCount = currentGameMode == GameMode.SingleDevice ? PlayerController.Instance.ListOfPlayers.Count : MAX_PLAYERS;
			if (connector.playerFinished == null || connector.playerFinished.Length != playerCount)
				connector.playerFinished = new bool[playerCount];
			if (connector.playerIsReady == null)
				connector.playerIsReady = new bool[MAX_PLAYERS];
			connector.ResetFinished();
		}
	}

	// value is the caller's mode: 2 hot seat, 3 multi device, 4 Play All
	public void SetNextGameTournament(int value)
	{
		RecordEndedGame();
		SetCurrentGameMode(value);

		// No games left means the tournament is over: Play All goes to its total scores and the
		// other modes to the device total score.
		if (TournamentListOfGames.Count == 0)
		{
			if (currentGameMode == GameMode.PlayAll)
				ChangeGameState(GameState.State_TotalScores, false);
			else
				ChangeGameState(GameState.State_SD_TotalScore, false);
			return;
		}

		if (currentGameMode == GameMode.SingleDevice)
			PlayerController.Instance.currentPlayer = GetNextHotSeatPlayer();

		// The next game is always the one at the front of the list.
		SetCurrentGame(TournamentListOfGames[0]);
		ChangeGameState(GameState.State_GameIntro, false);
	}

	PlayerData GetNextHotSeatPlayer()
	{
		List<PlayerData> players = PlayerController.Instance.ListOfPlayers;
		bool[] finished = MultiplayerConnector.Instance.playerFinished;

		for (int i = 0; i < players.Count; i++)
		{
			// A missing flag array, or a player beyond its end, counts as not finished.
			if (finished == null || i >= finished.Length || !finished[i])
				return players[i];
		}

		// Once everyone has finished, the flags are cleared and the first player starts the next
		// round.
		MultiplayerConnector.Instance.ResetFinished();
		return players[0];
	}

	void RemoveEndedGameFromTournament()
	{
		// A game is removed only if it is at the front, so a repeat call or a game played out of
		// order removes nothing.
		if (TournamentListOfGames.Count > 0 && TournamentListOfGames[0] == currentGame.gameId)
			TournamentListOfGames.RemoveAt(0);
	}

	bool AllPlayersFinished()
	{
		List<PlayerData> players = PlayerController.Instance.ListOfPlayers;
		bool[] finished = MultiplayerConnector.Instance.playerFinished;

		// Returns false with no players or too few flags.
		if (players.Count == 0 || finished == null || finished.Length < players.Count)
			return false;

		for (int i = 0; i < players.Count; i++)
		{
			if (!finished[i])
				return false;
		}
		return true;
	}

	// null until every player has finished the current game
	public PlayerData GetGameWinner()
	{
		if (!AllPlayersFinished())
			return null;

		return PlayerController.Instance.GetWinnerPlayer();
	}

	// null until the tournament has no games left
	public PlayerData GetTournamentWinner()
	{
		if (TournamentListOfGames.Count > 0)
			return null;

		PlayerData winner = null;
		foreach (PlayerData player in PlayerController.Instance.GetListOfPlayers())
		{
			// The comparison is strict, so on a tie the earlier player in the list wins. There is
			// no winner without players.
			if (winner == null || player.currentTournamenetScore > winner.currentTournamenetScore)
				winner = player;
		}
		return winner;
	}

	#endregion
}
