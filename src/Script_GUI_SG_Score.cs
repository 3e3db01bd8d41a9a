using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using TMPro;

/// <summary>
/// Displays GUI information about the score of the current game state.
/// </summary>
public class Script_GUI_SG_Score : MonoBehaviour {
	/// <summary>
	/// Local reference for PointsLabel GameObject 
	/// </summary>
	public TextMeshProUGUI PointsLabel;

	/// <summary>
	/// Local reference for PointsValue GameObject 
	/// </summary>
	public TextMeshProUGUI PointsValue;

	/// <summary>
	/// The bonus label.
	/// </summary>
	public TextMeshProUGUI BonusLabel;

	/// <summary>
	/// The bonus value.
	/// </summary>
	public TextMeshProUGUI BonusValue;

	/// <summary>
	/// Local reference for GameScoreLabel GameObject 
	/// </summary>
	public TextMeshProUGUI GameScoreLabel;

	/// <summary>
	/// Local reference for GameScoreValue GameObject 
	/// </summary>
	public TextMeshProUGUI GameScoreValue;

	/// <summary>
	/// Local reference for GameHighscoreLabel GameObject 
	/// </summary>
	public TextMeshProUGUI GameHighscoreLabel;

	/// <summary>
	/// Local reference for GameHighscoreValue GameObject 
	/// </summary>
	public TextMeshProUGUI GameHighscoreValue;

	/// <summary>
	/// Local reference for GameCoinsValue GameObject 
	/// </summary>
	public TextMeshProUGUI GameCoinsValue;
	
	/// <summary>
	/// Local Image for CoinsIcon GameObject 
	/// </summary>
	public Image CoinsIcon;

	/// <summary>
	/// The message reward.
	/// </summary>
	public TextMeshProUGUI MessageReward;
	/// <summary>
	/// The message reward webgl.
	/// </summary>
	public TextMeshProUGUI MessageReward_webgl;

	/// <summary>
	/// Local reference for ButtonPlayAgainAfterBonus GameObject 
	/// </summary>
	public Button ButtonPlayAgainAfterBonus;

	/// <summary>
	/// The end game score.
	/// </summary>
	/// <description>
	/// Property to store the end score from the end game and show a animation to display the total score. 
	/// </description>
	public int scorePlus;

	/// <summary>
	/// The end bonus from end game.
	/// </summary>
	/// <description>
	/// Property to store the end bonus from the end game and show a animation to display the total bonus amount multiplied by the bonus value defined in the data file.
	/// </description>
	public int bonusPlus;

	/// <summary>
	/// The total score.
	/// </summary>
	/// <description>
	/// Property to store the total score based in the end score and end bonus.
	/// </description>
	public int totalScore;

	/// <summary>
	/// Current font size used for score.
	/// </summary>
	/// <description>
	/// Property to remember the size of the font to start the animation and after back to the original value.
	/// </description>
	public int currentFontSize;

	/// <summary>
	/// The initial PointsLabel position.
	/// </summary>
	private Vector3 initPoisitionPoints;

	/// <summary>
	/// The initial BonusLabel position.
	/// </summary>
	private Vector3 initPositionBonus;
	
	/// <summary>
	/// Stores the init size of the comparison score.
	/// </summary>
	private float initFontSize;

	/// <summary>
	/// The panel top position.
	/// </summary>
	private float panelTopPosition;
	
	/// <summary>
	/// The position to animate the labels.
	/// </summary>
	private Vector2 startPosition;

	/// <summary>
	/// The position to animate the labels.
	/// </summary>
	private Vector2 endPosition;

	/// <summary>
	/// The sequence used to animate the labels.
	/// </summary>
	private Sequence seq1;

	/// <summary>
	/// The sequence used to animate the labels.
	/// </summary>
	private Sequence seq2;

	/// <summary>
	/// Raises the awake event.
	/// </summary>
	void Awake() {
		// Stores the layout font size and positions so that RestoreFontSize and ResetAnimations
		// can return the labels to them after the tweens move them.
		initFontSize = PointsLabel.fontSize;
		initPoisitionPoints = PointsLabel.rectTransform.localPosition;
		initPositionBonus = BonusLabel.rectTransform.localPosition;

		// Parent panel height times the label's vertical pivot, e.g. 400 * 0.5 = 200. This is the
		// y the labels slide down from.
		panelTopPosition = PointsLabel.transform.parent.GetComponent<RectTransform>().rect.height * PointsLabel.transform.GetComponent<RectTransform>().pivot.y;
		// Keeps the label's own x, so the slide-in is purely vertical.
		startPosition = new Vector2(PointsLabel.rectTransform.anchoredPosition.x, panelTopPosition);
	}

