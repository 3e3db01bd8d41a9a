/*
 * Drives a hints toggle: on enable it mirrors the tutorial flag into the toggle and picks the
 * matching localized caption. On change it updates the caption and flips the flag in
 * GameController.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using TMPro;

public class Script_GUI_ToggleTutorial : MonoBehaviour {

    int NumberOfChanges = 0;

    public TextMeshProUGUI toggleText;

    void OnEnable()
    {
        // Reapplies the currently loaded culture before any localized text is read below.
        LanguageManager.Instance.ChangeLanguage(LanguageManager.Instance.CurrentlyLoadedCulture);

        GlitchDebug.Log("----------------------------- Script_GUI_ToggleTutorial.OnEnable -----------------------------------", "GUI");
        Toggle ToggleTutorial = GetComponent<Toggle>();

        //Check if the game running is for the first time (there is not a saved file in the device)
        //Then hide the tutorial option
        if (GameController.Instance.IsFirstTimePlayingGame())
        {
            GlitchDebug.Log("----------------------------- Script_GUI_ToggleTutorial.SetActive(false) -----------------------------------", "GUI");
            // Execution continues after deactivation, so the toggle state and caption below are
            // still set.
            this.gameObject.SetActive(false);
        }

        if (GameController.Instance.IsTutorialEnabled())
        {
            GlitchDebug.Log("----------------------------- Script_GUI_ToggleTutorial.OnEnable.isOn = true -----------------------------------", "GUI");
            ToggleTutorial.isOn = true;

            // When hints are on, the caption offers to disable them; the else branch offers to
            // enable them.
            toggleText.text = LanguageManager.Instance.GetTextValue("disableHints");
        }
        else
        {
            GlitchDebug.Log("----------------------------- Script_GUI_ToggleTutorial.OnEnable.isOn = false -----------------------------------", "GUI");
            ToggleTutorial.isOn = false;

            toggleText.text = LanguageManager.Instance.GetTextValue("enableHints");
        }
    }
    
    //Function called when the toogle changes the value

    public void ToggleTutorial()
    {
       Toggle ToggleTutorial = GetComponent<Toggle>();

       // The caption follows the toggle's new isOn value, not the GameController flag, which is
       // toggled only afterwards.
       if (ToggleTutorial.isOn)
       {
           toggleText.text = LanguageManager.Instance.GetTextValue("disableHints");
       }
       else
       {
           toggleText.text = LanguageManager.Instance.GetTextValue("enableHints");
       }
        
       ++NumberOfChanges;

       GameController.Instance.ToggleTutorial();
    }
}
