using UnityEngine;
using UnityEngine.EventSystems;
using SmartLocalization;
using TMPro;

public class Script_GUI_PopupTermsPrivacy : MonoBehaviour {
	/// <summary>
	/// Local Label TextLine1Label
	/// </summary>
	public TextMeshProUGUI TextLine1Label;

	/// <summary>
	/// Local Label ButtonAccept
	/// </summary>
	public TextMeshProUGUI ButtonAccept;

	/// <summary>
	/// Local Label ButtonPP
	/// </summary>
	public TextMeshProUGUI ButtonPP;

	/// <summary>
	/// Local Label ButtonTOU
	/// </summary>
	public TextMeshProUGUI ButtonTOU;

	/// <summary>
	/// Local Label ButtonBack
	/// </summary>
	public TextMeshProUGUI ButtonBack;
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable() {
		SetGUIData();
	}

	/// <summary>
	/// Closes the popup without writing ShowTOUPopup, unlike Accept.
	/// </summary>
	public void HideModalWindow() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets the GUI data.
	/// </summary>
	private void SetGUIData() {
		// Re-applies the loaded culture so the button labels below match the current language on
		// every enable.
		LanguageManager.Instance.ChangeLanguage(LanguageManager.Instance.CurrentlyLoadedCulture);
		ButtonAccept.text = LanguageManager.Instance.GetTextValue("PopUpItemNotCoins.Label.ButtonAccept");
		ButtonPP.text = LanguageManager.Instance.GetTextValue ("TitleCard.Button.PrivayPolicy");
		ButtonTOU.text = LanguageManager.Instance.GetTextValue ("SettingsState.Link.Label.TermsOfUse");
	}

	/// <summary>
	/// Accept the Terms of Privacy and hide popup modal.
	/// </summary>
	public void Accept() {
		// Stores 0 under ShowTOUPopup. Save writes the prefs to disk at once, instead of leaving
		// them until the application quits.
		PlayerPrefs.SetInt("ShowTOUPopup", 0);
		gameObject.SetActive(false);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Loads the webview TOU.
	/// </summary>
	public void LoadWebviewTOU() {
		// FindObjectOfType finds only an active UniWebViewSettings, so one must be present in the
		// scene for these calls.
		FindObjectOfType<UniWebViewSettings>().LoadTOU();
	}

	/// <summary>
	/// Loads the webview PP.
	/// </summary>
	public void LoadWebviewPP() {
		FindObjectOfType<UniWebViewSettings>().LoadPP();
	}

	/// <summary>
	/// Hides the webview.
	/// </summary>
	public void HideWebview() {		
		FindObjectOfType<UniWebViewSettings>().Hide();	
	}
}
