/*
 * Drives the intro card shown before a game starts or while it is paused. On enable it fills the
 * title, introduction, high score and button labels from the current game and localized text,
 * sizes and places the large game icon for that game, and fades all texts and the icon in. The
 * start button first carries a loading label; after a scene load, the next Update swaps in the
 * start label and, in single-device play, the current player's avatar and name. The start and
 * resume buttons are exclusive, chosen from the pause state read on enable, and leaving the card
 * unpauses the game unless a tutorial is showing.
 */
using Holoville.HOTween;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// this Script manage the GUI system.
/// </summary>
public class Script_GUI_GameIntro : MonoBehaviour 
{

    #region Variables

    #region Public

    public TextMeshProUGUI GameNameValue;
    public TextMeshProUGUI GameIntroductionValue;
    public TextMeshProUGUI HighScoreLabel;
    public TextMeshProUGUI HighScoreValue;
    public TextMeshProUGUI StartGameText;
    public TextMeshProUGUI ResumeGameText;

    public Image AvatarImage;
    public Image BigBearImage;

    public Button StartGame;
    public Button ResumeGame;

    public Transform IntroCardPanel;

    #endregion

    #region Private

    /// <summary>
    /// Pause state captured in OnEnable; true shows the resume button and hides the start button.
    /// </summary>
    bool pauseState;
    /// <summary>
    /// Set by OnLevelWasLoaded and consumed by the next Update, so the start label is applied once
    /// per scene load, one frame after it.
    /// </summary>
    bool firstUpdateInGameScene;

    #endregion

    #endregion
    
    //-----------------------------------------------------------------------------
    
    #region Monobehaviour
    
    void OnEnable()
    {
        // Cleared on each enable so a flag left from an earlier load can't relabel the button
        // before a new scene load happens.
        firstUpdateInGameScene = false;

        pauseState = GameController.Instance.GamePaused;
        
        // Exactly one of the two buttons is visible: paused shows Resume, otherwise Start.
        StartGame.transform.gameObject.SetActive(!pauseState);
        ResumeGame.transform.gameObject.SetActive(pauseState);

        GlitchDebug.Log(name + "= Active");

        // Leaves the start button on the loading label; Update replaces it only after a scene
        // load.
        SetGUIText();

        // Layout depends on the game id, so it is redone on every enable in case the current game
        // changed.
        SetBearImagePosition();

        BigBearImage.sprite = GameController.Instance.currentGame.gameIcon;

        // 0.2 seconds: every text and the icon go from alpha 0 to alpha 1 over that time.
        FadeStuffIn(0.2f);
    }

