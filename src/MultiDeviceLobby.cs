/*
 * Shows the lobby to a device that joined a hosted game: the lobby code from MultiplayerConnector,
 * the waiting and connected messages, and one row per player in PlayerController's list. OnEnable
 * hides all rows and resets the drawn count to 0. Update therefore redraws the rows on the first
 * frame with players, and again whenever the count changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MultiDeviceLobby : MonoBehaviour
{
    public TextMeshProUGUI lobbyName;
    public Image[] players;
    public Image[] playerIcons;
    
    public TextMeshProUGUI WaitingText;
    public TextMeshProUGUI YouAreNowConnectedText;

    /// <summary>
    /// Count last drawn; only a change in count, not in player data, triggers a redraw.
    /// </summary>
    private int lastPlayerCount;

    private void OnEnable()
    {
        SetGUIText();
        lastPlayerCount = 0;
        for (int i = 0; i < players.Length; i++)
            players[i].gameObject.SetActive(false);
    }

    public void SetGUIText()
    {
        WaitingText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MD_JoinGameLobbyState.Label.WaitingForHost");
        YouAreNowConnectedText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MD_JoinGameLobbyState.Label.YouAreNowConnected");
        // The lobby code is read when the screen is enabled, not refreshed by Update.
        lobbyName.text = MultiplayerConnector.Instance.lobby;
    }

    private void Update()
    {
        if (lastPlayerCount != PlayerController.Instance.ListOfPlayers.Count)
        {
            UpdatePlayers();
            lastPlayerCount = PlayerController.Instance.ListOfPlayers.Count;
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
                    // Only the player flagged local on this device is labelled You; other rows get
                    // empty text.
                    if (PlayerController.Instance.ListOfPlayers[i].local)
                    {
                        text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MD_JoinGameLobbyState.Label.You");
                    }
                    else
                    {
                        text.text = string.Empty;
                    }
                }
            }
        }
    }
}
