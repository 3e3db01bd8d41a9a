/*
 * Drives the tournament flow through UI clicks from the main menu, then checks the game state,
 * screen text, saved prefs and player data after each step. Play All runs three mini-games in the
 * order given by TournamentListOfGames. Each test reads that order once and follows it, because
 * only the set of games is fixed. The hot-seat tests hand every game to each player in turn before
 * moving on, and they track this with MultiplayerConnector's playerFinished flags. PlayToResults
 * ends each game with the given points and bonus multiplier.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Play All and hot seat from the main menu; each mini-game is ended through its own GoToResultsScreen.
public class TournamentTests : GameTest
{
    /// <summary>
    /// Zeroes the stored coins and tournament highscore so the expected coin and highscore figures
    /// hold whatever earlier tests did.
    /// </summary>
    public TournamentTests()
    {
        User.coinsEarned = 0;
        User.tournamentHighscore = 0;
    }

    /// <summary>
    /// Follows the click with Run(2), the same pairing used after PlayAll, so the next assertion
    /// sees the state the click leads to.
    /// </summary>
    static void Next(string button)
    {
        Click(button);
        Run(2);
    }

    static PlayerData Player(int i) { return PlayerController.Instance.ListOfPlayers[i]; }

    [Fact]
    public void PlayAllPlaysTheThreeGamesAndSavesTheTotal()
    {
        ToMainMenu();
        Click("PlayAll");
        Run(2);
        List<int> order = GameController.Instance.TournamentListOfGames.ToList();
        // Points are keyed by game id rather than by position, so the 725 total holds in whatever
        // order the games come.
        var points = new Dictionary<int, int> { { 1, 100 }, { 3, 200 }, { 5, 300 } };   // + 1 bonus: 150, 225, 350
        for (int k = 0; k < 3; k++)
        {
            Assert.Equal(GameState.State_GameIntro, State);
            Assert.Equal(order[k], GameController.Instance.GetCurrentGameId());
            // k is zero-based while the progress dots are named Dot1 to Dot3, hence the added one.
            Assert.True(Find("Dot" + (k + 1)).activeInHierarchy);
            PlayToResults(points[order[k]], 1);
            Assert.Equal(GameState.State_T_Score, State);
            Next(k < 2 ? "NextGame" : "TotalScores");
        }

        Assert.Equal(GameState.State_TotalScores, State);
        // 150 + 225 + 350 = 725; since the highscore started at 0, the same value becomes the
        // highscore and is saved under T_HIGHSCORE.
        Assert.Equal("725", Line("T_TotalScores/TotalScoreValue"));
        Assert.Equal("725", Line("T_TotalScores/HighscoreValue"));
        Assert.Equal("50", Line("T_TotalScores/Bonus/Value"));
        Assert.Equal("90", Line("TotalCoins/Value"));   // 10 + 10 + 20 for the games, 50 tournament bonus
        Assert.Equal(725, PlayerPrefs.GetInt("T_HIGHSCORE"));

        // Play Again starts a fresh three-game tournament back at the intro screen.
        Next("PlayAgain");
        Assert.Equal(GameState.State_GameIntro, State);
        Assert.Equal(3, GameController.Instance.TournamentListOfGames.Count);
    }

    [Fact]
    public void TwoPlayerHotSeatNamesEachWinnerAndEndsWithTheCoins()
    {
        ToMainMenu();
        Click("Multiplayer");
        Click("Play");
        Click("TwoPlayers");
        Assert.Contains("Player 2", Screen());
        Next("StartGame");
        Assert.Equal(2, MultiplayerConnector.Instance.playerFinished.Length);

        // Rows are games and columns are players one and two, giving totals of 100+300+100 = 500
        // and 200+100+100 = 400.
        int[,] scores = { { 100, 200 }, { 300, 100 }, { 100, 100 } };
        string[] winners = { "Player2", "Player1", "Player1" };   // a tie goes to the first player
        for (int g = 0; g < 3; g++)
        {
            Assert.Equal("Player 1", Line("GameIntro/Start/Label"));
            PlayToResults(scores[g, 0], 0);
            Assert.Equal(GameState.State_SD_Score, State);
            Assert.Equal("Next player", Line("MultiScore/Next/Label"));
            Next("Next");
            Assert.Equal("Player 2", Line("GameIntro/Start/Label"));
            PlayToResults(scores[g, 1], 0);
            // The winner is only shown after the second player has finished the same game.
            Assert.Equal("Winner!", Line("MultiScore/Players/" + winners[g] + "/Winner"));
            Assert.Equal(g < 2 ? "Next game" : "Final scores", Line("MultiScore/Next/Label"));
            Next("Next");
        }

        Assert.Equal(GameState.State_SD_TotalScore, State);
        Assert.Equal("500", Line("MultiTotalScore/Players/Player1/ScoreValue"));
        Assert.Equal("400", Line("MultiTotalScore/Players/Player2/ScoreValue"));
        Assert.Equal("Winner!", Line("MultiTotalScore/Players/Player1/Winner"));
        Assert.Equal(100, Player(0).currentCoins);
        Assert.Equal(50, Player(1).currentCoins);

        Next("Back");
        Assert.Equal(GameState.State_MultiplayerMenu, State);
    }

    [Fact]
    public void EachGameGoesToEveryPlayerInTurnThenTheNextGameComes()
    {
        ToMainMenu();
        Click("Multiplayer");
        Click("Play");
        Click("ThreePlayers");
        Next("StartGame");
        List<int> order = GameController.Instance.TournamentListOfGames.ToList();
        // The list is sorted before comparing because the games may be dealt in any order.
        Assert.Equal(new[] { 1, 3, 5 }, order.OrderBy(id => id));

        for (int p = 0; p < 3; p++)
        {
            Assert.Equal(order[0], GameController.Instance.GetCurrentGameId());
            Assert.Same(Player(p), PlayerController.Instance.currentPlayer);
            PlayToResults(10, 0);
            // Once all three flags are set, the next game begins with player one and every flag is
            // cleared, as checked after the loop.
            Assert.True(MultiplayerConnector.Instance.playerFinished[p]);
            Next("Next");
        }
        Assert.Equal(order[1], GameController.Instance.GetCurrentGameId());
        Assert.Same(Player(0), PlayerController.Instance.currentPlayer);
        Assert.Equal(new[] { false, false, false }, MultiplayerConnector.Instance.playerFinished);
    }
}
