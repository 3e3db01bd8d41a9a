/*
 * Runs the main menu and Play All with the platform set to WebGLPlayer. It checks that the WebGL
 * versions of the menu, score and total-score screens appear, that coin totals are absent, and
 * that the labels match the localization tables. The platform is switched in the constructor and
 * set back to LinuxPlayer in Dispose.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The WebGL build's own main menu and tournament screens (`--platform WebGLPlayer`).
public class WebGLTests : GameTest
{
    public WebGLTests()
    {
        Application.platform = RuntimePlatform.WebGLPlayer;
        User.tournamentHighscore = 0;
    }

    /// <summary>
    /// Restores the platform before the base cleanup so later test classes do not run as WebGL.
    /// </summary>
    public override void Dispose()
    {
        Application.platform = RuntimePlatform.LinuxPlayer;
        base.Dispose();
    }

    [Fact]
    public void MainMenuIsTheWebGLOneWithItsLogoByLanguage()
    {
        ToMainMenu();
        Assert.NotNull(Object.FindObjectOfType<Script_GUI_MaiMenuWebGL>());
        Assert.Null(Object.FindObjectOfType<Script_GUI_MaiMenu>());
        Assert.Equal("Play All", Line("MainMenu/PlayAll/Label"));
        Assert.Contains("Clickable: Pancake, Jiujitsu, Segway, PlayAll, Settings, Mute[off]\n", Screen());
        Assert.DoesNotContain("TotalCoins", Screen());

        // After switching to Spanish, the test turns the menu off and on again and then expects
        // the Spanish logo and the localized Play All label.
        LanguageManager.Instance.ChangeLanguage("es");
        Find("MainMenu").SetActive(false);
        Find("MainMenu").SetActive(true);
        Assert.Equal("WBB_FFA_Logo_2004x586_es", Find("Logo").GetComponent<Image>().sprite.name);
        Assert.Equal(LanguageManager.Instance.GetTextValue("MainMenuState.Button.PlayAll"), Line("MainMenu/PlayAll/Label"));
    }

    [Fact]
    public void PlayAllEndsOnTheWebGLScoreScreens()
    {
        ToMainMenu();
        Click("PlayAll");
        Run(2);
        for (int k = 0; k < 3; k++)
        {
            // Each game ends with 100 points and a multiplier of 2, which the score screen shows
            // as "2 x" the current game's bonusBaseValue.
            PlayToResults(100, 2);
            Assert.NotNull(Object.FindObjectOfType<Script_GUI_T_ScoreWebGL>());
            Assert.Equal("100", Line("T_Score/Panel/PointsValue"));
            Assert.Equal("2 x " + GameController.Instance.GetCurrentGame().bonusBaseValue, Line("T_Score/Panel/BonusValue"));
            string button = k < 2 ? "NextGame" : "TotalScores";
            Assert.Equal(LanguageManager.Instance.GetTextValue("T_ScoreState.Button." + button), Line("T_Score/" + button + "/Label"));
            Click(button);
            Run(2);
        }
        Assert.Equal(GameState.State_TotalScores, State);
        Assert.NotNull(Object.FindObjectOfType<Script_GUI_T_TotalScoresWebGL>());
        int total = int.Parse(Line("T_TotalScores/TotalScoreValue"));
        // Three games at 100 points each, plus twice the bonus bases of 50, 25 and 50: 300 + 250 =
        // 550.
        Assert.Equal(300 + 2 * (50 + 25 + 50), total);
        Assert.Equal(total.ToString(), Line("T_TotalScores/HighscoreValue"));
        Assert.Equal(LanguageManager.Instance.GetTextValue("WebGL.GetApp.Label.DownloadFree"), Line("GetApp/DownloadFree"));
        Assert.DoesNotContain("TotalCoins", Screen());
    }
}
