/*
 * Shows the current game's tutorial messages one at a time and freezes scaled time while any of
 * them is up. StartTutorial queues a range of messages and opens the first if none is showing.
 * Each DismissMessage shows the next message, and an empty queue ends the tutorial: the window
 * closes and time is either restored or left frozen for a pause. A scene load stops the listed
 * timers and clears the queue.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;
using TMPro;

public class TutorialController : MonoBehaviour {
	public List<Coroutine> TutorialTimers = new List<Coroutine>();
	public bool isShowingTutorial;

	[SerializeField]
	private GameObject tutorialWindow;
	[SerializeField]
	private TextMeshProUGUI messageText;
	[SerializeField]
	private TextMeshProUGUI buttonText;

	private Queue<TutorialMessage> pendingMessages = new Queue<TutorialMessage>();

	private static TutorialController _instance = null;

	public static TutorialController Instance
	{
		get
		{
			if (_instance == null)
			{
				var instance = Instantiate(Resources.Load("_TutorialController", typeof(GameObject))) as GameObject;
				_instance = instance.GetComponent<TutorialController>();

				if (_instance != null)
				{
					DontDestroyOnLoad(_instance.gameObject);
				}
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
		else if (this != _instance)
		{
			Destroy(this.gameObject);
			return;
		}
		tutorialWindow.SetActive(false);
	}

	//shows `count` of the current game's messages from `from` (-1 = to the last), one at a time; play waits until each is dismissed
	public void StartTutorial(int from, int count) {
		if (!MiniGameControl.ShowTutorial)
			return;

		GameData game = GameController.Instance.GetCurrentGame();
		if (game == null || game.tutorialMessages == null)
			return;

		// With 5 messages, from 1 and count 2 give to 3, which queues messages 1 and 2; count -1
		// runs to 5, and a negative from starts at 0.
		int to = count < 0 ? game.tutorialMessages.Length : Mathf.Min(from + count, game.tutorialMessages.Length);
		for (int i = Mathf.Max(from, 0); i < to; i++)
			pendingMessages.Enqueue(game.tutorialMessages[i]);

		GlitchDebug.Log("Tutorial " + game.gameName + " " + from + " (" + count + ")", "GAME");

		// If a message is already up, the new messages wait in the queue behind it.
		if (!isShowingTutorial)
			ShowNextMessage();
	}

	//the OK button
	public void DismissMessage() {
		if (!isShowingTutorial)
			return;
		ShowNextMessage();
	}

	void ShowNextMessage() {
		if (pendingMessages.Count == 0) {
			EndTutorial();
			return;
		}

		TutorialMessage message = pendingMessages.Dequeue();
		messageText.text = message.text;
		buttonText.text = LanguageManager.Instance.GetTextValue("button.okay");
		tutorialWindow.SetActive(true);
		isShowingTutorial = true;
		Time.timeScale = 0;
	}

	void EndTutorial() {
		// The window is hidden even when nothing was showing, so a scene load always leaves it
		// closed.
		tutorialWindow.SetActive(false);
		if (!isShowingTutorial)
			return;
		isShowingTutorial = false;

		//a pause asked for while the tutorial was up ends with it (Script_GUI_GameIntro leaves it to us)
		if (GameController.Instance.GamePaused) {
			// TogglePause is called only when the game state is not yet GamePause; in both pause
			// branches timeScale stays at the 0 that ShowNextMessage set.
			if (GameController.Instance.GetCurrentGameState() != GameState.State_GamePause)
				GameController.Instance.TogglePause();
		}
		else {
			Time.timeScale = 1;
		}
	}

	//a level change drops what is waiting or showing
	void OnLevelWasLoaded(int level) {
		foreach (Coroutine timer in TutorialTimers)
			Timer.KillTimer(timer);
		TutorialTimers.Clear();
		pendingMessages.Clear();
		EndTutorial();
	}
}
