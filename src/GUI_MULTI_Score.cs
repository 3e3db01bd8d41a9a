/*
 * Drives the per-game score screen shown between tournament games, in both multi-device and
 * single-device (hot-seat) modes. OnEnable clears the launch flag and SetGUIText disables the next
 * button. Each Update then refreshes the player rows through MultiDeviceUpdate or HotSeatUpdate
 * while that button is still disabled. It also picks the button label from the games left in the
 * tournament and, in single-device mode, from whether the last player has finished. LaunchNextGame
 * sets launchingNextGame so Update stops touching the UI. It then either advances the tournament
 * or switches to the total-score state when no games remain.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GUI_MULTI_Score : MonoBehaviour
{
    public TextMeshProUGUI gameName;
    /// <summary>
    /// Row images, one per player slot: row i shows PlayerController.Instance.ListOfPlayers[i], and
    /// rows past the player count are hidden. Child texts in a row are told apart by whether their
    /// object name contains You, Value or Winner.
    /// </summary>
    public Image[] players;
    /// <summary>
    /// Icon images indexed in parallel with players, so every shown row needs a matching entry
    /// here.
    /// </summary>
    public Image[] playerIcons;

    public TextMeshProUGUI nextPage;
    public Button nextButton;
    public Sprite disabledButtonSprite;
    public Sprite enabledButtonSprite;

    /// <summary>
    /// While true, Update returns at once so the screen is not rewritten during the transition to
    /// the next game; OnEnable clears it again.
    /// </summary>
    private bool launchingNextGame;

    private void OnEnable()
    {
        launchingNextGame = false;
        SetGUIText();
    }

    public void SetGUIText()
    {
        // Only multi-device mode starts with the Waiting label; in the other modes the label stays
        // as it was until Update sets it.
        if (GameController.Instance.currentGameMode == GameMode.MultiDevice)
        {
            nextPage.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatScorePlayerState.Label.Waiting");
        }

        // The button starts disabled every time because the per-mode row refresh in Update only
        // runs while it is not interactable, so disabling it restarts that refresh.
        nextButton.interactable = false;
        nextButton.GetComponent<Image>().sprite = disabledButtonSprite;

        // The key is built from the current game's id, e.g. id 3 gives
        // GameDataController.Label.Game_3; Update overwrites this with currentGame.gameName on its
        // next frame unless a launch is in progress.
        gameName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("GameDataController.Label.Game_" + 
            GameController.Instance.GetCurrentGame().gameId.ToString());
    }

    private void Update()
    {
        if (launchingNextGame)
            return;

        // Rewritten every frame from the current game's name, replacing the localized title set in
        // SetGUIText.
        gameName.text = GameController.Instance.currentGame.gameName;

        if (GameController.Instance.currentGameMode == GameMode.MultiDevice)
        {
            // Rows refresh only while the button is disabled; once MultiDeviceUpdate finds a
            // winner and enables the button, the rows freeze in that state.
            if (!nextButton.interactable)
                MultiDeviceUpdate();
        }
        else if (GameController.Instance.currentGameMode == GameMode.SingleDevice)
        {
            // HotSeatUpdate never enables the button itself, but the single-device branches below
            // enable it in the same frame, so the rows are refreshed on the first Update after the
            // button is disabled and then stop.
            if (!nextButton.interactable)
                HotSeatUpdate();
        }

        // With no games left the button leads to final scores: in multi-device mode the label
        // changes only after a winner has enabled the button, while any other mode enables it
        // immediately.
        if (GameController.Instance.TournamentListOfGames.Count == 0)
        {
            if (GameController.Instance.currentGameMode == GameMode.MultiDevice && nextButton.interactable)
            {
                nextPage.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatScorePlayerState.Button.SeeFinalScores");
                nextButton.GetComponent<Image>().sprite = enabledButtonSprite;
            }
            else if (GameController.Instance.currentGameMode != GameMode.MultiDevice)
            {
                nextButton.interactable = true;
                nextPage.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatScorePlayerState.Button.SeeFinalScores");
                nextButton.GetComponent<Image>().sprite = enabledButtonSprite;
            }
        }
        else if (GameController.Instance.currentGameMode == GameMode.SingleDevice)
        {
            //Check if all players played the game
            if (MultiplayerConnector.Instance.playerFinished[PlayerController.Instance.ListOfPlayers.Count - 1])
            {
                // With 3 players, playerFinished[2] being true marks the round as complete, so the
                // button offers the next game instead of the next player.
                nextPage.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatScorePlayerState.Button.NextGame");
            }
            else
            {
                nextPage.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatScorePlayerState.Button.NextPlayer");
            }
            // While games remain, single-device mode always enables the button, whether or not the
            // round is complete.
            nextButton.interactable = true;
            nextButton.GetComponent<Image>().sprite = enabledButtonSprite;
        }
    }

    /// <summary>
    /// Rebuilds each row from the shared player list. Every active row re-queries GetGameWinner and
    /// sets the button from the result, so the query made for the last active row decides the
    /// button state. Scores show as ... until a player's finish flag is set. Until a winner exists,
    /// the Winner text shows Waiting for players who have finished and Playing for the rest. After
    /// that it shows Winner on the matching playerId and stays empty elsewhere.
    /// </summary>
    private void MultiDeviceUpdate()
    {
        for (int i = 0; i < players.Length; i++)
        {
            // Slots beyond the player count are hidden; e.g. 4 row images with 2 players hide rows
            // 2 and 3.
            if (i >= PlayerController.Instance.ListOfPlayers.Count)
            {
                players[i].gameObject.SetActive(false);
                continue;
            }
            players[i].gameObject.SetActive(true);
            playerIcons[i].sprite = GameDataController.Instance.GetPlayerIcon(PlayerController.Instance.ListOfPlayers[i].playerIconId);

            // Texts are matched by substring of their object name, so a text whose name contains
            // more than one tag is written by each matching branch in turn.
            var texts = players[i].GetComponentsInChildren<TextMeshProUGUI>();

            var winner = GameController.Instance.GetGameWinner();
            if (winner == null)
            {
                nextButton.interactable = false;
            }
            else
            {
                nextButton.interactable = true;
                nextPage.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatScorePlayerState.Button.NextGame");
                nextButton.GetComponent<Image>().sprite = enabledButtonSprite;
            }
            
            foreach (var text in texts)
            {
                if (text.name.Contains("You"))
                {
                    // Only the player flagged local on this device is labelled You; every other
                    // row's text is cleared.
                    if (PlayerController.Instance.ListOfPlayers[i].local)
                        text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatScorePlayerState.Label.You");
                    else
                        text.text = string.Empty;
                }

                if (text.name.Contains("Value"))
                {
                    // The score is shown only once that slot's finish flag is set; concatenating
                    // with string.Empty turns it into text.
                    if (MultiplayerConnector.Instance.playerFinished[i])
                        text.text = string.Empty + PlayerController.Instance.ListOfPlayers[i].currentScore;
                    else
                        text.text = "...";
                }

                if (text.name.Contains("Winner"))
                {
                    if (winner == null)
                    {
                        if (MultiplayerConnector.Instance.playerFinished[i])
                            text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatScorePlayerState.Label.Waiting");
                        else
                            text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatScorePlayerState.Label.Playing");
                    }
                    else if (PlayerController.Instance.ListOfPlayers[i].playerId == winner.playerId)
                        text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatScorePlayerState.Label.Winner");
                    else
                        text.text = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Fills the same row layout for players sharing one device. Rows are labelled Player1, Player2
    /// and so on instead of You. The winner is looked up only once the last slot has finished, so
    /// mid-round a player who has played shows Finished and the others show Waiting.
    /// </summary>
    private void HotSeatUpdate()
    {
        for (int i = 0; i < players.Length; i++)
        {
            if (i >= PlayerController.Instance.ListOfPlayers.Count)
            {
                players[i].gameObject.SetActive(false);
                continue;
            }
            players[i].gameObject.SetActive(true);
            playerIcons[i].sprite = GameDataController.Instance.GetPlayerIcon(PlayerController.Instance.ListOfPlayers[i].playerIconId);

            var texts = players[i].GetComponentsInChildren<TextMeshProUGUI>();
            PlayerData winner = null;

            // The winner stays null until the last slot's finish flag is set, so no Winner label
            // appears before the whole round is done.
            if (MultiplayerConnector.Instance.playerFinished[PlayerController.Instance.ListOfPlayers.Count - 1])
                winner = GameController.Instance.GetGameWinner();
            
            foreach (var text in texts)
            {
                if (text.name.Contains("You"))
                {
                    // The key suffix is the 1-based slot number: row 0 uses
                    // SD_HotSeatSignUpState.Button.Player1.
                    text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatSignUpState.Button.Player" + (i + 1));
                }

                if (text.name.Contains("Value"))
                {
                    if (MultiplayerConnector.Instance.playerFinished[i])
                        text.text = string.Empty + PlayerController.Instance.ListOfPlayers[i].currentScore;
                    else
                        text.text = "...";
                }

                if (text.name.Contains("Winner"))
                {
                    if (winner == null)
                    {
                        if (MultiplayerConnector.Instance.playerFinished[i])
                            text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatScorePlayerState.Label.Finished");
                        else
                            text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatScorePlayerState.Label.Waiting");
                    }
                    else if (PlayerController.Instance.ListOfPlayers[i].playerId == winner.playerId)
                    {
                        text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatScorePlayerState.Label.Winner");
                    }
                    else
                    {
                        text.text = string.Empty;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets launchingNextGame first so Update leaves the screen alone. While games remain,
    /// multi-device mode clears all finish flags before advancing the tournament. Single-device
    /// mode clears them only when the last slot has finished, so mid-round the flags of players who
    /// have already played are kept. With no games left the state changes to State_SD_TotalScore.
    /// </summary>
    public void LaunchNextGame()
    {
        launchingNextGame = true;
        if (GameController.Instance.TournamentListOfGames.Count > 0)
        {
            if (GameController.Instance.currentGameMode == GameMode.MultiDevice)
            {
                MultiplayerConnector.Instance.ResetFinished();
                GameController.Instance.SetNextGameTournament((int)GameMode.MultiDevice);
            }
            else if (GameController.Instance.currentGameMode == GameMode.SingleDevice)
            {
                if (MultiplayerConnector.Instance.playerFinished[PlayerController.Instance.ListOfPlayers.Count - 1])
                    MultiplayerConnector.Instance.ResetFinished();

                GameController.Instance.SetNextGameTournament((int)GameMode.SingleDevice);
            }
            // Returning here keeps the total-score transition below for the case where the
            // tournament list is empty.
            return;
        }

        GameController.Instance.UpdateGameState(GameState.State_SD_TotalScore);
    }
}
