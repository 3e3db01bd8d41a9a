/*
 * Shows the final tournament standings and the play-again button. OnEnable hides the first three
 * rows and re-enables the button. Update then calls UpdatePlayerScores each frame until
 * GetTournamentWinner returns a player. On that pass coins are assigned: 100 to the winner, 50 to
 * the best other tournament score and 20 to the rest; in multi-device mode they are then added to
 * the user and saved. DoPlayAgain restarts a single-device tournament directly, or runs
 * DoPlayAgainMultiDevice. That coroutine waits until every player is ready before the host resets
 * scores, broadcasts the player list and starts the first game.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GUI_Multi_tournament_Score : MonoBehaviour
{
    public Image[] players;
    public Image[] playerIcons;
    public Button PlayAgain;
    public TextMeshProUGUI TotalScore;
    public TextMeshProUGUI PlayAgainLabel;
    public TextMeshProUGUI CoinsLabel;
    public Sprite disabledButtonSprite;
    public Sprite enabledButtonSprite;

    /// <summary>
    /// Best non-winner found so far in the reward pass; reset to null in OnEnable so each showing
    /// of the screen starts the comparison over.
    /// </summary>
    private PlayerData secondPlace;
    /// <summary>
    /// True until a tournament winner is found; once false, Update stops calling
    /// UpdatePlayerScores, so rewards are handed out in a single pass.
    /// </summary>
    private bool shouldContinueUpdating = true;

    private void OnEnable()
    {
        shouldContinueUpdating = true;
        secondPlace = null;

        // Assumes players has at least three entries; UpdatePlayerScores shows the needed rows
        // again.
        for (int i = 0; i < 3; i++)
        {
            players[i].gameObject.SetActive(false);
        }
        PlayAgain.GetComponent<Image>().sprite = enabledButtonSprite;
        PlayAgain.interactable = true;
        CoinsLabel.gameObject.SetActive(false);

        SetGUIText();

        if (GameController.Instance.currentGameMode == GameMode.SingleDevice)
            GUI_Controller.Instance.SwitchButtonBackAndQuitButtons(false);

    }

    private void Update()
    {
        if (shouldContinueUpdating)
            UpdatePlayerScores();
    }

    public void SetGUIText()
    {
        // Re-applies the currently loaded culture before the labels are read.
        SmartLocalization.LanguageManager.Instance.ChangeLanguage(SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture);
        TotalScore.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatTotalScoreState.Label.TotalScore");
        PlayAgainLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatTotalScoreState.Button.PlayAgain");
    }

    public void UpdatePlayerScores()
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

            // The winner is queried again for every row; when it is non-null, this row takes part
            // in the reward pass and Update will stop calling this method after it returns.
            var winner = GameController.Instance.GetTournamentWinner();
            if (winner != null)
            {
                shouldContinueUpdating = false;
                // Coins are assigned rather than added on the PlayerData objects, so the winner
                // gets exactly 100 however many rows run this line.
                winner.currentCoins = 100;
                if (PlayerController.Instance.ListOfPlayers[i].playerId != winner.playerId)
                {
                    // Only a strictly higher tournament score replaces the current second place,
                    // so on a tie the earlier row keeps 50. E.g. non-winners A with 30 then B with
                    // 40: A first gets 50, then B replaces A, A drops to 20 and B gets 50.
                    if (secondPlace == null || secondPlace.currentTournamenetScore < PlayerController.Instance.ListOfPlayers[i].currentTournamenetScore)
                    {
                        if (secondPlace != null)
                            secondPlace.currentCoins = 20;

                        secondPlace = PlayerController.Instance.ListOfPlayers[i];
                        secondPlace.currentCoins = 50;
                    }
                    else
                    {
                        PlayerController.Instance.ListOfPlayers[i].currentCoins = 20;
                    }
                }
            }

            var texts = players[i].GetComponentsInChildren<TextMeshProUGUI>();
            foreach (var text in texts)
            {
                if (text.name.Contains("You"))
                {
                    if (PlayerController.Instance.ListOfPlayers[i].local)
                    {
                        if (GameController.Instance.GetCurrentGameMode() == GameMode.MultiDevice)
                        {
                            text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatTotalScoreState.Label.You");
                            if (winner != null)
                            {
                                // Shows the local player's coins as of this row; a later row can
                                // still lower a 50 to 20, which is why CoinsLabel is set again
                                // after the loop.
                                CoinsLabel.gameObject.SetActive(true);
                                CoinsLabel.text = PlayerController.Instance.ListOfPlayers[i].currentCoins.ToString();
                            }
                        }
                        else if (GameController.Instance.GetCurrentGameMode() == GameMode.SingleDevice)
                        {
                            // In single-device mode local rows are labelled by 1-based slot, e.g.
                            // row 0 gets SD_HotSeatSignUpState.Button.Player1.
                            text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatSignUpState.Button.Player" + (i + 1));
                        }
                    }
                    else
                        text.text = string.Empty;
                }

                if (text.name.Contains("Value"))
                {
                    text.text = string.Empty + PlayerController.Instance.ListOfPlayers[i].currentTournamenetScore;
                }

                if (text.name.Contains("Winner"))
                {
                    if (winner != null && PlayerController.Instance.ListOfPlayers[i].playerId == winner.playerId)
                        text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatTotalScoreState.Label.Winner");
                    else
                        text.text = string.Empty;
                }
            }
        }

        // Runs on the pass that found a winner, and only in multi-device mode. It shows
        // currentPlayer's final coins after every row has been rewarded, then calls AddCoinsToUser
        // and saves the user data.
        if (GameController.Instance.GetCurrentGameMode() == GameMode.MultiDevice && !shouldContinueUpdating)
        {
            CoinsLabel.text = PlayerController.Instance.currentPlayer.currentCoins.ToString();
            PlayerController.Instance.AddCoinsToUser();
            PlayerController.Instance.SaveUserDataToDevice();
        }
    }

    public void DoPlayAgain()
    {
        if (GameController.Instance.currentGameMode == GameMode.SingleDevice)
        {
            GameController.Instance.ResetTournament();
            GameController.Instance.SetNextGameTournament((int)GameMode.SingleDevice);
        }
        else
        {
            StartCoroutine(DoPlayAgainMultiDevice());
        }
    }

    /// <summary>
    /// Clears finish flags, then disables the button under a Waiting label and marks this device
    /// ready. It then polls playerIsReady once per frame until every slot in the player list is
    /// true. The ready flags are cleared afterwards. Only the host goes on to reset each player's
    /// played-game list and scores, send the player list, reset the tournament and start its first
    /// game.
    /// </summary>
    public IEnumerator DoPlayAgainMultiDevice()
    {
        MultiplayerConnector.Instance.ResetFinished();
        PlayAgainLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatScorePlayerState.Label.Waiting");
        PlayAgain.interactable = false;
        PlayAgain.GetComponent<Image>().sprite = disabledButtonSprite;
        
        MultiplayerConnector.Instance.SetPlayerReady();
        
        bool allPlayersReady = false;
        do
        {
            // Starts true and ANDs in each slot's flag, so one unready player keeps the loop
            // going; with an empty player list it ends after one frame.
            allPlayersReady = true;
            for (int i = 0; i < PlayerController.Instance.ListOfPlayers.Count; i++)
            {
                var playerReady = MultiplayerConnector.Instance.playerIsReady[i];
                allPlayersReady = allPlayersReady && playerReady;
            }

            // Yielding inside the loop lets other code update the ready flags between checks
            // instead of blocking the frame.
            yield return new WaitForEndOfFrame();
        } while (!allPlayersReady);

        MultiplayerConnector.Instance.ResetReady();

        //host is the first launcher
        if (MultiplayerConnector.Instance.isHost)
        {
            //send the new player with reset scores
            for (int i = 0; i < PlayerController.Instance.ListOfPlayers.Count; i++)
            {
                // Scores are cleared before SendPlayerList so the broadcast list carries the reset
                // values.
                PlayerController.Instance.ListOfPlayers[i].currentListOfGamesPlayed.Clear();
                PlayerController.Instance.ListOfPlayers[i].currentScore = 0;
                PlayerController.Instance.ListOfPlayers[i].currentTournamenetScore = 0;
            }
            MultiplayerConnector.Instance.SendPlayerList();

            GameController.Instance.ResetTournament();
            // Index 0 must exist after ResetTournament; the host sends that game id to StartGame
            // and then advances its own tournament state.
            int game = GameController.Instance.TournamentListOfGames[0];
            MultiplayerConnector.Instance.StartGame(game);
            GameController.Instance.SetNextGameTournament((int)GameMode.MultiDevice);
        }
    }
}
