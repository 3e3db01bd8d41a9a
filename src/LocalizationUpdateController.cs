/*
 * Downloads the chosen language's text file and merges it into LanguageManager through LoadTexts.
 * A missing culture or URL, a download error or a body that is not a JSON object leaves the texts
 * as they are.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using SmartLocalization;
using UnityEngine;

// Updates the chosen language's texts from AppInitializer.LocalizationURL (<url><languageCode>.json: {"key": "text", ...}).
public static class LocalizationUpdateController {
	public static IEnumerator TryUpdateLanguage(SmartCultureInfo culture)
	{
		if (culture == null || string.IsNullOrEmpty(AppInitializer.LocalizationURL))
		{
			yield break;
		}
		WWW www = new WWW(AppInitializer.LocalizationURL + culture.languageCode + ".json");
		yield return www;
		Dictionary<string, object> result = string.IsNullOrEmpty(www.error) ? Json.Deserialize(www.text) as Dictionary<string, object> : null;
		if (result == null)
		{
			GlitchDebug.Log("No localization update for " + culture.languageCode + " from " + AppInitializer.LocalizationURL, "info");
			yield break;
		}
		Dictionary<string, string> texts = new Dictionary<string, string>();
		foreach (KeyValuePair<string, object> pair in result)
		{
			// Any value that is not a string is stored as null text for its key.
			texts[pair.Key] = pair.Value as string;
		}
		LanguageManager.Instance.LoadTexts(culture.languageCode, texts);
	}
}
