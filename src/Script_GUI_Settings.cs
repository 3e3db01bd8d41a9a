using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using TMPro;

/// <summary>
/// Settings screen: localized labels, the mute toggle, a logo chosen by language, and buttons that
/// depend on the platform.
/// </summary>
public class Script_GUI_Settings : MonoBehaviour {
	/// <summary>
	/// Local logo reference for switching natives
	/// </summary>
	public Image WBBLogo;

	/// <summary>
	/// The WBBLogos.
	/// </summary>
	/// The logos are going in this order: 0-English, 1-Spanish, 2-Portuguese
	public Sprite[] WBBLogos;

	/// <summary>
	/// Local reference for Sounds Label GameObject 
	/// </summary>
	public TextMeshProUGUI SoundsLabel;
	
	/// <summary>
	/// Local reference for SoundsValue GameObject 
	/// </summary>
	public TextMeshProUGUI SoundsValue;
	
	/// <summary>
	/// Local reference for LanguageLabel GameObject 
	/// </summary>
	public TextMeshProUGUI LanguageLabel;
	
	/// <summary>
	/// Local reference for LanguageValue GameObject 
	/// </summary>
	public TextMeshProUGUI LanguageValue;
	
	/// <summary>
	/// Local reference for AchievementsButton GameObject 
	/// </summary>
	public TextMeshProUGUI AchievementsLabel;

	/// <summary>
	/// Local reference for LeaderBoardLabel GameObject 
	/// </summary>
	public TextMeshProUGUI LeaderBoardLabel;

	/// <summary>
	/// Local reference for MoreCNGamesLabel GameObject 
	/// </summary>
	public TextMeshProUGUI MoreCNGamesLabel;
	
	/// <summary>
	/// Local reference for RightsLabel GameObject 
	/// </summary>
	public TextMeshProUGUI RightsLabel;
	
	/// <summary>
	/// Local reference for PrivacyPolicyLabel GameObject 
	/// </summary>
	public TextMeshProUGUI PrivacyPolicyLabel;
	
	/// <summary>
	/// Local reference for TermsOfUseLabel GameObject 
	/// </summary>
	public TextMeshProUGUI TermsOfUseLabel;
	
	/// <summary>
	/// Local reference for CreditsLabel GameObject 
	/// </summary>
	public TextMeshProUGUI CreditsLabel;

	/// <summary>
	/// Local reference for BackButtonText GameObject 
	/// </summary>
	public TextMeshProUGUI BackButtonText;

	/// <summary>
	/// The buttons IOs.
	/// </summary>
	public Transform PanelButtonsIOs;

	/// <summary>
	/// The ios divider.
	/// </summary>
	public Transform iOSDivider;

	/// <summary>
	/// Do not show this Items if the game center is disabled.
	/// </summary>
	public Transform[] disableIfNoGameCenter;

	/// <summary>
	/// Disables the ios.
	/// </summary>
	public Transform[] disableIos;

	/// <summary>
	/// The back button.
	/// </summary>
	public Button BackButton;

	/// <summary>
	/// The toggle mute sound.
	/// </summary>
	public Toggle ToggleMuteSound;
	
	/// <summary>
	/// Updates the state of the game to show Language state.
	/// </summary>
	public void UpdateGameStateLanguage() {
		GameController.Instance.UpdateGameState(GameState.State_Languages);
	}
	
	/// <summary>
	/// Updates the state of the game to show Credits state.
	/// </summary>
	public void UpdateGameStateCredits() {
		GameController.Instance.UpdateGameState(GameState.State_Credits);
	}
	
	/// <summary>
	/// Raises the mute sound event. Or Unmute it.
	/// </summary>
	public void MuteSound() {
		// Toggles the mute state, persists the settings, then refreshes the value text and the
		// toggle so they match the new state.
		GameController.Instance.MuteSound();
		GameDataController.Instance.SaveSettingsToDevice();
		UpdateGUIValues();
	}
	
	/// <summary>
	/// Updates the state of the GUI label.
	/// </summary>
	void OnEnable() {
		GlitchDebug.Log("-------------------------------------- Script_GUI_Settings.OnEnable() ----------------------------------", "GUI");

		// Load language
		SetGUIData();

		// Items in disableIfNoGameCenter are only turned off here. Nothing in this class turns
		// them back on.
		if (GlitchNative.DISABLE_GAMECENTER) {
			foreach(Transform t in disableIfNoGameCenter) {
				t.gameObject.SetActive(false);
			}
		}
	}	

