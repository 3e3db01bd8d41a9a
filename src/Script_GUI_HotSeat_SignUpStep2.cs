/*
 * Shows the second hot-seat sign-up step: localized labels for the player slots and start button,
 * plus one visible slot with its icon for each player already in the player list; every slot is
 * hidden again on enable and on disable.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Script_GUI_HotSeat_SignUpStep2 : MonoBehaviour 
{
    #region Variables
    
    //! Buttons
    public Button startGameButton;
    public TextMeshProUGUI startGameText;

    //! PlayerList
    public Image[] players;
    public Image[] playerIcons;

    public TextMeshProUGUI selectPlayers;
    public TextMeshProUGUI player1;
    public TextMeshProUGUI player2;
    public TextMeshProUGUI player3;
    
    #endregion

    //-----------------------------------------------------------------------------

    #region MonoBehaviour

    void OnEnable()
    {
        // All slots are hidden first so that only the current players' slots end up shown by
        // SetGUIData.
        for (int i = 0; i < players.Length; i++)
        {
            players[i].gameObject.SetActive(false);
        }

        SetGUIData();
    }

    void OnDisable()
    {
        for (int i = 0; i < players.Length; i++)
        {
            players[i].gameObject.SetActive(false);
        }
    }

    #endregion

    //-----------------------------------------------------------------------------
    #region Methods

    public void SetGUIData()
    {
        selectPlayers.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatSignUpState.Label.SelectPlayers");
        player1.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatSignUpState.Button.Player1");
        player2.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatSignUpState.Button.Player2");
        player3.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatSignUpState.Button.Player3");
        startGameText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MultiplayerMenuState.SD.Label");

        // Slot i shows ListOfPlayers[i]; with two players, slots 0 and 1 appear and slot 2 stays
        // hidden. Both arrays need at least as many entries as there are players.
        for (int i = 0; i < PlayerController.Instance.GetListOfPlayers().Count; i++)
        {
            players[i].gameObject.SetActive(true);
            playerIcons[i].sprite = GameDataController.Instance.GetPlayerIcon(PlayerController.Instance.ListOfPlayers[i].playerIconId);
        }

    }
    #endregion

}
