/*
 * Runs the animated end-of-game screen in a tournament. When enabled it chooses between the Next
 * Game and Total Scores buttons and fills every label from localization and the game and player
 * controllers. It then makes all texts transparent and starts a HOTween chain. The chain runs in
 * steps: the points row slides in and counts up, then the bonus row, then the remaining results
 * fade in. Each later step is started from RestoreFontSize using the step number passed in the
 * previous tween's OnComplete parameters. OnDisable kills every tween and restores positions, font
 * sizes and full alpha, so each enable starts from the same layout.
 */
using UnityEngine;
using SmartLocalization;
using Holoville.HOTween;
using TMPro;
using UnityEngine.UI;

public class Script_GUI_T_Score : MonoBehaviour
{
		public TextMeshProUGUI PointsLabel;
		public TextMeshProUGUI PointsValue;
		public TextMeshProUGUI BonusLabel;
		public TextMeshProUGUI BonusValue;
		public TextMeshProUGUI GameScoreLabel;
		public TextMeshProUGUI GameScoreValue;
		public TextMeshProUGUI GameHighscoreLabel;
		public TextMeshProUGUI GameHighscoreValue;
		public TextMeshProUGUI GameCoinsValue;
		public Image CoinsIcon;
		public TextMeshProUGUI MessageReward;
		public TextMeshProUGUI MessageReward_webgl;
		public Button ButtonNextGame;
		public Button ButtonTotalScores;

		/// <summary>
		/// Tweened by name through the "scorePlus" string during the count-up, so renaming this
		/// field breaks that tween; SetGamePointsValue prints it on every update.
		/// </summary>
		public int scorePlus;
		public int bonusPlus;
		public int totalScore;
		public float currentFontSize;

		/// <summary>
		/// Layout captured in Awake before any tween moves the labels; ResetAnimations puts the
		/// labels back here.
		/// </summary>
		private Vector3 initPoisitionPoints;
		private Vector3 initPositionBonus;
		private float initFontSize;
		/// <summary>
		/// Y value from which the points and bonus labels slide in, computed in Awake.
		/// </summary>
		private float panelTopPosition;
		private Vector2 startPosition;
		private Vector2 endPosition;
		/// <summary>
		/// Sequence for the points step.
		/// </summary>
		private Sequence seq1;
		private Sequence seq2;
   

		private void Awake ()
		{
				initFontSize = PointsLabel.fontSize;
				initPoisitionPoints = PointsLabel.rectTransform.localPosition;
				initPositionBonus = BonusLabel.rectTransform.localPosition;
				// Parent rect height times this label's vertical pivot: a parent 400 units high
				// with a pivot y of 0.5 gives 200.
				panelTopPosition = PointsLabel.transform.parent.GetComponent<RectTransform> ().rect.height * PointsLabel.transform.GetComponent<RectTransform> ().pivot.y;
				// Keeps the label's own anchored x and uses the computed top y, so the slide-in is
				// purely vertical.
				startPosition = new Vector2 (PointsLabel.rectTransform.anchoredPosition.x, panelTopPosition);
	
		}

		private void OnEnable ()
		{
				GlitchDebug.Log (gameObject.name + "= Active", "GUI");
				// With no games left in the tournament list only Total Scores is offered;
				// otherwise only Next Game.
				if (GameController.Instance.TournamentListOfGames.Count == 0) {
						ButtonNextGame.gameObject.SetActive (false);
						ButtonTotalScores.gameObject.SetActive (true);
				} else {
						ButtonNextGame.gameObject.SetActive (true);
						ButtonTotalScores.gameObject.SetActive (false);
				}
				SetGUIData (GameController.Instance.GetCurrentGameId ());
				// Every text and the coin icon start fully transparent so the tweens can fade them
				// in; ResetAnimations sets them opaque again.
				PointsLabel.color = PointsLabel.color.SetA (0f);
				PointsValue.color = PointsValue.color.SetA (0f);
				BonusLabel.color = BonusLabel.color.SetA (0f);
				BonusValue.color = BonusValue.color.SetA (0f);
				GameScoreLabel.color = GameScoreLabel.color.SetA (0f);
				GameScoreValue.color = GameScoreValue.color.SetA (0f);
				GameHighscoreLabel.color = GameHighscoreLabel.color.SetA (0f);
				GameHighscoreValue.color = GameHighscoreValue.color.SetA (0f);
				GameCoinsValue.color = GameCoinsValue.color.SetA (0f);
				CoinsIcon.color = CoinsIcon.color.SetA (0f);
				MessageReward.color = MessageReward.color.SetA (0f);
				MessageReward_webgl.color = MessageReward_webgl.color.SetA (0f);
				AnimateScore ();
				
		}

