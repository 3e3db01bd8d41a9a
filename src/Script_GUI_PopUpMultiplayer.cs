/*
 * Builds the confirmation and error popup for leaving or losing a game. On enable it first makes
 * every line and both buttons visible, then picks texts and hides parts by game mode and by three
 * flags on GUI_Controller: disconnection, forced quit and the connection failure type, checked in
 * that order. Yes, No and Accept are button handlers; each closes the popup through
 * HideModalWindow, which resets those flags so the next popup starts from the defaults. Yes also
 * leaves the game, choosing the target menu state by mode and clearing the mode.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class Script_GUI_PopUpMultiplayer : MonoBehaviour 
{
    #region Variables
    public TextMeshProUGUI TextLine1Label;
    public TextMeshProUGUI TextLine2Label;
    public TextMeshProUGUI ButtonYesLabel;
    public TextMeshProUGUI ButtonNoLabel;
    
    #endregion

    //-----------------------------------------------------------------------------

    #region MonoBehaviour

    void OnEnable()
    {
        // Visibility is reset before SetGUIData hides anything, so parts hidden by an earlier
        // popup reappear.
        ResetPopUp();
        SetGUIData();
    }

    #endregion

    //-----------------------------------------------------------------------------
    
    #region Methods
    public void SetPopUpLine1Label(string textPopUp)
    {
        TextLine1Label.text = textPopUp;
    }

    public void SetPopUpLine2Label(string textPopUp)
    {
        TextLine2Label.text = textPopUp;
    }

    public void SetButtonYesLabel(string buttonLabel)
    {
        ButtonYesLabel.text = buttonLabel;
    }
    
    public void SetButtonNoLabel(string buttonLabel)
    {
        ButtonNoLabel.text = buttonLabel;
    }

    public void HideModalWindow()
    {
        // Resets the flags read by SetGUIData: no disconnection, Connected as the failure type, no
        // forced quit.
        GUI_Controller.Instance.disconnectionGUIState = false;
        GUI_Controller.Instance.failToConnectEventType = GlitchConnectionEvent.GlitchConnectionEventType.Connected;
        GUI_Controller.Instance.forceQuitGUIState = false;
        gameObject.SetActive(false);
    }

    private void SetGUIData()
    {
        // Multi-device popups are chosen from the GUI_Controller flags; the first true one wins,
        // so a disconnection outranks a forced quit and both outrank a connection failure.
        if (GameController.Instance.GetCurrentGameMode() == GameMode.MultiDevice)
        {//MULTIDEVICE NEW + JOIN one is disconected/fail
            //disconnection
            if (GUI_Controller.Instance.disconnectionGUIState)
            {
                GlitchDebug.Log("POPUP YOU HAVE BEEN DISCONNECT " + GameController.Instance.GetCurrentGameState());
                GlitchDebug.Log("\n<color=green>Script_GUI_PopUpMultiplayer.SetGUIData.Multidevice.disconected has been called</color>\n");

                // Disconnection notice: one line of text and a single okay button, with the No
                // button hidden.
                TextLine1Label.gameObject.SetActive(false);
                ButtonNoLabel.transform.parent.gameObject.SetActive(false);

                SetPopUpLine2Label(SmartLocalization.LanguageManager.Instance.GetTextValue("PopUpMultiplayerCancelbackQuit.Value.Line2.1"));
                SetButtonYesLabel(SmartLocalization.LanguageManager.Instance.GetTextValue("button.okay"));
            }
            else if (GUI_Controller.Instance.forceQuitGUIState)
            {
                GlitchDebug.Log("ARE YOU SURE? THIS WILL STOP... " + GameController.Instance.GetCurrentGameState());

                // Forced quit asks for confirmation with both lines and both buttons.
                TextLine1Label.gameObject.SetActive(true);
                ButtonYesLabel.transform.parent.gameObject.SetActive(true);

                SetPopUpLine1Label(SmartLocalization.LanguageManager.Instance.GetTextValue("PopUpMultiplayerCancelbackQuit.Value.Line1"));
                SetPopUpLine2Label(SmartLocalization.LanguageManager.Instance.GetTextValue("PopUpMultiplayerCancelbackQuit.Value.Line2.0"));
                SetButtonYesLabel(SmartLocalization.LanguageManager.Instance.GetTextValue("PopUpMultiplayerCancelbackQuit.Button.Yes"));
                SetButtonNoLabel(SmartLocalization.LanguageManager.Instance.GetTextValue("PopUpMultiplayerCancelbackQuit.Button.No"));
            }
            //host or joiner(ONLY when fail to connect)
            else if (GUI_Controller.Instance.failToConnectEventType != GlitchConnectionEvent.GlitchConnectionEventType.Connected)
            {
                // Both buttons get the okay label; the one not needed is hidden further down.
                SetButtonYesLabel(SmartLocalization.LanguageManager.Instance.GetTextValue("button.okay"));
                SetButtonNoLabel(SmartLocalization.LanguageManager.Instance.GetTextValue("button.okay"));

                // The three failure types share the first line and differ only in the second; any
                // other type sets neither line.
                switch (GUI_Controller.Instance.failToConnectEventType)
                {
                    //server error
                    case GlitchConnectionEvent.GlitchConnectionEventType.ConnectionToMasterServerFailed:
                        GlitchDebug.Log("POPUP FAIL TO CONNECT TO MASTERSERVER " + GameController.Instance.GetCurrentGameState());
                        SetPopUpLine1Label(SmartLocalization.LanguageManager.Instance.GetTextValue("PopUpMultiplayerFailedToConnect.Value.Line2.1"));
                        SetPopUpLine2Label(SmartLocalization.LanguageManager.Instance.GetTextValue("MDNoConnectionToMS"));
                    break;
                    //host error
                    case GlitchConnectionEvent.GlitchConnectionEventType.UnableToHostGame:
                        GlitchDebug.Log("POPUP FAIL TO HOST GAME " + GameController.Instance.GetCurrentGameState());
                        SetPopUpLine1Label(SmartLocalization.LanguageManager.Instance.GetTextValue("PopUpMultiplayerFailedToConnect.Value.Line2.1"));
                        SetPopUpLine2Label(SmartLocalization.LanguageManager.Instance.GetTextValue("MDCouldNotHostGame"));
                    break;
                    //join game error
                    case GlitchConnectionEvent.GlitchConnectionEventType.UnableToJoinGame:
                        GlitchDebug.Log("POPUP FAIL TO CONNECT " + GameController.Instance.GetCurrentGameState());
                        SetPopUpLine1Label(SmartLocalization.LanguageManager.Instance.GetTextValue("PopUpMultiplayerFailedToConnect.Value.Line2.1"));
                        SetPopUpLine2Label(SmartLocalization.LanguageManager.Instance.GetTextValue("MDCouldNotJoinGame"));
                    break;
                }
                // Every connection failure also drops the connection with Disconnect(false).
                MultiplayerConnector.Instance.Disconnect(false);
                
                //negative action not needed if current gamestate == joingame
                if (GameController.Instance.GetCurrentGameState() == GameState.State_MD_JoinGame)
                {
                    // In the join state the Yes button is hidden, leaving No, and the back and
                    // quit system buttons are switched with false.
                    ButtonYesLabel.transform.parent.gameObject.SetActive(false);
                    GUI_Controller.Instance.SwitchButtonBackAndQuitButtons(false);
                }
                else
                {//fail to connect IN the NEW GAME STATE
                    // In any other state the No button is hidden and Yes remains.
                    ButtonNoLabel.transform.parent.gameObject.SetActive(false);
                }
            }

            else
            {//you are out from online because opponent quit
                GlitchDebug.Log("\n<color=green>Script_GUI_PopUpMultiplayer.SetGUIData.Multidevice.disconected has been called</color>\n");

                // Same layout as the disconnection notice: one line and a single okay button.
                TextLine1Label.gameObject.SetActive(false);
                ButtonNoLabel.transform.parent.gameObject.SetActive(false);

                SetPopUpLine2Label(SmartLocalization.LanguageManager.Instance.GetTextValue("PopUpMultiplayerCancelbackQuit.Value.Line2.1"));
                SetButtonYesLabel(SmartLocalization.LanguageManager.Instance.GetTextValue("button.okay"));

            }
        }
        else if (GameController.Instance.GetCurrentGameMode() == GameMode.SingleDevice || GameController.Instance.GetCurrentGameMode() == GameMode.PlayAll
            || GameController.Instance.GetCurrentGameMode() == GameMode.NotSet)
        {//POPUP FOR SINGLEDEVICE
            // Single-device, Play All and unset modes share one confirmation with warning lines
            // and Yes and No buttons.
            GlitchDebug.Log("ARE YOU SURE? YOU WILL LOOSE... " + GameController.Instance.GetCurrentGameState());

            SetPopUpLine1Label(SmartLocalization.LanguageManager.Instance.GetTextValue("PopUpMultiplayerCancelbackQuit.Value.Line1"));
            SetPopUpLine2Label(SmartLocalization.LanguageManager.Instance.GetTextValue("PopUpPlayAllQuit.Value.Line2"));
            SetButtonYesLabel(SmartLocalization.LanguageManager.Instance.GetTextValue("PopUpMultiplayerCancelbackQuit.Button.Yes"));
            SetButtonNoLabel(SmartLocalization.LanguageManager.Instance.GetTextValue("PopUpMultiplayerCancelbackQuit.Button.No"));
        }
    }
    public void Yes() // BUTTON
    {
        // Multi-device calls ResetFinished and Disconnect(false) on the connector before returning
        // to the multiplayer menu.
        if (GameController.Instance.GetCurrentGameMode() == GameMode.MultiDevice)
        {
            GlitchDebug.Log("ARE YOU SURE? - YES " + GameController.Instance.GetCurrentGameState(), "warning");

            MultiplayerConnector.Instance.ResetFinished();
            MultiplayerConnector.Instance.Disconnect(false);
            GameController.Instance.UpdateGameState((int)GameState.State_MultiplayerMenu, true);
        }
        else if (GameController.Instance.GetCurrentGameMode() == GameMode.SingleDevice)
        {
            // Single-device returns to the multiplayer menu without touching the connector.
            GameController.Instance.UpdateGameState((int)GameState.State_MultiplayerMenu, true);
        }
        else
        {
            // Play All and unset modes go to the online menu.
            GameController.Instance.UpdateGameState((int)GameState.State_OnlineMenu, true);
        }
        // The mode is cleared after the state change in every branch, then the popup closes and
        // its flags reset.
        GameController.Instance.SetCurrentGameMode(GameMode.NotSet);
        HideModalWindow();
    }
	
    public void No()// BUTTON
    {
        // No and Accept only close the popup, which also resets the GUI_Controller flags.
        HideModalWindow();
    }

    public void Accept()// BUTTON
    {
        HideModalWindow();
    }

    void ResetPopUp()
    {
        // Turns on both text lines and the parent object of each button label.
        TextLine1Label.gameObject.SetActive(true);
        TextLine2Label.gameObject.SetActive(true);
        ButtonYesLabel.transform.parent.gameObject.SetActive(true);
        ButtonNoLabel.transform.parent.gameObject.SetActive(true);
    }
    #endregion
}
