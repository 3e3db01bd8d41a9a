/*
 * Fills the main menu's Play All and tournament labels with localized text each time the menu is
 * enabled, after reapplying the loaded language.
 */
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script manages the flow and content of the mail menu (in the user interface) 
/// </summary>
public class Script_GUI_MaiMenu : MonoBehaviour 
{
    #region Variables
    public TMPro.TextMeshProUGUI PlayAllLabel;
    public TMPro.TextMeshProUGUI MultiplayerLabel;

    /// <summary>
    /// The default array holds six empty slots.
    /// </summary>
    public Button[] mainMenuButtonList = new Button [6];
    #endregion

    //-----------------------------------------------------------------------------

    #region MonoBehaviour

    void OnEnable () 
    {
        SetGUILocalizedText();
    }

    #endregion
    //-----------------------------------------------------------------------------

    #region Methods


    private void SetGUILocalizedText()
    {
        // Reapplies the loaded language by its code so the label lookups below read from it.
        LanguageManager.Instance.ChangeLanguage(LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        GlitchDebug.Log(LanguageManager.Instance.CurrentlyLoadedCulture.ToString());
        PlayAllLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MainMenuState.Button.PlayAll");
        MultiplayerLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MainMenuState.Button.Tournament");
    }

    #endregion
}