		private void AnimateScore ()
		{
				float duration = .7f;
				// The label fade is a separate tween running alongside the sequence, not a step of
				// it.
				HOTween.To (PointsLabel, duration, new TweenParms ().Prop ("color", PointsLabel.color.SetA (1f)));
				seq1 = new Sequence (new SequenceParms ());
				// HOTween.From animates from startPosition back to the label's current
				// anchoredPosition, so the label slides in from the top y.
				seq1.Append (HOTween.From (PointsLabel.rectTransform, duration, new TweenParms ().Prop ("anchoredPosition", startPosition )));
				seq1.Append (HOTween.To (PointsValue, .25f, new TweenParms ().Prop ("color", PointsValue.color.SetA (1f))));
				// Counts scorePlus up to the ended game's score over 0.7 seconds, rewriting
				// PointsValue on each update; on completion RestoreFontSize gets PointsValue and
				// step 2, which starts the bonus step.
				seq1.Append (HOTween.To (this, duration, new TweenParms ().Prop ("scorePlus", GameController.Instance.GetEndedGameScore ()).OnUpdate (SetGamePointsValue).OnComplete (RestoreFontSize, PointsValue, 2)));
				seq1.Play ();

		}

		/// <summary>
		/// Second step: the bonus label fades and slides in like the points label, then the value
		/// fades in and its completion passes step 3 to start AnimateResults.
		/// </summary>
		private void AnimateBonusActions ()
		{
				float duration = .7f;
				HOTween.To (BonusLabel, duration, new TweenParms ().Prop ("color", BonusLabel.color.SetA (1f)));
				Sequence bonusSequence = new Sequence (new SequenceParms ());
				bonusSequence.Append (HOTween.From (BonusLabel.rectTransform, duration, new TweenParms ().Prop ("anchoredPosition", startPosition )));
				bonusSequence.Append (HOTween.To (BonusValue, .25f, new TweenParms ().Prop ("color", BonusValue.color.SetA (1f)).OnComplete (RestoreFontSize, BonusValue, 3)));
				bonusSequence.Play ();	

		}

		private void AnimateResults ()
		{
				float duration = 1;
				// Final step: all remaining result texts and the coin icon fade to full alpha
				// together over one second.
				HOTween.To (BonusLabel, duration, new TweenParms ().Prop ("color", BonusLabel.color.SetA (1f)));
				HOTween.To (BonusValue, duration, new TweenParms ().Prop ("color", BonusValue.color.SetA (1f)));
				HOTween.To (GameScoreLabel, duration, new TweenParms ().Prop ("color", GameScoreLabel.color.SetA (1f)));
				HOTween.To (GameScoreValue, duration, new TweenParms ().Prop ("color", GameScoreValue.color.SetA (1f)));
				// A current score above the stored highscore for this game adds another
				// GameScoreValue tween tagged step 4 and plays the NewHighscore sound; step 4
				// matches no branch in RestoreFontSize, so it only restores the font size.
				if (PlayerController.Instance.currentPlayer.currentScore > PlayerController.Instance.GetUserHighscoreByGameId (GameController.Instance.GetCurrentGame ().gameId)) {
						HOTween.To (GameScoreValue, duration, new TweenParms ().Prop ("color", GameScoreValue.color.SetA (1f)).OnComplete (RestoreFontSize, GameScoreValue, 4));
						SystemAudioController.Instance.PlayOneShot ("NewHighscore");
				}
				HOTween.To (GameHighscoreLabel, duration, new TweenParms ().Prop ("color", GameHighscoreLabel.color.SetA (1f)));
				HOTween.To (GameHighscoreValue, duration, new TweenParms ().Prop ("color", GameHighscoreValue.color.SetA (1f)));
				HOTween.To (GameCoinsValue, duration, new TweenParms ().Prop ("color", GameCoinsValue.color.SetA (1f)));
				HOTween.To (CoinsIcon, duration, new TweenParms ().Prop ("color", CoinsIcon.color.SetA (1f)));
				HOTween.To (MessageReward, duration, new TweenParms ().Prop ("color", MessageReward.color.SetA (1f)));
				HOTween.To (MessageReward_webgl, duration, new TweenParms ().Prop ("color", MessageReward_webgl.color.SetA (1f)));
		}

