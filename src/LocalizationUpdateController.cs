using SmartLocalization;

// Updates of the language files from AppInitializer.LocalizationURL; the shipped files are used as they are.
public static class LocalizationUpdateController {
	public static void TryUpdateLanguage(SmartCultureInfo culture)
	{
		if (culture == null || string.IsNullOrEmpty(AppInitializer.LocalizationURL))
		{
			return;
		}
		GlitchDebug.Log("No localization update for " + culture.languageCode + " from " + AppInitializer.LocalizationURL, "info");
	}
}
