/*
 * Runs the language selection screen. On enable it marks the toggle whose LanguageButton code
 * matches the stored language; when a toggle asks for a new language it stores and saves it,
 * requests the scene reload state, refreshes localized data and system buttons, and re-marks the
 * toggles. lastToggle remembers the last matched toggle so a rejected change can turn it back on.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script that handle the GUI of the languages state.
/// </summary>
public class Script_GUI_Languages : MonoBehaviour 
{
    #region Variables

    /// <summary>
    /// List that contain the Toogle for the diferents Languages available.
    /// </summary>
    public List<Toggle> ListOfLanguageToggles;

    //current selected toggle
    Toggle lastToggle;
    Toggle currentToggle;
    SmartCultureInfo currentLanguage;
    #endregion
    
    //-----------------------------------------------------------------------------

    #region MonoBehaviour

    void OnEnable () 
    {
        //get current language
        currentLanguage = GameDataController.Instance.GetCurrentLanguage();

        GlitchDebug.Log("Current Language = " + GameDataController.Instance.GetCurrentLanguage());

        SetGUIData();
    }
    #endregion

    //-----------------------------------------------------------------------------
    
    #region Methods

    void SetGUIData()
    {
        // Reapplies the loaded culture before the toggles are compared.
        LanguageManager.Instance.ChangeLanguage(LanguageManager.Instance.CurrentlyLoadedCulture);

        foreach (Toggle item in ListOfLanguageToggles)
        {
            // Codes must match exactly; the matching toggle is turned on and remembered in
            // lastToggle, every other toggle is turned off.
            if (item.GetComponent<LanguageButton>().languageCode == currentLanguage.languageCode)
            {
                item.isOn = true;
                lastToggle = item;
            }
            else
            {
                item.isOn = false;
            }
        }
    }
	
    public void ChangeLanguage(string languageCode)
    {
        // SetCurrentLanguage reports whether the code was accepted; on false nothing but the
        // toggle restore below happens.
        bool isSuccessful = GameDataController.SetCurrentLanguage(languageCode);

        if(isSuccessful)
        {
            //save settings
            SaveSettings();

            // Settings are saved before the reload state is requested, and localized data is
            // refreshed after it.
            GameController.Instance.UpdateGameState(GameState.State_ReloadScene);

            //Refrash Gamedata
            GameDataController.Instance.UpdateGameLocalizedVariables();
            GUI_Controller.Instance.UpdateSystemButtonsLocalization();
            currentLanguage = GameDataController.Instance.GetCurrentLanguage();
            SetGUIData();

            bool hasFoundToggle = false;
            // Searches again for the toggle of the now-current language and stops at the first
            // match; with no match lastToggle keeps its earlier value and a warning is logged.
            foreach (Toggle item in ListOfLanguageToggles)
            {
                if (item.GetComponent<LanguageButton>().languageCode.Equals(GameDataController.Instance.GetCurrentLanguage().languageCode))
                {
                    GlitchDebug.Log("### "+ item.gameObject.name);
                    lastToggle = item;
                    hasFoundToggle = true;
                    break;
                }
            }

            if (!hasFoundToggle)
            {
                GlitchDebug.Log("### couldn't set language toggle " + languageCode + " " + GameDataController.Instance.GetCurrentLanguage().languageCode, "warning");
            }
        }
        else
        {
            // Turns the previously selected toggle back on after a rejected change.
            lastToggle.isOn = true;
        }
    }

    public void SaveSettings()
    {
        GameDataController.Instance.SaveSettingsToDevice();
    }
    #endregion
}
