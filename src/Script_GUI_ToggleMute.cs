/*
 * Keeps a toggle in step with the game's mute flag: OnEnable copies the flag into the toggle, and
 * MuteSound flips the flag and saves settings when the user changes it.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class Script_GUI_ToggleMute : MonoBehaviour
{
    int NumberOfChanges = 0;

    void OnEnable()
    {
        GlitchDebug.Log("----------------------------- Script_GUI_ToggleMute.OnEnable -----------------------------------", "GUI");
        Toggle ToggleSound = GetComponent<Toggle>();

        if (GameController.Instance.IsMute())
        {
            GlitchDebug.Log("----------------------------- Script_GUI_ToggleMute.OnEnable.isOn = true -----------------------------------", "GUI");
            ToggleSound.isOn = true;
        }
        else
        {
            GlitchDebug.Log("----------------------------- Script_GUI_ToggleMute.OnEnable.isOn = false -----------------------------------", "GUI");
            ToggleSound.isOn = false;
        }
    }

    //Function called when the toogle changes the value
    public void MuteSound()
    {
        // Setting isOn in OnEnable raises the toggle's value-changed event; when isOn already
        // equals IsMute, for example both true, this returns so mute is not flipped back.
        if (GetComponent<Toggle>().isOn == GameController.Instance.IsMute())
            return;
        ++NumberOfChanges;

        GameController.Instance.MuteSound();

        GameDataController.Instance.SaveSettingsToDevice();
    }
}