		/// <summary>
		/// Shared completion callback: parms[0] is the text to restore and parms[1] the step
		/// number. Step 2 starts the bonus animation and step 3 the results. Each call turns auto
		/// sizing back on, resets the font to the size read in Awake and zeroes the counters.
		/// </summary>
		private void RestoreFontSize (TweenEvent e)
		{
				// Without parameters only the counters are reset.
				if (e.parms != null) {
						var textMeshPro = e.parms [0] as TextMeshProUGUI;
						int walkthroughNumber = (int)e.parms [1];
						textMeshPro.enableAutoSizing = true;
						if (walkthroughNumber == 2)
								AnimateBonusActions ();
						else if (walkthroughNumber == 3)
								AnimateResults ();
						textMeshPro.fontSize = initFontSize;
				}
				// Zeroing here lets the next count-up start from zero; PointsValue keeps its last
				// printed number because no further update runs.
				scorePlus = 0;
				bonusPlus = 0;
				totalScore = 0;
						
		}

		private void OnDisable ()
		{
				
				GlitchDebug.Log (gameObject.name + "= Inactive", "GUI");
				// Stopping and restoring everything here means a screen hidden mid-animation
				// reappears in the same starting layout.
				ResetAnimations ();
		}

		public void SetGUIData (int gameId)
		{  
				SetGamePointsLabel (LanguageManager.Instance.GetTextValue ("SG_ScoreState.Label.Points")); 
				SetGamePointsValue ();
				// The bonus label key ends with the current game's id, so game id 3 reads
				// "SG_ScoreState.Label.BonusGame_3".
				SetBonusLabel (LanguageManager.Instance.GetTextValue ("SG_ScoreState.Label.BonusGame_" + GameController.Instance.GetCurrentGame ().gameId)); 
				SetBonusValue ();
				SetGameScoreLabel (LanguageManager.Instance.GetTextValue ("T_ScoreState.Label.Score"));
				SetGameHighscoreLabel (LanguageManager.Instance.GetTextValue ("T_ScoreState.Label.Highscore")); 
				SetButtonNextGameLabel (LanguageManager.Instance.GetTextValue ("T_ScoreState.Button.NextGame"));
				SetButtonTotalScoresLabel (LanguageManager.Instance.GetTextValue ("T_ScoreState.Button.TotalScores"));
				SetGameScoreValue ();
				SetGameHighscoreValue ();
				SetCoinsEarnedValue ();
				SetMessageRewardValue ();

		}

		private void SetGamePointsLabel (string pointsLabel)
		{
				PointsLabel.text = pointsLabel;
		}

		private void SetGamePointsValue ()
		{
				
				// Shows the counter rather than the final score, so during the count-up the text
				// holds the in-between value.
				PointsValue.text = scorePlus.ToString ();
		}

		private void SetBonusLabel (string bonusLabel)
		{
				BonusLabel.text = bonusLabel;
		}

