/*
 * Runs the host side of the multi-device lobby. Host asks MultiplayerConnector to create a lobby,
 * keeps the returned code and shows the local player in row 0. Update shows the code once
 * hostSucceeded is set and enables the start button once canStartGame is true. It also redraws the
 * player rows whenever the player count changes. LaunchGame sends the tournament game list, starts
 * its first game and advances the host's tournament.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MultiDeviceHostGame : MonoBehaviour
{
    public TextMeshProUGUI lobbyName;
    public Button startGameButton;
    public Sprite activeStartButton;
    public Sprite disabledStartButton;
    public TextMeshProUGUI startGameText;
    public Image[] players;
    public Image[] playerIcons;
    public TextMeshProUGUI TellYourFriends;

    /// <summary>
    /// Player count last drawn; reset to 0 on enable so the first frame with canStartGame redraws
    /// the rows.
    /// </summary>
    private int lastPlayerCount;
    /// <summary>
    /// Lobby code returned by Host; empty until Host is called.
    /// </summary>
    private string lobby;

    private void OnEnable()
    {
        SetGUIText();
        lastPlayerCount = 0;
        lobby = string.Empty;
        startGameButton.GetComponent<Image>().sprite = disabledStartButton;
        startGameButton.interactable = false;
    }

    public void SetGUIText()
    {
        //reset strings
        startGameText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MD_NewGame.Button.WaitForPlayer");
        TellYourFriends.text = string.Empty;
        lobbyName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("TiTleCard.Label.Loading");
    }

    public void Host()
    {
        lobby = MultiplayerConnector.Instance.Host();

        // Assumes at least three rows: all are hidden, then only the host's own row 0 is shown.
        for (int i = 0; i < 3; i++)
            players[i].gameObject.SetActive(false);

        players[0].gameObject.SetActive(true);
        playerIcons[0].sprite = GameDataController.Instance.GetPlayerIcon(PlayerController.Instance.ListOfPlayers[0].playerIconId);
        var texts = players[0].GetComponentsInChildren<TextMeshProUGUI>();

        foreach (var text in texts)
        {
            if (text.name.Contains("You"))
            {
                text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MD_NewGame.Label.You");
            }
        }

        // The host's player is the first entry in the list and becomes currentPlayer here.
        PlayerController.Instance.currentPlayer = PlayerController.Instance.ListOfPlayers[0];
    }

    public void LaunchGame()
    {
        MultiplayerConnector.Instance.SendTournamentGameList(GameController.Instance.TournamentListOfGames);
        // Needs at least one game in TournamentListOfGames, since its first entry is the game
        // started.
        int value = GameController.Instance.TournamentListOfGames[0];

        MultiplayerConnector.Instance.StartGame(value);
        startGameText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MD_NewGame.Button.WaitForPlayer");

        GameController.Instance.SetNextGameTournament((int)GameMode.MultiDevice);
    }

    private void Update()
    {
        // Comparing with the label text means the code and the TellYourFriends hint are written
        // once, not every frame.
        if (MultiplayerConnector.Instance.hostSucceeded && !lobbyName.text.Equals(lobby))
        {
            lobbyName.text = lobby;
            TellYourFriends.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MD_NewGame.Label.TellYourFriends");
        }

        if (MultiplayerConnector.Instance.canStartGame)
        {
            if (!startGameButton.interactable)
            {
                startGameText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MD_NewGame.Button.StartGame");
                startGameButton.interactable = true;
                startGameButton.GetComponent<Image>().sprite = activeStartButton;
            }
            // Rows are redrawn only while canStartGame is true; players who joined earlier are
            // drawn as soon as it turns true, because lastPlayerCount still differs.
            if (lastPlayerCount != PlayerController.Instance.ListOfPlayers.Count)
            {
                UpdatePlayers();
                lastPlayerCount = PlayerController.Instance.ListOfPlayers.Count;
            }
        }
    }

    private void UpdatePlayers()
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

            foreach (var text in texts)
            {
                if (text.name.Contains("You"))
                {
                    if (PlayerController.Instance.ListOfPlayers[i].local)
                        text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MD_NewGame.Label.You");
                    else
                        text.text = string.Empty;
                }
            }
        }
    }
}
