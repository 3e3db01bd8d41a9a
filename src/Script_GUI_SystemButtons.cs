/*
 * Handles the shared system buttons. It localizes their labels when enabled and maps the Back,
 * Quit, Back Home and end-game buttons onto GameController state changes or onto the current GUI
 * group's modal window.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using SmartLocalization;
using TMPro;
using Holoville.HOTween;
using UnityEngine;

public class Script_GUI_SystemButtons : MonoBehaviour
{
		public List<Button> SystemButtons;
		public Toggle ToggleMute;

		private void OnEnable ()
		{
				LocalizeButtons ();
		}

		public void LocalizeButtons ()
		{
				foreach (Button button in SystemButtons) {
						// The localization key is "SystemButton." plus the button's GameObject
						// name, so renaming a button in the scene changes which text it gets; the
						// first TextMeshProUGUI found, including inactive children, receives the
						// text.
						button.GetComponentsInChildren<TextMeshProUGUI> (true) [0].text = LanguageManager.Instance.GetTextValue ("SystemButton." + button.name);
				}
				ToggleMute.GetComponentsInChildren<TextMeshProUGUI> (true) [0].text = LanguageManager.Instance.GetTextValue ("SettingsState.Toggle.Label.Sounds");
		}

		public void BackAction ()
		{
				// On the main state Back does nothing.
				if (GameController.Instance.currentGameState == GameState.State_Main) {
						return;
				} else if (GameController.Instance.GetCurrentGameMode () == GameMode.MultiDevice || GameController.Instance.GetCurrentGameMode () == GameMode.SingleDevice) {

						// In the two device modes, step 2 of single-device sign-up goes back to
						// step 1 and keeps the mode; any other state returns to the multiplayer
						// menu and clears the mode.
						if (GameController.Instance.currentGameState != GameState.State_SD_SignUpStep2) {
								GameController.Instance.UpdateGameState (GameState.State_MultiplayerMenu);
								GameController.Instance.SetCurrentGameMode (GameMode.NotSet);

						} else {
								GameController.Instance.UpdateGameState (GameState.State_SD_SignUpStep1);

						}
				} else {
						// Outside the device modes: shop items goes back to the negotiation menu,
						// languages or credits go back to settings, settings in scene index 0 goes
						// back to main, and anything else goes to the online menu; the mode is
						// cleared afterwards in every case.
						if (GameController.Instance.currentGameState == GameState.State_ShopItems) {
								GameController.Instance.UpdateGameState (GameState.State_NegotiationMenu);

						} else if (GameController.Instance.currentGameState == GameState.State_ShopItems) {
								GameController.Instance.UpdateGameState (GameState.State_NegotiationMenu);

						} else if (GameController.Instance.currentGameState == GameState.State_Languages || GameController.Instance.currentGameState == GameState.State_Credits) {
								GameController.Instance.UpdateGameState (GameState.State_Settings);
						} else if (GameController.Instance.currentGameState == GameState.State_Settings && Application.loadedLevel == 0) {

								GameController.Instance.UpdateGameState (GameState.State_Main);
						} else {
								GameController.Instance.UpdateGameState (GameState.State_OnlineMenu);
						}
						GameController.Instance.SetCurrentGameMode (GameMode.NotSet);
				}
		}

		public void QuitAction ()
		{
				// The forced-quit flag is set before the window is looked up, so it stays set even
				// when the group has no modal window.
				GUI_Controller.Instance.forceQuitGUIState = true;
				Transform PopUpModalWindow = GUI_Controller.Instance.GetCurrentGUIGroup ().guiModalWindow;
				if (PopUpModalWindow != null) {
						PopUpModalWindow.gameObject.SetActive (true);
				} else { 
						GlitchDebug.Log ("There is no PopUp modal wiondow available in the GUIGroup", "GUI");
				}
		}

		public void BackHomeAction ()
		{
				// In multi-device mode leaving goes through the modal window; other modes jump
				// straight to the online menu.
				if (GameController.Instance.currentGameMode == GameMode.MultiDevice) {
						Transform PopUpModalWindow = GUI_Controller.Instance.GetCurrentGUIGroup ().guiModalWindow;
						if (PopUpModalWindow != null) {
								PopUpModalWindow.gameObject.SetActive (true);
						} else { 
								GlitchDebug.Log ("There is no PopUp modal wiondow available in the GUIGroup", "GUI");
						}
				} else {
						GameController.Instance.UpdateGameState (GameState.State_OnlineMenu);
				}
		}

		public void ShowEndGamePopUp ()
		{ 
				// Assumes the current GUI group has a modal window; there is no null check here,
				// unlike QuitAction.
				GUI_Controller.Instance.GetCurrentGUIGroup ().guiModalWindow.gameObject.SetActive (true);

		}

}