	/// <summary>
	/// Updates the state of the GUI label.
	/// </summary>
	void OnEnable() {
		GlitchDebug.Log(gameObject.name + "= Active", "GUI");

		// Load language
		SetGUIData(GameController.Instance.GetCurrentGameId());

		// Set labels alpha to 0 and run animation
		PointsLabel.color = PointsLabel.color.SetA(0);
		PointsValue.color = PointsValue.color.SetA(0);
		BonusLabel.color = BonusLabel.color.SetA(0);
		BonusValue.color = BonusValue.color.SetA(0);
		GameScoreLabel.color = GameScoreLabel.color.SetA(0);
		GameScoreValue.color = GameScoreValue.color.SetA(0);
		GameHighscoreLabel.color = GameHighscoreLabel.color.SetA(0);
		GameHighscoreValue.color = GameHighscoreValue.color.SetA(0);
		GameCoinsValue.color = GameCoinsValue.color.SetA(0);
		CoinsIcon.color = CoinsIcon.color.SetA(0);
		MessageReward.color = MessageReward.color.SetA(0);
		MessageReward_webgl.color = MessageReward_webgl.color.SetA(0);

		// Starts only after the text is set and every alpha is zero, so no stale value shows
		// before the fade-in.
		AnimateScore();
	}

	/// <summary>
	/// Animates the score.
	/// </summary>
	private void AnimateScore() {
		float tweenTime = 0.7f; // in seconds

		// Fade in PointsLabel
		HOTween.To(PointsLabel, tweenTime, new TweenParms().Prop("color", PointsLabel.color.SetA(1)));
		// The fade of PointsLabel runs outside the sequence, alongside the slide. The sequence
		// slides the label, fades in the value, then tweens the public field scorePlus from 0 to
		// the ended score. OnUpdate writes each step to PointsValue, and OnComplete passes index 2
		// to start the bonus stage.
		seq1 = new Sequence(new SequenceParms());

		// Slide from top to normal position PointsLabel
		seq1.Append(HOTween.From(PointsLabel.rectTransform, tweenTime, new TweenParms().Prop("anchoredPosition", startPosition)));
		// Fade in PointsValue
		seq1.Append(HOTween.To(PointsValue, 0.25f, new TweenParms().Prop("color", PointsValue.color.SetA(1))));
		// Count up score
		seq1.Append(HOTween.To(this, tweenTime, new TweenParms().Prop("scorePlus", GameController.Instance.GetEndedGameScore())
			.OnUpdate(SetGamePointsValue)
			.OnComplete(RestoreFontSize, PointsValue, 2)));

		seq1.Play();
	}

	/// <summary>
	/// Second stage, started by RestoreFontSize with index 2. Its last fade passes index 3, which
	/// starts AnimateResults.
	/// </summary>
	private void AnimateBonusActions() {
		float tweenTime = 0.7f; // in seconds

		// Fade in BonusLabel
		HOTween.To(BonusLabel, tweenTime, new TweenParms().Prop("color", BonusLabel.color.SetA(1)));
		// Slide then fade, the same steps as the points stage but without a count-up.
		Sequence seq = new Sequence(new SequenceParms());
		
		// Slide from top to normal position BonusLabel
		seq.Append(HOTween.From(BonusLabel.rectTransform, tweenTime, new TweenParms().Prop("anchoredPosition", startPosition)));
		// Fade in BonusValue
		seq.Append(HOTween.To(BonusValue, 0.25f, new TweenParms().Prop("color", BonusValue.color.SetA(1)).OnComplete(RestoreFontSize, BonusValue, 3)));

		seq.Play();
	}

