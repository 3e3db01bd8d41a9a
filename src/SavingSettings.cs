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
				string @string = PlayerPrefs.GetString("LanguageSettings");
				if (@string != string.Empty)
				{
					GameDataController.SetCurrentLanguage(@string);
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
				int @int = PlayerPrefs.GetInt("MuteSettings");
				if (@int == 1)
				{
					GameController.Instance.MuteSound();
				}
			}
			catch (Exception ex2)
			{
				GlitchDebug.Log("FAILED TO LOAD MUTE SETTINGS! - " + ex2.Message, "error");
			}
		}
		else
		{
			GlitchDebug.Log("There is no MuteState saved in PlayerPrefs", "GUI");
		}
	}
}
