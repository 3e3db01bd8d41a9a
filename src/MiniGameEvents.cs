/*
 * While enabled, routes EventController's mini-game events: finish goes to GameController, and
 * pause and start go to the sibling MiniGameControl. On disable it unsubscribes, with each removal
 * checking IsInstantiated first so the Instance getters of missing controllers are not used.
 */
using UnityEngine;

[ScriptOrder(100)]
public class MiniGameEvents : MonoBehaviour {

	void OnEnable () {
		miniGameControl = GetComponent<MiniGameControl>();
		if (miniGameControl) {
			GlitchDebug.Log ("********************************** AddedEvents", "GUI");
			EventController.Instance.OnMiniGameFinished += GameController.Instance.MiniGameEnded;
			EventController.Instance.OnMiniGamePaused += miniGameControl.PauseMiniGame;
			EventController.Instance.OnMiniGameStarted += miniGameControl.StartMiniGame;
		}
	}

	private MiniGameControl miniGameControl;

	void OnDisable () {
		GlitchDebug.Log ("********************************** RemovedEvents", "GUI");
		if (EventController.IsInstantiated() && GameController.IsInstantiated()) {
			EventController.Instance.OnMiniGameFinished -= GameController.Instance.MiniGameEnded;
		}
		if (EventController.IsInstantiated()) {
			EventController.Instance.OnMiniGamePaused -= miniGameControl.PauseMiniGame;
		}
		if (EventController.IsInstantiated()) {
			EventController.Instance.OnMiniGameStarted -= miniGameControl.StartMiniGame;
		}
	}
}
