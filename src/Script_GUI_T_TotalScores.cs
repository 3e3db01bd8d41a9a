/*
 * Shows the tournament summary. It lists one name and score row per played game, then the sum of
 * those scores, the stored tournament highscore and the tournament bonus. Rows are filled by
 * position in PlayerController's played-games list, so the i-th game goes into the i-th entry of
 * GameNamesLabel and GameScoresValue.
 */
using UnityEngine;
using SmartLocalization;
using TMPro;
using UnityEngine.UI;

public class Script_GUI_T_TotalScores : MonoBehaviour
{
		public TextMeshProUGUI GameScoreTitleLabel;
		public TextMeshProUGUI[] GameNamesLabel;
		public TextMeshProUGUI[] GameScoresValue;
		public TextMeshProUGUI TotalScoreLabel;
		public TextMeshProUGUI TotalScoreValue;
		public TextMeshProUGUI HighscoreLabel;
		public TextMeshProUGUI HighscoreValue;
		public TextMeshProUGUI BonusValue;
		public Image IconCoins;
		public Button ButtonPlayAgain;

		private void OnEnable ()
		{
				GlitchDebug.Log (gameObject.name + "= Active", "GUI");
				// The coin icon, bonus value and Play Again button are switched on again on each
				// enable.
				IconCoins.gameObject.SetActive (true);
				BonusValue.gameObject.SetActive (true);
				ButtonPlayAgain.gameObject.SetActive (true);
				SetGUIData (GameController.Instance.GetCurrentGameId ());
		}

		private void OnDisable ()
		{
				
				GlitchDebug.Log (gameObject.name + "= Inactive", "GUI");
			
		}

		public void SetGUIData (int gameId)
		{  
				SetGameNameLabels ();
				SetGameScoreTitleLabel (LanguageManager.Instance.GetTextValue ("T_TotalScoreState.Label.Title")); 
				SetTotalScoreLabel (LanguageManager.Instance.GetTextValue ("T_TotalScoreState.Label.Score")); 
				SetGameHighscoreLabel (LanguageManager.Instance.GetTextValue ("T_TotalScoreState.Label.Highscore")); 
				SetButtonPlayAgainLabel (LanguageManager.Instance.GetTextValue ("T_TotalScoreState.Button.PlayAgain")); 

				SetGameScoresValues ();
				SetGameHighscoreValue ();
				SetTotalScoreValue ();
				SetBonusValue ();

		}

		public void SetGameScoreTitleLabel (string gameScoreTitle_Label)
		{
				GameScoreTitleLabel.text = gameScoreTitle_Label;
		}

		public void SetGameNameLabels ()
		{
				int i = 0;
				foreach(GamePlayed game in PlayerController.Instance.GetListOfGamePlayed()) {
						// Finds the game definition by id to get its name; when no game has that
						// id, Find returns null and reading gameName throws.
						string gameName = GameDataController.Instance.GetListOfGames ().Find (x => x.gameId == game.GameId).gameName;
						// More played games than entries in GameNamesLabel would index past the
						// array.
						GameNamesLabel [i].text = gameName;
						i++;	
				}
		}

		public void SetGameScoresValues ()
		{
				int i = 0;
				foreach(GamePlayed game in PlayerController.Instance.GetListOfGamePlayed()) {
						// Each row shows that game's Highscore value, in the same order as the
						// name rows.
						GameScoresValue [i].text = game.Highscore.ToString ();
						i++;	
				}
		}

		public void SetTotalScoreLabel (string gamePoints_Label)
		{
				TotalScoreLabel.text = gamePoints_Label;
		}

		public void SetGameHighscoreLabel (string gamePoints_Label)
		{
				HighscoreLabel.text = gamePoints_Label;
		}

		public void SetTotalScoreValue ()
		{
				// Sums the same Highscore values shown in the rows: 120, 80 and 200 give 400; an
				// empty list leaves 0.
				int total = 0;
				foreach(GamePlayed game in PlayerController.Instance.GetListOfGamePlayed()) {
						total += game.Highscore;
				}
				TotalScoreValue.text = total.ToString ();
		}

		public void SetGameHighscoreValue ()
		{
				// Reads a static value on User rather than PlayerController.
				HighscoreValue.text = User.tournamentHighscore.ToString ();
		}

		public void SetBonusValue ()
		{
				// The bonus comes from GameDataController's TournamentBonus.
				BonusValue.text = GameDataController.Instance.TournamentBonus.ToString ();
		}

		private void SetButtonPlayAgainLabel (string label)
		{
				GameObjectTools.GetComponentInChildren<TextMeshProUGUI> (ButtonPlayAgain.gameObject).text = label;
		}

  
}