		private void SetBonusValue ()
		{
				
				// Shows the bonus action count and the game's base value, for example 4 actions
				// and a base of 50 give "4 x 50".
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

		public void SetCoinsEarnedValue ()
		{
				GameCoinsValue.text = PlayerController.Instance.currentPlayer.currentCoins.ToString ();
		}

		public void SetMessageRewardValue ()
		{
				// The key ends with the integer value of the score type, so a type with value 2
				// reads "...RewardMessage_2"; the text is uppercased and written to both reward
				// labels.
				MessageReward.text = LanguageManager.Instance.GetTextValue ("SG.ScoreSate.Value.RewardMessage_" + (int)GameController.Instance.GetScoreDefinition ().scoreType).ToUpper ();
				MessageReward_webgl.text = LanguageManager.Instance.GetTextValue ("SG.ScoreSate.Value.RewardMessage_" + (int)GameController.Instance.GetScoreDefinition ().scoreType).ToUpper ();
		}

		private void SetButtonNextGameLabel (string label)
		{ 
				GameObjectTools.GetComponentInChildren<TextMeshProUGUI> (ButtonNextGame.gameObject).text = label;

		}

		private void SetButtonTotalScoresLabel (string label)
		{ 
				GameObjectTools.GetComponentInChildren<TextMeshProUGUI> (ButtonTotalScores.gameObject).text = label;
		}

		public void SetGameStateTotalScores ()
		{ 
				GameController.Instance.UpdateGameState (GameState.State_TotalScores);
		}

		public void ResetAnimations ()
		{
				// Kills tweens on every target the steps use, including this component (the
				// scorePlus count) and both label RectTransforms.
				HOTween.Kill (PointsValue);
				HOTween.Kill (PointsLabel);
				HOTween.Kill (BonusLabel);
				HOTween.Kill (BonusValue);
				HOTween.Kill (GameScoreLabel);
				HOTween.Kill (GameScoreValue);
				HOTween.Kill (GameHighscoreLabel);
				HOTween.Kill (GameHighscoreValue);
				HOTween.Kill (GameCoinsValue);
				HOTween.Kill (CoinsIcon);
				HOTween.Kill (MessageReward);
				HOTween.Kill (MessageReward_webgl);
				HOTween.Kill (this);
				HOTween.Kill (PointsLabel.rectTransform);
				HOTween.Kill (BonusLabel.rectTransform);
				scorePlus = 0;
				// Writes the final score directly, so a disable during the count-up still leaves
				// the full number in the text.
				PointsValue.text = GameController.Instance.GetEndedGameScore ().ToString ();
				BonusValue.enableAutoSizing = PointsValue.enableAutoSizing = true;
				BonusValue.fontSize = PointsValue.fontSize = initFontSize;
				// Positions read in Awake undo any unfinished slide-in.
				PointsLabel.rectTransform.localPosition = initPoisitionPoints;
				BonusLabel.rectTransform.localPosition = initPositionBonus;
				// Alpha goes back to opaque on every text and the icon; OnEnable sets it to zero
				// again before animating.
				PointsLabel.color = PointsLabel.color.SetA (1f);
				PointsValue.color = PointsValue.color.SetA (1f);
				BonusLabel.color = BonusLabel.color.SetA (1f);
				BonusValue.color = BonusValue.color.SetA (1f);
				GameScoreLabel.color = GameScoreLabel.color.SetA (1f);
				GameScoreValue.color = GameScoreValue.color.SetA (1f);
				GameHighscoreLabel.color = GameHighscoreLabel.color.SetA (1f);
				GameHighscoreValue.color = GameHighscoreValue.color.SetA (1f);
				GameCoinsValue.color = GameCoinsValue.color.SetA (1f);
				CoinsIcon.color = CoinsIcon.color.SetA (1f);
				MessageReward.color = MessageReward.color.SetA (1f);
				MessageReward_webgl.color = MessageReward_webgl.color.SetA (1f);
		}
}
