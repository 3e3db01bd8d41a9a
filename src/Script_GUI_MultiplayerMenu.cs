/*
 * Fills every text of the multiplayer menu, the single-device and multi-device labels plus the
 * Play, New and Join button captions, from the localization tables each time the menu is enabled,
 * after reapplying the loaded culture.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script manages the flow and content of the mail menu (in the user interface) 
/// </summary>
public class Script_GUI_MultiplayerMenu : MonoBehaviour 
{
    #region Variables
    public TMPro.TextMeshProUGUI SingleDeviceLabel;
    public TMPro.TextMeshProUGUI MultipleDeviceLabel;
    public TMPro.TextMeshProUGUI PlayUpto3PeopleLabel;
    public TMPro.TextMeshProUGUI PlayUpto3ConnectedLabel;

    public Button Play;
    public Button New;
    public Button Join;
    #endregion

    //-----------------------------------------------------------------------------

    #region MonoBehaviour
    void OnEnable()
    {
        // state name enabled
        GlitchDebug.Log(name + "= Active");
        SetGUIText();
    }
    #endregion

    #region Methods

    public void SetGUIText()
    {
        // Reapplies the loaded culture so the lookups below use it.
        SmartLocalization.LanguageManager.Instance.ChangeLanguage(SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture);

       

        SingleDeviceLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MultiplayerMenuState.SD.Label");
        MultipleDeviceLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MultiplayerMenuState.MD.Label");
        PlayUpto3PeopleLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MultiplayerMenuState.SD.PlayUp.Label");
        PlayUpto3ConnectedLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MultiplayerMenuState.MD.PlayUp.Label");

        // The buttons have no direct label fields; each caption is the TextMeshProUGUI that
        // GameObjectTools returns from the button's own hierarchy.
        GameObjectTools.GetComponentInChildren<TextMeshProUGUI>(Play.gameObject).text = SmartLocalization.LanguageManager.Instance.GetTextValue("MultiplayerMenuState.Button.Play");
        GameObjectTools.GetComponentInChildren<TextMeshProUGUI>(New.gameObject).text = SmartLocalization.LanguageManager.Instance.GetTextValue("MultiplayerMenuState.Button.New");
        GameObjectTools.GetComponentInChildren<TextMeshProUGUI>(Join.gameObject).text = SmartLocalization.LanguageManager.Instance.GetTextValue("MultiplayerMenuState.Button.Join");
    }
    #endregion
}
