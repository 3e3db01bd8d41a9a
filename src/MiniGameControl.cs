/*
 * Base controller for a mini-game, holding the started, paused and ended flags and the shared
 * start and end sequence. When a scene runs with no GameController object, OnEnable kickstarts it
 * as a single game for the loaded level. Subclasses call CountdownToStart every frame until it
 * returns true. In multi-device mode it first waits for every player, then counts 3, 2, 1 and GO.
 * GameEnded plays end sounds, shows a game-over message and, two seconds later, reports the score
 * through EventController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using SmartLocalization;
using Holoville.HOTween;

[RequireComponent(typeof(MiniGameEvents))]
[ScriptOrder(-1)]
public abstract class MiniGameControl : MonoBehaviour {

	/// <summary>
	/// Set by DeviceTiltEnforcer while the tilt message is shown and once the tilt is correct.
	/// </summary>
	[HideInInspector]
	public bool correctTiltAchieved = false;

	/// <summary>
	/// Falls at twice real speed in CountdownToStart, so 3 takes 1.5 s to reach zero.
	/// </summary>
	[HideInInspector] public float countdownToStartTimer = 3;

	[HideInInspector]
	public MiniGameGUIControl guiCtrl;
	protected MiniGameAudioControl audioCtrl;
	protected bool gameStarted;
	protected bool gamePaused;
	protected bool gameEnded;

	private GameController gameController;
	private GameDataController gameDataController;
	private PlayerController playerController;
	private ShopController shopController;
	private GUI_Controller guiController;
	private EventController eventController;
	private GlitchDebug glitchDebug;
	private FFADebugGUI ffaDebug;

	public virtual void Awake () {
		guiCtrl = GetComponent<MiniGameGUIControl>();
		audioCtrl = GameObject.FindObjectOfType<MiniGameAudioControl>();
	}

	public static bool ShowTutorial{
		get {
			return GameController.Instance.IsTutorialEnabled() || GameController.Instance.IsFirstTimePlayingGame();
		}
	}

	public virtual void CorrectTiltAchieved() {
		correctTiltAchieved = true;
	}
	
	public virtual void ShowTiltEnforceMessage(bool on, string msg = "") {
		GetComponent<MiniGameGUIControl>().SpawnFlashingMessage(on, msg);
	}

	protected bool localIsReady;
	protected bool allAreReady;

	protected bool gameCountdownOver;

	/// <summary>
	/// Only a scene opened without a GameController object kickstarts itself.
	/// </summary>
	void OnEnable() {
		if(GameObject.FindObjectOfType<GameController>() != null)
			return;

		KickStartGame();
	}

	/// <summary>
	/// Takes the game id from the loaded level index, registers it as a single game in progress,
	/// then starts the mini-game.
	/// </summary>
	public void KickStartGame() {
		GlitchDebug.Log("\nThis game has not been started from the 0_Main or TitleCard scenes\n", "GUI");

		gameController = GameController.Instance;
		gameDataController = GameDataController.Instance;
		playerController = PlayerController.Instance;
		shopController = ShopController.Instance;
		guiController = GUI_Controller.Instance;
		eventController = EventController.Instance;
		glitchDebug = GlitchDebug.Instance;
		ffaDebug = FFADebugGUI.Instance;

		int levelId = Application.loadedLevel;
		
		int game = GameDataController.Instance.GetGameIdByLevelId(levelId);
		
		GlitchDebug.Log("KickStarting game - levelId: " + levelId + ", currentGame: " + game, "GUI");
		
		GameController.Instance.SetIsKickStarted(true);
		GameController.Instance.SetCurrentGame(game);
		GameController.Instance.SetCurrentGameMode(GameMode.SingleGame);	
		GameController.Instance.UpdateGameState(GameState.GameInProgress);
		
		StartMiniGame();
	}

	public void GoToResultsScreen(float gameScore, float bonusActions) {
		gameEnded = true;  		// just in case
		gameStarted = false;
		gamePaused = false;

		EventController.Instance.OnMiniGameFinished(gameScore, bonusActions);
	}

	/// <summary>
	/// Each call flips the pause. A timeScale of 0 freezes scaled-time logic, while the audio fades
	/// in unscaled time.
	/// </summary>
	public void PauseMiniGame() {
		gamePaused = !gamePaused;
		Time.timeScale = gamePaused ? 0 : 1;
		Camera.main.GetComponent<MiniGameAudioControl>().GamePaused(gamePaused);
	}

	public void StartMiniGame() {
		gameStarted = true;
		countdownToStartTimer = 3;
		Time.timeScale = 1;
	}

	public bool CountdownToStart() {
		Vector3 centerScreen = new Vector3 (Screen.width / 2f, Screen.height / 2f, 0);

		// localIsReady makes the ready signal and waiting message happen once.
		if(!localIsReady && GameController.Instance.currentGameMode == GameMode.MultiDevice) {	
			guiCtrl.SpawnFlashingMessage(true, SmartLocalization.LanguageManager.Instance.GetTextValue("Ingame.QuickMessage.WaitingForOtherPlayers"));	
			localIsReady = true;
			MultiplayerConnector.Instance.SetPlayerReady();
		}
		
		if(!allAreReady && GameController.Instance.currentGameMode == GameMode.MultiDevice) {
			bool everyoneIsReady = true;
			
			// Any player not yet ready returns false, holding the countdown on later calls.
			for(int i = 0; i < PlayerController.Instance.ListOfPlayers.Count; i++) {
				bool playerReady = MultiplayerConnector.Instance.playerIsReady[i];
				everyoneIsReady = everyoneIsReady && playerReady;
			}
			
			if(!everyoneIsReady)
				return false;
			allAreReady = true;
			
			guiCtrl.SpawnFlashingMessage(false, SmartLocalization.LanguageManager.Instance.GetTextValue("Ingame.QuickMessage.WaitingForOtherPlayers"));
		}
		
		// A tick shows when the truncated timer changes. Going from 3.0 to 2.97 gives 3 then 2,
		// showing "3.." and playing Countdown3.
		int counterBegin = (int)countdownToStartTimer;
		countdownToStartTimer -= Time.deltaTime * 2;
		int counterEnd = (int)countdownToStartTimer;
		
		if(counterEnd != counterBegin) {
			guiCtrl.SpawnQuickMessage((counterEnd + 1) + "..", centerScreen, .8f, MiniGameGUIControl.L_FONT_SIZE);
			SystemAudioController.Instance.PlayOneShot("Countdown" + (counterEnd + 1));
		} else if(counterBegin <= 0 && countdownToStartTimer < 0) {
			LanguageManager.Instance.ChangeLanguage(LanguageManager.Instance.CurrentlyLoadedCulture);
			guiCtrl.SpawnQuickMessage(SmartLocalization.LanguageManager.Instance.GetTextValue("Ingame.QuickMessage.GO") + "!", centerScreen, 1f, MiniGameGUIControl.L_FONT_SIZE);
			gameCountdownOver = true;
			SystemAudioController.Instance.PlayOneShot("CountdownGo");
			audioCtrl.PlayStartGameSound();
		}
		
		return gameCountdownOver;
	}

	/// <summary>
	/// Sets gameEnded at once but reports results only after GoToResultsAfterWait's two-second
	/// wait.
	/// </summary>
	protected void GameEnded(int points, int bonusActions) {
		gameEnded = true;

		SystemAudioController.Instance.PlayOneShot("MiniGameEnded");
		audioCtrl.PlayEndGameSound();
		guiCtrl.SpawnFlashingMessage(true, SmartLocalization.LanguageManager.Instance.GetTextValue("Ingame.FlashingMessage.GameOver"));
		
		StartCoroutine(GoToResultsAfterWait(points, bonusActions));
		
		// Empties the progress bar when the game ends.
		guiCtrl.UpdateProgressBar(0);
	}

	private IEnumerator GoToResultsAfterWait(int points, int bonusActions) {
		yield return new WaitForSeconds(2);
		
		GoToResultsScreen(points, bonusActions);
	}

	/// <summary>
	/// Kills every HOTween tween, including the meter's colour tweens, when the application quits.
	/// </summary>
	void OnApplicationQuit() {
		foreach(IHOTweenComponent twn in HOTween.GetAllTweens())
			twn.Kill();
	}
}
