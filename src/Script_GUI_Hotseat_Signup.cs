/*
 * Handles the first hot-seat sign-up step: it empties the player list on enable, creates as many
 * players as the chosen count, each under a fresh Guid, and then moves the game to the second
 * sign-up state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Script_GUI_Hotseat_Signup : MonoBehaviour 
{
    #region Variables

    //Buttons
    public Button players2;
    public Button players3;

    public TextMeshProUGUI howMany;
    
    #endregion

    //-----------------------------------------------------------------------------

    #region MonoBehaviour

    void OnEnable()
    {
        // Each sign-up starts from an empty list, so players from an earlier session aren't kept.
        if (PlayerController.Instance.ListOfPlayers.Count != 0)
        {
            PlayerController.Instance.ClearPlayerList();
        }

        SetGUIText();
    }

    #endregion

    //-----------------------------------------------------------------------------
    #region Methods

    public void SetGUIText()
    {
        howMany.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatSignUpState.Label.HowMany");
    }

    public void PlayersSelected() // called from button
    {
        PlayerController.Instance.InstantiatePlayer(true, System.Guid.NewGuid());
    }

    public void SetNumberOfPlayers(int numberOfPlayers)
    {
        // One player per count; choosing 3 creates three players before the state change.
        for (int i = 0; i < numberOfPlayers; i++)
        {
            PlayersSelected();
        }

        UpdateGameState((int)GameState.State_SD_SignUpStep2);
    }

    /// <summary>
    /// Int overload for button events; it forwards the state number unchanged.
    /// </summary>
    public void UpdateGameState(int gameState)
    {
        GameController.Instance.UpdateGameState(gameState);
    }

    #endregion
}
