/*
 * Lights one progress dot for the current tournament game each time the object is enabled, and
 * hides every dot when it is disabled; in single-game mode the object deactivates itself instead.
 * The dot index comes from the current player's played-game count. During the intro or pause state
 * it is that count. Otherwise it is count minus one when the last played game is the current game,
 * and the count itself when not.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Script_GUI_DotsControl : MonoBehaviour
{
    private int numberOfGames;
    /// <summary>
    /// Zero-based position of the current game; e.g. two games played with the intro showing gives
    /// index 2, the third dot.
    /// </summary>
    private int gameOrderIndex;

    public List<Image> ListOfImageDots = new List<Image>();

    void Awake()
    {
    }

    void OnEnable()
    {
        if (GameController.Instance.GetCurrentGameMode() == GameMode.SingleGame)
        {
            gameObject.SetActive(false);
            return;
        }

        if (GameController.Instance.currentGameState == GameState.State_GameIntro || GameController.Instance.currentGameState == GameState.State_GamePause)
        {
            gameOrderIndex = PlayerController.Instance.currentPlayer.currentListOfGamesPlayed.Count;

            // Only indexes 0 to 5 light a dot, so ListOfImageDots needs at least six entries for
            // every reachable index.
            if (0 <= gameOrderIndex && gameOrderIndex < 6)
            {
                var dot = ListOfImageDots[gameOrderIndex];
                dot.gameObject.SetActive(true);
            }
        }
        else
        {
            var list = PlayerController.Instance.currentPlayer.currentListOfGamesPlayed;
            // Once a game is finished the played list already ends with it, so the dot steps back
            // one: a list of 3 ending with the current game's id gives index 2.
            if (list.Count > 0 && list[list.Count - 1].GameId == GameController.Instance.currentGame.gameId)
            {
                gameOrderIndex = PlayerController.Instance.currentPlayer.currentListOfGamesPlayed.Count - 1;

                if (0 <= gameOrderIndex && gameOrderIndex < 6)
                {
                    var dot = ListOfImageDots[gameOrderIndex];
                    dot.gameObject.SetActive(true);
                }
            }
            else
            {
                gameOrderIndex = PlayerController.Instance.currentPlayer.currentListOfGamesPlayed.Count;

                if (0 <= gameOrderIndex && gameOrderIndex < 6)
                {
                    var dot = ListOfImageDots[gameOrderIndex];
                    dot.gameObject.SetActive(true);
                }
            }
        }
    }

    void OnDisable()
    {
        // Turning every dot off ensures the next OnEnable leaves exactly the one dot it lights.
        ResetDots();
    }

    private void ResetDots()
    {
        foreach (var dot in ListOfImageDots)
        {
            dot.transform.transform.gameObject.SetActive(false);
        }
    }
}