    /// <summary>
    /// Unity calls this after a scene finishes loading; the label work is deferred to the next
    /// Update.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        //set flag for making sure tutorial appears correctly
        firstUpdateInGameScene = true;
    }

    void Update()
    {
        //the TutorialController requires an update frame in order for the tutorial to appear
        //because of this we need this code here
        if (firstUpdateInGameScene)
        {
            firstUpdateInGameScene = false;

            SetStartButtonLabel();
        }
    }

    void SetStartButtonLabel()
    {
        // Replaces the loading label that SetGUIText put on the start button.
        SetStartButtonLabel(SmartLocalization.LanguageManager.Instance.GetTextValue("GameIntroState.Button.Start"));

        // In single-device play the generic label is overwritten at once by the current player's
        // name and the avatar is shown.
        if (GameController.Instance.GetCurrentGameMode() == GameMode.SingleDevice)
        {
            AvatarImage.gameObject.SetActive(true);
            AvatarImage.sprite = GameDataController.Instance.GetPlayerIcon(PlayerController.Instance.currentPlayer.playerIconId);
            // playerId is zero-based while the text keys start at 1: playerId 0 reads the Player1
            // key, playerId 2 reads the Player3 key.
            StartGameText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SD_HotSeatSignUpState.Button.Player" + (PlayerController.Instance.currentPlayer.playerId + 1));
        }
    }
    
    void OnDisable()
    {
        //unpause game when leaving the state
        if (!TutorialController.Instance.isShowingTutorial && GameController.Instance.GamePaused)
        {
            GameController.Instance.TogglePause();
        }

        // Restores the button text and hides the avatar so the next enable starts from the generic
        // layout.
        StartGameText.text = "Start";
        AvatarImage.gameObject.SetActive(false);
        GlitchDebug.Log(name + "= Inactive");
    }

    #endregion
    
    //-----------------------------------------------------------------------------
    
    #region Methods

    //fade in objects
    void FadeStuffIn(float duration)
    {
        //hide all items
        GameNameValue.color = GameNameValue.color.SetA(0);
        GameIntroductionValue.color = GameIntroductionValue.color.SetA(0);
        HighScoreLabel.color = HighScoreLabel.color.SetA(0);
        HighScoreValue.color = HighScoreValue.color.SetA(0);
        StartGameText.color = StartGameText.color.SetA(0);
        ResumeGameText.color = ResumeGameText.color.SetA(0);
        BigBearImage.color = BigBearImage.color.SetA(0);

        //fade title stuff
        Holoville.HOTween.HOTween.To(GameNameValue, duration, new TweenParms().Prop("color", GameNameValue.color.SetA(1)));
        // As with the title, each target is the element's own color with alpha 1, so only opacity
        // animates and the RGB stays as set in the scene.
        Holoville.HOTween.HOTween.To(GameIntroductionValue, duration, new TweenParms().Prop("color", GameIntroductionValue.color.SetA(1)));
        Holoville.HOTween.HOTween.To(HighScoreLabel, duration, new TweenParms().Prop("color", HighScoreLabel.color.SetA(1)));
        Holoville.HOTween.HOTween.To(HighScoreValue, duration, new TweenParms().Prop("color", HighScoreValue.color.SetA(1)));
        Holoville.HOTween.HOTween.To(StartGameText, duration, new TweenParms().Prop("color", StartGameText.color.SetA(1)));
        Holoville.HOTween.HOTween.To(ResumeGameText, duration, new TweenParms().Prop("color", ResumeGameText.color.SetA(1)));

        // The icon fades with the same duration as the texts.
        Holoville.HOTween.HOTween.To(BigBearImage, duration, new TweenParms().Prop("color", BigBearImage.color.SetA(1)));
    }

    /// <summary>
    /// Reads the current game once and fills every label; the high score is looked up by that
    /// game's id and shown through ToString.
    /// </summary>
    public void SetGUIText()
    {
        GameData currentGameTemp = GameController.Instance.GetCurrentGame();

        SetGameNameValue(currentGameTemp.gameName);
        SetGameIntroLabel(currentGameTemp.gameIntroduction);
        SetHighScoreValue(PlayerController.Instance.GetUserHighscoreByGameId(currentGameTemp.gameId).ToString());
        SetHighScoreLabel(SmartLocalization.LanguageManager.Instance.GetTextValue("GameIntroState.Label.Highscore"));
        // The start button begins on the loading text; SetStartButtonLabel() swaps it once the
        // game scene has loaded.
        SetStartButtonLabel(SmartLocalization.LanguageManager.Instance.GetTextValue("TiTleCard.Label.Loading"));
        SetResumeButtonLabel(SmartLocalization.LanguageManager.Instance.GetTextValue("GamePauseState.Button.Resume"));
    }

    /// <summary>
    /// Anchors the icon to its parent's left edge, stretched top to bottom, then shifts it left and
    /// sets its width per game id.
    /// </summary>
    void SetBearImagePosition()
    {
        GameData currentGameTemp = GameController.Instance.GetCurrentGame();

        // Ids 1, 2 and 3 get their own offset and width; any other id uses the final branch.
        if(currentGameTemp.gameId == 1)
        {
            BigBearImage.rectTransform.anchoredPosition = new Vector2(-164, 0);
            // With anchorMin.y 0 and anchorMax.y 1 the icon stretches vertically, so a sizeDelta.y
            // of 0 makes its height equal the parent's and x alone sets the width, here 324.
            BigBearImage.rectTransform.sizeDelta = new Vector2(324, 0);
            BigBearImage.rectTransform.anchorMin = new Vector2(0, 0);
            BigBearImage.rectTransform.anchorMax = new Vector2(0, 1);
            // Bottom-left pivot: anchoredPosition.x of -164 puts the left edge 164 units left of
            // the parent's edge, and with width 324 the right edge lands at 160.
            BigBearImage.rectTransform.pivot = new Vector2(0, 0);
        }
        else if (currentGameTemp.gameId == 3)
        {
            BigBearImage.rectTransform.anchoredPosition = new Vector2(-50, 0);
            BigBearImage.rectTransform.sizeDelta = new Vector2(210, 0);
            BigBearImage.rectTransform.anchorMin = new Vector2(0, 0);
            BigBearImage.rectTransform.anchorMax = new Vector2(0, 1);
            BigBearImage.rectTransform.pivot = new Vector2(0, 0);
        }
        else if (currentGameTemp.gameId == 2)
        {
            BigBearImage.rectTransform.anchoredPosition = new Vector2(-80, 0);
            BigBearImage.rectTransform.sizeDelta = new Vector2(240, 0);
            BigBearImage.rectTransform.anchorMin = new Vector2(0, 0);
            BigBearImage.rectTransform.anchorMax = new Vector2(0, 1);
            BigBearImage.rectTransform.pivot = new Vector2(0, 0);
        }
        else
        {
            // Default for other ids: 240 wide, starting 70 left of the parent's edge, so its right
            // edge sits at 170.
            BigBearImage.rectTransform.anchoredPosition = new Vector2(-70, 0);
            BigBearImage.rectTransform.sizeDelta = new Vector2(240, 0);
            BigBearImage.rectTransform.anchorMin = new Vector2(0, 0);
            BigBearImage.rectTransform.anchorMax = new Vector2(0, 1);
            BigBearImage.rectTransform.pivot = new Vector2(0, 0);
        }
    }

    void SetGameNameValue(string gameName)
    {
        // Game names are always shown in upper case.
        GameNameValue.text = gameName.ToUpper();
    }

    void SetGameIntroLabel(string gameIntroduction)
    {
        GameIntroductionValue.text = gameIntroduction;
    }

    void SetHighScoreLabel(string gameScoreLabel)
    {
        HighScoreLabel.text = gameScoreLabel;
    }

    void SetHighScoreValue(string gameScoreCount)
    {
        HighScoreValue.text = gameScoreCount;
    }

    void SetStartButtonLabel(string buttonLabel)
    {
        StartGameText.text = buttonLabel;
    }

    void SetResumeButtonLabel(string buttonLabel)
    {
        ResumeGameText.text = buttonLabel;
    }

    #endregion
}
