/*
 * Fills the WebGL score screen with no animation. When enabled it chooses between the Next Game
 * and Total Scores buttons by whether tournament games remain, then writes localized labels and
 * values read from GameController and PlayerController. The points text shows the ended game's
 * score directly, and the reward message is fixed text.
 */
using UnityEngine;
using SmartLocalization;
using Holoville.HOTween;
using TMPro;
using UnityEngine.UI;

public class Script_GUI_T_ScoreWebGL : MonoBehaviour
{
		public TextMeshProUGUI PointsLabel;
		public TextMeshProUGUI PointsValue;
		public TextMeshProUGUI BonusLabel;
		public TextMeshProUGUI BonusValue;
		public TextMeshProUGUI GameScoreLabel;
		public TextMeshProUGUI GameScoreValue;
		public TextMeshProUGUI GameHighscoreLabel;
		public TextMeshProUGUI GameHighscoreValue;
		public TextMeshProUGUI MessageReward;
		public Button ButtonNextGame;
		public Button ButtonTotalScores;

		private void OnEnable ()
		{
				GlitchDebug.Log (gameObject.name + "= Active", "GUI");
				// With no games left in the tournament list only Total Scores is shown; otherwise
				// only Next Game.
				if (GameController.Instance.TournamentListOfGames.Count == 0) {
						ButtonNextGame.gameObject.SetActive (false);
						ButtonTotalScores.gameObject.SetActive (true);
				} else {
						ButtonNextGame.gameObject.SetActive (true);
						ButtonTotalScores.gameObject.SetActive (false);
				}
				SetGUIData (GameController.Instance.GetCurrentGameId ());

		}

		private void OnDisable ()
		{
				
				GlitchDebug.Log (gameObject.name + "= Inactive", "GUI");
		
		}

		public void SetGUIData (int gameId)
		{  
				SetGamePointsLabel (LanguageManager.Instance.GetTextValue ("SG_ScoreState.Label.Points")); 
				SetGamePointsValue ();
				// The bonus label key ends with the current game's id, for example
				// "SG_ScoreState.Label.BonusGame_3".
				SetBonusLabel (LanguageManager.Instance.GetTextValue ("SG_ScoreState.Label.BonusGame_" + GameController.Instance.GetCurrentGame ().gameId)); 
				SetBonusValue ();
				SetGameScoreLabel (LanguageManager.Instance.GetTextValue ("T_ScoreState.Label.Score"));
				SetGameHighscoreLabel (LanguageManager.Instance.GetTextValue ("T_ScoreState.Label.Highscore")); 
				SetButtonNextGameLabel (LanguageManager.Instance.GetTextValue ("T_ScoreState.Button.NextGame"));
				SetButtonTotalScoresLabel (LanguageManager.Instance.GetTextValue ("T_ScoreState.Button.TotalScores"));
				SetGameScoreValue ();
				SetGameHighscoreValue ();
				SetMessageRewardValue (string.Empty);

		}

		private void SetGamePointsLabel (string pointsLabel)
		{
				PointsLabel.text = pointsLabel;
		}

		private void SetGamePointsValue ()
		{
				// Writes the ended game's score at once, with no count-up.
				PointsValue.text = GameController.Instance.GetEndedGameScore ().ToString ();
		}

		private void SetBonusLabel (string bonusLabel)
		{
				BonusLabel.text = bonusLabel;
		}

		private void SetBonusValue ()
		{
				// Bonus action count and base value, for example "4 x 50".
				BonusValue.text = GameController.Instance.GetEndedGameBonusActions () + " x " + GameController.Instance.GetCurrentGame ().bonusBaseValue.ToString ();

		}

		private void SetGameScoreLabel (string label)
		{
				GameScoreLabel.text = label;
		}

		private void SetGameScoreValue ()
		{

				GameScoreValue.text = PlayerController.Instance.currentPlayer.currentScore.ToString ();
		}

		private void SetGameHighscoreLabel (string value)
		{
				GameHighscoreLabel.text = value;
		}

		private void SetGameHighscoreValue ()
		{
				int gameId = GameController.Instance.currentGame.gameId;
				GameHighscoreValue.text = PlayerController.Instance.GetUserHighscoreByGameId (gameId).ToString ();
		}

		/// <summary>
		/// Writes the same fixed text whatever argument is passed.
		/// </summary>
		public void SetMessageRewardValue (string something)
		{
				MessageReward.text = "WAY TO GO"; 
		}

		private void SetButtonNextGameLabel (string label)
		{ 
				// Button labels here are looked up as legacy UI Text rather than TextMeshProUGUI,
				// so the button objects need a Text child for the label to be set.
				GameObjectTools.GetComponentInChildren<Text> (ButtonNextGame.gameObject).text = label;

		}

		private void SetButtonTotalScoresLabel (string label)
		{ 
				GameObjectTools.GetComponentInChildren<Text> (ButtonTotalScores.gameObject).text = label;
		}

		public void SetGameStateTotalScores ()
		{ 
				// Moves the game to the total scores screen.
				GameController.Instance.UpdateGameState (GameState.State_TotalScores);
		}
		
}
