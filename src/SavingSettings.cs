/*
 * Persists the chosen language code and mute flag in PlayerPrefs and reapplies them on load; each
 * setting is read only when its key exists, and failures are logged rather than thrown.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class SavingSettings
{
	public SavingSettings()
	{
	}

	public void SaveSettings()
	{
		try
		{
			PlayerPrefs.SetString("LanguageSettings", GameDataController.Instance.GetCurrentLanguage().languageCode);
			// Stored as 1 when muted and 0 otherwise; LoadSettings acts only on 1.
			PlayerPrefs.SetInt("MuteSettings", (!GameController.Instance.IsMute()) ? 0 : 1);
			GlitchDebug.Log("SUCCESSFULY SAVED PLAYER SETTINGS! - ", "GUI");
		}
		catch (Exception ex)
		{
			GlitchDebug.Log("FAILED TO SAVE PLAYER SETTINGS! - " + ex.Message, "error");
		}
	}

	public void LoadSettings()
	{
		if (PlayerPrefs.HasKey("LanguageSettings"))
		{
			try
			{
				string languageCode = PlayerPrefs.GetString("LanguageSettings");
				// An empty stored code is skipped, so the current language stays as it is.
				if (languageCode != string.Empty)
				{
					GameDataController.SetCurrentLanguage(languageCode);
				}
			}
			catch (Exception ex)
			{
				GlitchDebug.Log("FAILED TO LOAD LANGUAGE SETTINGS! - " + ex.Message, "error");
			}
		}
		else
		{
			GlitchDebug.Log("There is no LanguageState saved in PlayerPrefs", "GUI");
		}
		if (PlayerPrefs.HasKey("MuteSettings"))
		{
			try
			{
				int muteSetting = PlayerPrefs.GetInt("MuteSettings");
				// A stored 0 does not unmute; the sound state is left as it was.
				if (muteSetting == 1)
				{
					GameController.Instance.MuteSound();
				}
			}
			catch (Exception ex)
			{
				GlitchDebug.Log("FAILED TO LOAD MUTE SETTINGS! - " + ex.Message, "error");
			}
		}
		else
		{
			GlitchDebug.Log("There is no MuteState saved in PlayerPrefs", "GUI");
		}
	}
}
