/*
 * Boots the app: a single persistent instance touches each controller singleton, then a coroutine
 * downloads the settings JSON from url_cn. ParseJSON publishes the server endpoints and the
 * localization URL through static fields and PlayerPrefs, and the localized GUI is refreshed
 * afterwards. A fonts file is then downloaded when the settings announce a newer fontVersion, and
 * applied whenever a saved copy exists. ParseJSON has to run before the font check because that
 * check reads the fontVersion it sets. On a failed settings download the no-internet popup is
 * shown and fontVersion keeps its previous value.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MiniJSON;






[ScriptOrder(-200)]
public class AppInitializer : MonoBehaviour
{
	private GlitchDebug           		glitchDebug;
	private FFADebugGUI         		ffaDebug;
	private GameController         		gameController;
	private GameDataController    		gameDataController;
	private PlayerController          	playerController;
	private ShopController				shopController;
	private GUI_Controller				guiController;
	private EventController				eventController;
	private UpsightController			upsightManager;
	private MultiplayerConnector		multiplayerConnector;
	private SystemAudioController	   audioController;
	private FreewheelController			freewheelController;
	private MusicManager	musicManager;

	//config
	public static bool	HasLoadedJSON	= false;
	public static string MasterServerIP;
	public static int    MasterServerPort;
	public static string FacilitatorIP;
	public static int    FacilitatorPort;
	public static string LocalizationURL;
	public static long	fontVersion;
	public string		url_cn;
	public string		url_gn;
	public bool			use_daltara;
	
	public static AppInitializer _instance;
		
	/// <summary>
	/// Keeps the first instance alive across scene loads and destroys the whole GameObject of any
	/// later duplicate.
	/// </summary>
	void Awake ()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else if (this != _instance)
		{
			Destroy(gameObject);
		}
	}

	public void OnLevelWasLoaded(int level)
	{
	}

	// Use this for initialization
	void Start ()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		GlitchDebug.Log("AppInitializer", "GUI");

		// Reading each Instance makes sure the controllers exist before the settings arrive;
		// EventController's getter, for one, instantiates its prefab on first access.
		gameDataController	= GameDataController.Instance;
		gameController		= GameController.Instance;
		playerController	= PlayerController.Instance;
		eventController		= EventController.Instance;
		shopController		= ShopController.Instance;
		guiController		= GUI_Controller.Instance;
		multiplayerConnector = MultiplayerConnector.Instance;
		glitchDebug			 = GlitchDebug.Instance;
		ffaDebug			 = FFADebugGUI.Instance;
		freewheelController  = FreewheelController.Instance;
		upsightManager		= UpsightController.Instance;
		musicManager		= MusicManager.Instance;
		audioController		= SystemAudioController.Instance;

		StartCoroutine(LoadSettings());
	}
	
	IEnumerator LoadSettings()
	{
		// url_cn is read as the settings JSON address; its folder is reused below for the fonts
		// file.
		WWW www = new WWW(url_cn);
		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{
			ParseJSON(www);
			// Language data is fetched after ParseJSON has stored the localization URL, and the
			// three refresh calls wait for it so the GUI shows the updated text.
			yield return StartCoroutine(LocalizationUpdateController.TryUpdateLanguage(GameDataController.Instance.GetCurrentLanguage()));
			GameDataController.Instance.UpdateGameLocalizedVariables();
			GUI_Controller.Instance.UpdateSystemButtonsLocalization();
			GameController.Instance.RefreshGUILayout();
		}
		else
			GUI_Controller.Instance.NoInternetPopup.gameObject.SetActive(true);

		string fontsPath = Application.persistentDataPath + "/fonts";
		// PlayerPrefs.GetInt returns 0 when nothing was saved, so a first run with fontVersion 3
		// downloads; once 3 is saved, the download repeats only when the settings announce 4 or
		// more.
		if (fontVersion > PlayerPrefs.GetInt("fontVersion"))
		{
			// Keeps url_cn up to and including its last slash, so a/b/settings.json becomes
			// a/b/fonts.
			WWW fonts = new WWW(url_cn.Substring(0, url_cn.LastIndexOf('/') + 1) + "fonts");
			yield return fonts;
			if (string.IsNullOrEmpty(fonts.error))
			{
				File.WriteAllText(fontsPath, fonts.text);
				PlayerPrefs.SetInt("fontVersion", (int)fontVersion);
				PlayerPrefs.Save();
			}
		}
		// Runs even when no download happened, applying a fonts file saved on an earlier run.
		if (File.Exists(fontsPath))
			StartCoroutine(GameDataController.Instance.UpdateFontAssets());
	}

	void ParseJSON(WWW www)
	{
		GlitchDebug.Log("Downloaded settings.json content: \n" + www.text, "info");


		// A body that isn't a JSON object yields null, which returns early and leaves
		// HasLoadedJSON false.
		Dictionary<string, object> result = Json.Deserialize(www.text) as Dictionary<string, object>;
		if (result == null)
		{
			return;
		}
			
		if (result.ContainsKey("localizationURL"))
			LocalizationURL = result["localizationURL"] as string;
		else
			LocalizationURL = null;


		if (result.ContainsKey("fontVersion"))
			fontVersion = (long)result["fontVersion"];
			
		//environment
		if (result.ContainsKey("environment"))
		{
			string serverKey = result["environment"] as string;
			// The environment value names another top-level key whose object holds the endpoints,
			// e.g. environment "prod" selects result["prod"].
			if (result.ContainsKey(serverKey))
			{
				Dictionary<string, object> serverInfo = result[serverKey] as Dictionary<string, object>;
				if (serverInfo == null)
				{
					return;
				}
				
				MasterServerIP = serverInfo["MasterServerIP"] as string;
				// MiniJSON returns whole numbers as long, hence the long? cast before narrowing to
				// int.
				MasterServerPort = (int)(serverInfo["MasterServerPort"] as long?);
				FacilitatorIP = serverInfo["FacilitatorIP"] as string;
				FacilitatorPort = (int)(serverInfo["FacilitatorPort"] as long?);

				// Store them in PlayerPrefs so that other components can reference them directly
				PlayerPrefs.SetString("MasterServerIP", MasterServerIP);
				PlayerPrefs.SetInt("MasterServerPort", MasterServerPort);
				PlayerPrefs.SetString("FacilitatorIP", FacilitatorIP);
				PlayerPrefs.SetInt("FacilitatorPort", FacilitatorPort);
				PlayerPrefs.Save();

				
				
				GlitchDebug.Log("MasterServer set to: " + MasterServerIP + ":" + MasterServerPort, "info");
				GlitchDebug.Log("Facilitator set to: " + FacilitatorIP + ":" + FacilitatorPort, "info");
				

			}
		}
		// Set whenever the JSON is an object, even without an environment entry; only a non-object
		// body or a non-object server entry skips it.
		HasLoadedJSON = true;
		GlitchDebug.Log("Settings.json parsing completed", "info");
	}
}