	/// <summary>
	/// Animates the results.
	/// </summary>
	private void AnimateResults() {
		// Final stage: the remaining labels fade in together over one second, outside any
		// sequence.
		float tweenTime = 1.0f; // in seconds

		// Fade in all labels
		HOTween.To(BonusLabel, tweenTime, new TweenParms().Prop("color", BonusLabel.color.SetA(1)));
		HOTween.To(BonusValue, tweenTime, new TweenParms().Prop("color", BonusValue.color.SetA(1)));
		HOTween.To(GameScoreLabel, tweenTime, new TweenParms().Prop("color", GameScoreLabel.color.SetA(1)));
		HOTween.To(GameScoreValue, tweenTime, new TweenParms().Prop("color", GameScoreValue.color.SetA(1)));

		// Only a score strictly above the stored highscore for the current game plays the sound
		// and adds the index 4 tween. RestoreFontSize handles index 4 by restoring the font size
		// and chains nothing.
		if (PlayerController.Instance.currentPlayer.currentScore > PlayerController.Instance.GetUserHighscoreByGameId(GameController.Instance.GetCurrentGame().gameId)) {
			HOTween.To(GameScoreValue, tweenTime, new TweenParms().Prop("color", GameScoreValue.color.SetA(1)).OnComplete(RestoreFontSize, GameScoreValue, 4));
			SystemAudioController.Instance.PlayOneShot("NewHighscore");
		}

		HOTween.To(GameHighscoreLabel, tweenTime, new TweenParms().Prop("color", GameHighscoreLabel.color.SetA(1)));
		HOTween.To(GameHighscoreValue, tweenTime, new TweenParms().Prop("color", GameHighscoreValue.color.SetA(1)));
		HOTween.To(GameCoinsValue, tweenTime, new TweenParms().Prop("color", GameCoinsValue.color.SetA(1)));
		HOTween.To(CoinsIcon, tweenTime, new TweenParms().Prop("color", CoinsIcon.color.SetA(1)));
		HOTween.To(MessageReward, tweenTime, new TweenParms().Prop("color", MessageReward.color.SetA(1)));
		HOTween.To(MessageReward_webgl, tweenTime, new TweenParms().Prop("color", MessageReward_webgl.color.SetA(1)));
	}

