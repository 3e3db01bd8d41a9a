/*
 * Fills a total-scores screen each time it is enabled: localized titles and button text, one name
 * and score row per played game, the summed score and the tournament highscore. Names and scores
 * walk the same played-games list in the same order, so row i of both arrays describes the same
 * game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using TMPro;
using Hashtable = System.Collections.Hashtable;
using System.Collections;
using SmartLocalization;
using Utilities;
using UnityEngine.UI;


public class Script_GUI_T_TotalScoresWebGL : MonoBehaviour
{
    public TextMeshProUGUI GameScoreTitleLabel;
    public TextMeshProUGUI[] GameNamesLabel;
    public TextMeshProUGUI[] GameScoresValue;
    public TextMeshProUGUI TotalScoreLabel;
    public TextMeshProUGUI TotalScoreValue;
    public TextMeshProUGUI HighscoreLabel;
    public TextMeshProUGUI HighscoreValue;
    public Button ButtonPlayAgain;

    public TextMeshProUGUI FullExprienceLabelWebGL;
    public TextMeshProUGUI DownloadFreeLabelWebGL;
    private enum localSates { gameScore, lastGameScore };

    void OnEnable()
    {
        // The play-again button is made active again on every enable, before the labels are
        // filled.
        ButtonPlayAgain.gameObject.SetActive(true);
        SetGUIData(GameController.Instance.GetCurrentGameId());

    }

    public void SetGUIData(int gameId)
    {
        SetGameNameLabels();

        SetGameScoreTitleLabel(LanguageManager.Instance.GetTextValue("T_TotalScoreState.Label.Title"));
        SetTotalScoreLabel(LanguageManager.Instance.GetTextValue("T_TotalScoreState.Label.Score"));
        SetGameHighscoreLabel(LanguageManager.Instance.GetTextValue("T_TotalScoreState.Label.Highscore"));
        SetButtonPlayAgainLabel(LanguageManager.Instance.GetTextValue("T_TotalScoreState.Button.PlayAgain"));

        SetGameScoresValues();
        SetGameHighscoreValue();
        SetTotalScoreValue();

        FullExprienceLabelWebGL.text = LanguageManager.Instance.GetTextValue("WebGL.GetApp.Label.FullExperience");
        DownloadFreeLabelWebGL.text = LanguageManager.Instance.GetTextValue("WebGL.GetApp.Label.DownloadFree");
    }

    public void SetGameScoreTitleLabel(string gameScoreTitle_Label)
    {
        GameScoreTitleLabel.text = gameScoreTitle_Label;
    }

    public void SetGameNameLabels()
    {
        int itemIndex = 0;

        // Precondition: the played-games list must not hold more entries than GameNamesLabel has
        // elements. Each GameId also needs a match in the game list, because the result of Find is
        // dereferenced directly.
        foreach (GamePlayed gamePlayed in PlayerController.Instance.GetListOfGamePlayed())
        {
            string gameName = GameDataController.Instance.GetListOfGames().Find(x => x.gameId == gamePlayed.GameId).gameName;
           
            GameNamesLabel[itemIndex].text = gameName;
            itemIndex++;
        }
    }

    public void SetGameScoresValues()
    {
        int itemIndex = 0;

        foreach (GamePlayed gamePlayed in PlayerController.Instance.GetListOfGamePlayed())
        {
            // Each row shows that game's Highscore, which is the same value SetTotalScoreValue
            // adds up.
            GameScoresValue[itemIndex].text = gamePlayed.Highscore.ToString();
            itemIndex++;
        }
    }

    public void SetTotalScoreLabel(string gamePoints_Label)
    {
        TotalScoreLabel.text = gamePoints_Label;
    }

    public void SetGameHighscoreLabel(string gamePoints_Label)
    {
        HighscoreLabel.text = gamePoints_Label;
    }

    public void SetTotalScoreValue()
    {
        int totalScore = 0;

        foreach (GamePlayed x in PlayerController.Instance.GetListOfGamePlayed())
        {

            // Sums each played game's Highscore; for two games with 120 and 80 the label shows
            // 200, and an empty list shows 0.
            totalScore = totalScore + x.Highscore;
        }

        TotalScoreValue.text = totalScore.ToString();
    }

    public void SetGameHighscoreValue()
    {
        // Unlike the total, this comes from User.tournamentHighscore, not from the played-games
        // list.
        HighscoreValue.text = User.tournamentHighscore.ToString();
    }

    private void SetButtonPlayAgainLabel(string label)
    {
        // The label is the first TextMeshProUGUI found under the button, found through
        // GameObjectTools.
        GameObjectTools.GetComponentInChildren<TextMeshProUGUI>(ButtonPlayAgain.gameObject).text = label;
    }
}