	/// <summary>
	/// Sets the GUI data.
	/// </summary>
	private void SetGUIData() {
		LanguageManager.Instance.ChangeLanguage(LanguageManager.Instance.CurrentlyLoadedCulture);
		SoundsLabel.text = LanguageManager.Instance.GetTextValue("SettingsState.Toggle.Label.Sounds");
		LanguageLabel.text = LanguageManager.Instance.GetTextValue("SettingsState.Button.Label.Language");
		AchievementsLabel.text = LanguageManager.Instance.GetTextValue("SettingsState.Button.Label.Achievements");
		LeaderBoardLabel.text = LanguageManager.Instance.GetTextValue("SettingsState.Button.Label.LeaderBoard");
		MoreCNGamesLabel.text = LanguageManager.Instance.GetTextValue("SettingsState.Link.Label.MoreCNGames");
		RightsLabel.text = LanguageManager.Instance.GetTextValue("CreditsState.Label.WeBearBears");
		PrivacyPolicyLabel.text = LanguageManager.Instance.GetTextValue("SettingsState.Link.Label.PrivacyPolicy");
		TermsOfUseLabel.text = LanguageManager.Instance.GetTextValue("SettingsState.Link.Label.TermsOfUse");
		CreditsLabel.text = LanguageManager.Instance.GetTextValue("SettingsState.Link.Label.Credits");
		BackButtonText.text = LanguageManager.Instance.GetTextValue("SystemButton.Back");

		// Hide IOs Buttons
		if (Application.platform != RuntimePlatform.IPhonePlayer) {
			// On any platform other than the iPhone player the iOS panel and divider are turned
			// off. Nothing in this class turns them back on.
			PanelButtonsIOs.gameObject.SetActive(false);
			iOSDivider.gameObject.SetActive(false);
		}

		// Switch logos
		string languageCode = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
		// Compares only the first two letters, lower-cased, so "es-MX" and "ES" both select
		// WBBLogos[1]. Any other language uses index 0. Substring(0,2) needs a code of at least
		// two characters.
		if (languageCode.ToLower().Substring(0,2) == "es") {
			WBBLogo.sprite = WBBLogos[1];
		} else if (languageCode.ToLower().Substring(0,2) == "pt") {
			WBBLogo.sprite = WBBLogos[2];
		} else {
			WBBLogo.sprite = WBBLogos[0];
		}

		// The dynamic values are set last, after the static labels.
		UpdateGUIValues();
	}

	/// <summary>
	/// Updates the GUI values on dinamic elements.
	/// </summary>
	public void UpdateGUIValues() {
		// Re-applies the culture here as well, because MuteSound calls this without going through
		// SetGUIData.
		LanguageManager.Instance.ChangeLanguage(LanguageManager.Instance.CurrentlyLoadedCulture);

		// The toggle reflects the mute state: when muted, isOn is true and the value text reads
		// Off.
		if (GameController.Instance.IsMute()) {
			SoundsValue.text = LanguageManager.Instance.GetTextValue("SettingsState.Toggle.Value.Off");
			ToggleMuteSound.isOn = true;
		} else {
			SoundsValue.text = LanguageManager.Instance.GetTextValue("SettingsState.Toggle.Value.On");
			ToggleMuteSound.isOn = false;
		}

		LanguageValue.text = GameDataController.Instance.GetCurrentLanguage().nativeName;
	}

	/// <summary>
	/// Clicks the more games.
	/// </summary>
	public void ClickMoreGames() {
		UpsightController.Instance.DoPlacement(UpsightPlacement.game_morecn);
	}

	/// <summary>
	/// Shows the achievements.
	/// </summary>
	public void ShowAchievements() {
		// The placement call is made before the native view opens, for both achievements and
		// leaderboards.
		UpsightController.Instance.DoPlacement(UpsightPlacement.game_gamecenter);
		GlitchNative.GameCenterShowAchievements();
	}

	/// <summary>
	/// Shows the leaderboard.
	/// </summary>
	public void ShowLeaderboard() {
		UpsightController.Instance.DoPlacement(UpsightPlacement.game_gamecenter);
		GlitchNative.GameCenterShowLeaderboards();
	}

	/// <summary>
	/// Loads the webview TOU.
	/// </summary>
	public void LoadWebviewTOU() {
		UpsightController.Instance.DoPlacement(UpsightPlacement.game_privacy);
		FindObjectOfType<UniWebViewSettings>().LoadTOU();
	}
	
	/// <summary>
	/// Loads the webview PP.
	/// </summary>
	public void LoadWebviewPP() {
		UpsightController.Instance.DoPlacement(UpsightPlacement.game_privacy);
		FindObjectOfType<UniWebViewSettings>().LoadPP();
	}
	
	/// <summary>
	/// Hides the webview.
	/// </summary>
	public void HideWebview() {
		FindObjectOfType<UniWebViewSettings>().Hide();
	}
}