	/// <summary>
	/// Restores the size of the font.
	/// </summary>
	/// <param name="e">E.</param>
	private void RestoreFontSize(TweenEvent e) {
		// parms[0] is the label and parms[1] the stage index. A value of 2 chains the bonus stage
		// and 3 the results stage; any other value only restores the font. With no parms, only the
		// counters are reset.
		if (e.parms != null) {
			TextMeshProUGUI label = e.parms[0] as TextMeshProUGUI;
			int comparisonIndex = (int) e.parms[1];

			label.enableAutoSizing = true;

			// Start the next animation when the score has ended with its scores and animation
			if (comparisonIndex == 2) {
				// Start Bonus animation
				AnimateBonusActions();
			}
			else if (comparisonIndex == 3) {
				// Start Results animation
				AnimateResults();
			}
			// Set after the next stage is started, back to the size captured in Awake.
			label.fontSize = initFontSize;
		}

		// Reset score
		scorePlus = 0;
		// Runs after every completed stage. scorePlus returns to 0 once the count-up ends, and
		// PointsValue keeps its last text because no further update writes it.
		bonusPlus = 0;
		totalScore = 0;
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable() {
		GlitchDebug.Log(gameObject.name + "= Inactive", "GUI");
		// If the screen is disabled mid-animation, the tweens are stopped and the final state is
		// shown, so the next OnEnable starts from known positions and counters.
		ResetAnimations();
	}

	/// <summary>
	/// Sets the GUI data.
	/// </summary>
	public void SetGUIData(int gameId) {
		SetGamePointsLabel(LanguageManager.Instance.GetTextValue ("SG_ScoreState.Label.Points"));
		SetGamePointsValue();

		// The key is built from the current game's id, e.g. "SG_ScoreState.Label.BonusGame_3", so
		// every game id needs its own entry.
		SetBonusLabel(LanguageManager.Instance.GetTextValue ("SG_ScoreState.Label.BonusGame_" + GameController.Instance.GetCurrentGame().gameId));
		SetBonusValue();

		SetGameScoreLabel(LanguageManager.Instance.GetTextValue ("SG_ScoreState.Label.Score"));
		SetGameHighscoreLabel(LanguageManager.Instance.GetTextValue ("SG_ScoreState.Label.Highscore"));

		// Set label of button on the score screen.
		SetButtonPlayAgainLabel(LanguageManager.Instance.GetTextValue ("SG.ScoreSate.Button.PlayAgain"));
		// Get and Set current game highscore
		SetGameScoreValue();
		SetGameHighscoreValue();

		// Coins value
		this.SetCoinsEarnedValue();

		// Message earned
		this.SetMessageRewardValue();
	}

	/// <summary>
	/// Sets the game points label.
	/// </summary>
	/// <param name="pointsLabel">Points label.</param>
	private void SetGamePointsLabel(string pointsLabel) {
		PointsLabel.text = pointsLabel;
	}

	/// <summary>
	/// Sets the game points value label.
	/// </summary>
	private void SetGamePointsValue() {
		// Called on each tween update, so the label shows scorePlus while it counts.
		PointsValue.text = scorePlus.ToString();
	}

	/// <summary>
	/// Sets the bonus label.
	/// </summary>
	/// <param name="bonusLabel">Bonus label.</param>
	private void SetBonusLabel(string bonusLabel) {
		BonusLabel.text = bonusLabel;
	}

	/// <summary>
	/// Sets the bonus value.
	/// </summary>
	private void SetBonusValue() {
		// Shows the count and the base value without multiplying them, e.g. "5 x 100".
		BonusValue.text = GameController.Instance.GetEndedGameBonusActions() + " x " + GameController.Instance.GetCurrentGame().bonusBaseValue;
	}

	/// <summary>
	/// Sets the game score label.
	/// </summary>
	/// <param name="label">Label.</param>
	private void SetGameScoreLabel(string label) {
		GameScoreLabel.text = label;
	}

	/// <summary>
	/// Sets the game score value.
	/// </summary>
	private void SetGameScoreValue() {		
		GameScoreValue.text =  PlayerController.Instance.currentPlayer.currentScore.ToString();
	}

	/// <summary>
	/// Sets the game highscore label.
	/// </summary>
	/// <param name="value">Value.</param>
	private void SetGameHighscoreLabel(string value) {
		GameHighscoreLabel.text = value;
	}

	/// <summary>
	/// Sets the game highscore value.
	/// </summary>
	private void SetGameHighscoreValue() {
		int currentGameId = GameController.Instance.currentGame.gameId;
		GameHighscoreValue.text = PlayerController.Instance.GetUserHighscoreByGameId(currentGameId).ToString();
	}

	/// <summary>
	/// Sets the play again button label.
	/// </summary>
	/// <param name="label">Label.</param>
	private void SetButtonPlayAgainLabel(string label) {
		// The button's text is on a child TextMeshProUGUI, not on the button object.
		GameObjectTools.GetComponentInChildren<TextMeshProUGUI>(ButtonPlayAgainAfterBonus.gameObject).text = label;
	}

	/// <summary>
	/// Sets the coins earned value.
	/// </summary>
	public void SetCoinsEarnedValue() {
		GameCoinsValue.text = PlayerController.Instance.currentPlayer.currentCoins.ToString();
	}

	/// <summary>
	/// Sets the message reward value.
	/// </summary>
	public void SetMessageRewardValue() {
		// The key suffix is the integer value of the score type, e.g. RewardMessage_2. Both labels
		// get the same upper-cased text.
		MessageReward.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SG.ScoreSate.Value.RewardMessage_" + (int)GameController.Instance.GetScoreDefinition().scoreType).ToUpper();
		MessageReward_webgl.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SG.ScoreSate.Value.RewardMessage_" + (int)GameController.Instance.GetScoreDefinition().scoreType).ToUpper();
	}

	/// <summary>
	/// Resets the animations.
	/// </summary>
	public void ResetAnimations() {
		// Killing by target covers the colour tweens on each label, the scorePlus tween on this,
		// and the slide tweens on the two rect transforms.
		HOTween.Kill(PointsValue);
		HOTween.Kill(PointsLabel);
		HOTween.Kill(BonusLabel);
		HOTween.Kill(BonusValue);
		HOTween.Kill(GameScoreLabel);
		HOTween.Kill(GameScoreValue);
		HOTween.Kill(GameHighscoreLabel);
		HOTween.Kill(GameHighscoreValue);
		HOTween.Kill(GameCoinsValue);
		HOTween.Kill(CoinsIcon);
		HOTween.Kill(MessageReward);
		HOTween.Kill(MessageReward_webgl);
		HOTween.Kill(this);
		HOTween.Kill(PointsLabel.rectTransform);
		HOTween.Kill(BonusLabel.rectTransform);
		scorePlus = 0;

		// Shows the full ended score directly, because the count-up may have been cut off before
		// it finished.
		PointsValue.text = GameController.Instance.GetEndedGameScore().ToString();
		PointsValue.enableAutoSizing =  BonusValue.enableAutoSizing =  true;
		PointsValue.fontSize = BonusValue.fontSize = initFontSize;
		// Returns the labels to the positions captured in Awake, in case a slide was stopped
		// midway.
		PointsLabel.rectTransform.localPosition = initPoisitionPoints;
		BonusLabel.rectTransform.localPosition = initPositionBonus;
		PointsLabel.color = PointsLabel.color.SetA(1);
		PointsValue.color = PointsValue.color.SetA(1);
		BonusLabel.color = BonusLabel.color.SetA(1);
		BonusValue.color = BonusValue.color.SetA(1);
		GameScoreLabel.color = GameScoreLabel.color.SetA(1);
		GameScoreValue.color = GameScoreValue.color.SetA(1);
		GameHighscoreLabel.color = GameHighscoreLabel.color.SetA(1);
		GameHighscoreValue.color = GameHighscoreValue.color.SetA(1);
		GameCoinsValue.color = GameCoinsValue.color.SetA(1);
		CoinsIcon.color = CoinsIcon.color.SetA(1);
		MessageReward.color = MessageReward.color.SetA(1);
		MessageReward_webgl.color = MessageReward_webgl.color.SetA(1);
	}
}
