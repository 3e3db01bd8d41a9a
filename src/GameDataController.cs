/*
 * Holds game, shop, score and player-icon data in one persistent controller, and handles language
 * choice and the runtime building of TextMesh Pro fonts per style. Awake picks the active game
 * subset and sets the language. Start localizes game and shop text and makes one empty font slot
 * per FontStyles entry. UpdateFontAssets loads atlases from a supplied or cached bundle and
 * assigns them to matching language entries. It then calls RefreshStyles, which builds a font and
 * material per style for the loaded culture, stores them in CurrentFontAssets and raises
 * OnRefreshTextMeshProStyles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SmartLocalization;
using TMPro;

[ScriptOrder(-50)]
public class GameDataController : MonoBehaviour {
	#region Variables_State
    /// <summary>
    /// Static, so the chosen culture outlives this component being destroyed and recreated within a
    /// run; inside this class only SetCurrentLanguage writes it.
    /// </summary>
    private static SmartCultureInfo currentLanguage;
	public List<GlitchTextMeshProFontStyleRef> FontStyles;
	/// <summary>
	/// Same index as FontStyles; each font stays null until RefreshStyles builds one for the
	/// current language.
	/// </summary>
	public GlitchTextMeshProFont[] CurrentFontAssets;

	public delegate void RefreshTextMeshProStyles();
    /// <summary>
    /// Invoked at the end of every RefreshStyles pass, after CurrentFontAssets holds the new fonts.
    /// </summary>
    public RefreshTextMeshProStyles OnRefreshTextMeshProStyles;
    /// <summary>
    /// True only while RefreshStyles runs; UpdateFontAssets waits on it before starting.
    /// </summary>
    private bool RefreshingStyles = false;
    #endregion

	#region Variables
	public List<ItemData> ListShop = new List<ItemData>();
    public List<GameData> ListOfGames = new List<GameData>();
    /// <summary>
    /// The subset returned by GetListOfGames. It holds the same GameData objects as ListOfGames, so
    /// text localized into ListOfGames shows here too.
    /// </summary>
    private List<GameData> currentListOfGames = new List<GameData>();
    public List<Sprite> ListOfPlayerSprites = new List<Sprite>();

    public List<ScoreDefinition> ListOfScoreDefinitions = new List<ScoreDefinition>();

    public int TournamentBonus = 50;

    private SavingSettings _instanceSavingSettings = new SavingSettings();

    #endregion

    #region Properties
    private static GameDataController _instance = null;

    public static GameDataController Instance
    {
        get
        {
			if (_instance == null)
            {
                // Instantiating the prefab runs its Awake at once, which already sets _instance;
                // the assignment below finds the same component.
                var instance = Instantiate(Resources.Load("_GameDataController", typeof(GameObject))) as GameObject;
                _instance = instance.GetComponent<GameDataController>();

				if(_instance != null)
				{
					DontDestroyOnLoad (_instance.gameObject);
				}
            }

            return _instance;
        }
    }
    #endregion

    #region Main_Methods
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            if (this != _instance)
            {
                Destroy(this.gameObject);
            }
        }
        // Needs at least six entries in ListOfGames, taking indices 1, 3 and 5; with games stored
        // in id order 0 to 5, that is games 1, 3 and 5.
        currentListOfGames = new List<GameData>
        {
            ListOfGames[1],
            ListOfGames[3],
            ListOfGames[5]
        };
		// Runs after _instance is set, so the Instance lookup inside SetCurrentLanguage returns
		// this object rather than loading the prefab.
		InitializeLocalization();
    }
	void Start(){
		UpdateGameLocalizedVariables ();
		CurrentFontAssets = new GlitchTextMeshProFont[FontStyles.Count()];
		for (int i = 0; i < FontStyles.Count(); i++)    {
			CurrentFontAssets[i] = new GlitchTextMeshProFont {style = FontStyles[i].style};
		}
	}

    #endregion

    #region Getters/Setters
    public List<GameData> GetListOfGames()
    {
        return currentListOfGames;
    }
    public List<ItemData> GetListOfItems()
    {
        return ListShop;
    }
    public List<ScoreDefinition> GetListOfScoreDefinitions()
    {
        return ListOfScoreDefinitions;
    }
    /// <summary>
    /// Returns null when no game has that id.
    /// </summary>
    public GameData GetGameByGameId(int gameId)
    {
        return ListOfGames.Find(x => x.gameId == gameId);
    }
    /// <summary>
    /// The id must be in ListShop: Find returns null otherwise, and reading priceType throws.
    /// </summary>
    public PriceType GetPriceTypeByItemId(int itemId)
    {
        return ListShop.Find(x => x.itemId == itemId).priceType;
    }

    /// <summary>
    /// Same precondition as GetPriceTypeByItemId.
    /// </summary>
    public int GetGameIdByItemId(int itemId)
    {
        return ListShop.Find(x => x.itemId == itemId).itemGameId;
    }

    /// <summary>
    /// iconId is a plain index and must be within ListOfPlayerSprites.
    /// </summary>
    public Sprite GetPlayerIcon(int iconId)
    {
        return ListOfPlayerSprites[iconId];
    }
    /// <summary>
    /// Uses the first game with that LevelId; an unmatched id throws, as in the shop lookups.
    /// </summary>
    public int GetGameIdByLevelId(int levelId)
    {
        return ListOfGames.Find(x => x.LevelId == levelId).gameId;
    }

    #endregion
    /// <summary>
    /// Each step draws a random remaining element and moves it to the result, so the caller's list
    /// ends empty. For example, [A,B,C] with draws 1, 0, 0 gives [B,A,C].
    /// </summary>
    public List<T> ShuffleList<T>(List<T> inputList)
    {
        List<T> randomList = new List<T>();

        System.Random r = new System.Random();
        int randomIndex = 0;
        while (inputList.Count > 0)
        {
            randomIndex = r.Next(0, inputList.Count);
            randomList.Add(inputList[randomIndex]);
            inputList.RemoveAt(randomIndex);
        }

        return randomList;
    }


#region Localization system setup

    void InitializeLocalization()
    {
        //Debug verbose logging is useful to debug during test (turn it off in production).
        LanguageManager.Instance.VerboseLogging = true;

        //Optional call to remain PERSISTENT across scene loading.
        LanguageManager.SetDontDestroyOnLoad();

        //Load our app settings.
        _instanceSavingSettings.LoadSettings();

        //Optional Setup: Automatically change the language to the native system language (if it is supported).
        SmartCultureInfo systemLanguage = LanguageManager.Instance.GetSupportedSystemLanguage();
        // A stored language wins over the system one, but an unsupported system language switches
        // to English even when a language is stored.
        if (systemLanguage != null)
        {
            if (currentLanguage == null)
            {
                SetCurrentLanguage(systemLanguage.languageCode);

                Debug.Log("DEFAULTING TO SUPPORTED LANGUAGE: " + systemLanguage.languageCode);
            }
            else
            {
                Debug.Log("STORED LANGUAGE: " + currentLanguage.languageCode);
            }
        }
        else//Reset back to English if the user's system language isn't supported.
        {
            Debug.Log("DEFAULTING TO ENGLISH");
            SetCurrentLanguage("en");
        }
    }
    #endregion

	#region Text Styling

	/// <summary>
	/// For each style, takes the first FontLanguageList entry listing the loaded culture's code and
	/// builds a runtime font from its atlas. A style with no such entry is skipped and keeps its
	/// previous font.
	/// </summary>
	void RefreshStyles()
	{
        RefreshingStyles = true;
		
        for (int i = 0; i < FontStyles.Count; i++)
        {
            GlitchTextMeshProStyleFontProps styleProps = null;
            foreach (var fontLangList in FontStyles[i].FontLanguageList)
            {
                if (fontLangList.LanguageCodes.Any(item => item.Equals(LanguageManager.Instance.CurrentlyLoadedCulture.languageCode)))
                {
                    styleProps = fontLangList;
                    break;
                }
            }
            if (styleProps == null)
                continue;

            // A new font asset on every pass, filled with face, glyph and kerning data and the
            // texture from the chosen atlas.
            TextMeshProFont tmp_font = ScriptableObject.CreateInstance<TextMeshProFont>();

            tmp_font.AddFaceInfo(styleProps.Atlas.fontInfo);
            tmp_font.AddGlyphInfo(styleProps.Atlas.characterDictionary.Values.ToArray());
            tmp_font.AddKerningInfo(styleProps.Atlas.kerningInfo);
            tmp_font.atlas = styleProps.Atlas.atlas;

            // Only entries with a material reach CurrentFontAssets; without one, the font built
            // above is not stored.
            if (styleProps.MaterialStyle is Material)
            {
                // Copies the entry's material and shader keywords, then points the copy at the new
                // font's atlas and its size.
                var mat_instance = new Material(styleProps.MaterialStyle)
                {
                    shaderKeywords = styleProps.MaterialStyle.shaderKeywords
                };
                ShaderUtilities.GetShaderPropertyIDs(); // Initialize Shader Property IDs.
                mat_instance.name = styleProps.MaterialStyle.name;

                // Set Material properties
                mat_instance.SetTexture(ShaderUtilities.ID_MainTex, tmp_font.atlas);
                mat_instance.SetFloat(ShaderUtilities.ID_TextureWidth, tmp_font.atlas.width);
                mat_instance.SetFloat(ShaderUtilities.ID_TextureHeight, tmp_font.atlas.height);
                mat_instance.SetFloat(ShaderUtilities.ID_WeightNormal, tmp_font.NormalStyle);
                mat_instance.SetFloat(ShaderUtilities.ID_WeightBold, tmp_font.BoldStyle);
                mat_instance.SetFloat(ShaderUtilities.ID_GradientScale, 6);
                tmp_font.material = mat_instance;
                mat_instance.hideFlags = HideFlags.HideInHierarchy;
                // The definition is read after the material is set; the event then tells TextMesh
                // Pro listeners that this font changed.
                tmp_font.ReadFontDefinition();
                TMPro_EventManager.ON_FONT_PROPERTY_CHANGED(true, tmp_font);
                // If Start has not yet built the slots, or slot i is empty, the whole array is
                // rebuilt as in Start before the font is stored.
                if (CurrentFontAssets != null && CurrentFontAssets[i] != null)
                {
                    CurrentFontAssets[i].font = tmp_font;
                }
                else
                {
                    CurrentFontAssets = new GlitchTextMeshProFont[FontStyles.Count()];
                    for (int j = 0; j < FontStyles.Count(); j++)
                    {
                        CurrentFontAssets[j] = new GlitchTextMeshProFont { style = FontStyles[j].style };
                    }
                    CurrentFontAssets[i].font = tmp_font;
                }
            }
        }

        if (GameDataController.Instance.OnRefreshTextMeshProStyles != null)
        {
            GameDataController.Instance.OnRefreshTextMeshProStyles();
        }
        RefreshingStyles = false;
	}
	
	/// <summary>
	/// Polls once a second until no refresh runs. Without a bundle it reads the cached fonts bundle
	/// from persistentDataPath; with one, it takes that bundle's fonts directly.
	/// </summary>
	public IEnumerator UpdateFontAssets(AssetBundle fontBundle = null)
	{
        while (RefreshingStyles)
        {
            yield return new WaitForSeconds(1);
        }

		#region Temp creation of names of assets
		string en_FontName = "en_es_pt_fr_it";
		string ru_FontName = "ru_tr";
		string ko_FontName = "ko";
		string ja_FontName = "ja";
		string zh_FontName = "zh";
		#endregion

		TextMeshProFont[] fonts = null;
		if (fontBundle == null)
		{
            // Drops an already loaded fonts bundle so the file is read afresh.
            if(AssetBundleManager.getAssetBundle("fonts") != null)
            {
                AssetBundleManager.Unload("fonts", false);
            }
            yield return StartCoroutine(AssetBundleManager.readAssetBundleFromFile("fonts", Application.persistentDataPath));
            fontBundle = AssetBundleManager.getAssetBundle("fonts");
            if (fontBundle != null)
            {
			    GlitchDebug.Log("Bundle loaded !","warning");
			    fonts = fontBundle.LoadAllAssets<TextMeshProFont>();

				// A bundle with no TextMeshProFont assets is handled like an unreadable file: the
				// file is deleted, fontVersion goes back to 0, and no atlas is replaced below.
				if(fonts != null && fonts.Length > 0){
			    	GlitchDebug.Log("Fonts loaded from file!","warning");
				}
				else{
					string fontsPath = Application.persistentDataPath + "/fonts";
					GlitchDebug.Log("FAILED TO LOAD TextMeshProFont Assets FROM FILE, DELETING FILE: " + fontsPath, "warning");
					File.Delete(fontsPath);
					PlayerPrefs.SetInt("fontVersion", 0);
					PlayerPrefs.Save();
				}
            }
            else
            {
                string fontsPath = Application.persistentDataPath + "/fonts";
                GlitchDebug.Log("FAILED TO LOAD FONTS FROM FILE, DELETING FILE: " + fontsPath, "warning");
                File.Delete(fontsPath);
                PlayerPrefs.SetInt("fontVersion", 0);
                PlayerPrefs.Save();
            }
		}
		else{
			// A supplied bundle gets no file cleanup when it holds no fonts.
			fonts = fontBundle.LoadAllAssets<TextMeshProFont>();
			if(fonts != null){
				GlitchDebug.Log("Fonts loaded from web!","warning");
			}
		}
		if (fonts != null) 
		{
			
			TextMeshProFont enFont = null;
			TextMeshProFont ruFont = null;
			TextMeshProFont koFont = null;
			TextMeshProFont jaFont = null;
			TextMeshProFont zhFont = null;
			
			bool fontsUpdated = false;
		
			// Each font goes to the first language whose two-letter prefix its name contains,
			// checked in the order en, ru, ko, ja, zh. For example, ko_Atlas becomes koFont, and a
			// later font with the same prefix replaces an earlier one.
			foreach (TextMeshProFont font in fonts) {
				GlitchDebug.Log("Found font: " + font.name,"warning");
				if (font.name.Contains(en_FontName.Substring (0, 2))) {
					enFont = font;
					// DontSave keeps the font out of saved scenes and out of
					// Resources.UnloadUnusedAssets.
					enFont.hideFlags = HideFlags.DontSave;

				} else if (font.name.Contains(ru_FontName.Substring (0, 2))) {
					ruFont = font;
					ruFont.hideFlags = HideFlags.DontSave;

				} else if (font.name.Contains(ko_FontName.Substring (0, 2))) {
					koFont = font;
					koFont.hideFlags = HideFlags.DontSave;

				} else if (font.name.Contains(ja_FontName.Substring (0, 2))) {
					jaFont = font;
					jaFont.hideFlags = HideFlags.DontSave;

				} else if (font.name.Contains(zh_FontName.Substring (0, 2))) {
					zhFont = font;
					zhFont.hideFlags = HideFlags.DontSave;	       
				}
			}
			// An entry gets the font of the first of en, ru, ko, ja, zh found in its codes, so an
			// entry listing both en and ru gets the en font. Only these five codes are checked.
			foreach(var fontStyle in GameDataController.Instance.FontStyles)
			{
				foreach(var langList in fontStyle.FontLanguageList)
				{
					if (langList.LanguageCodes.Any(item => item.Equals(en_FontName.Substring (0, 2))))
					{
						if (enFont != null) {
							// Each assignment waits for the end of a frame, so replacements spread
							// over several frames.
							yield return new WaitForEndOfFrame ();
							GlitchDebug.Log("Setting: " + enFont.name,"warning");

							langList.Atlas = enFont;
							fontsUpdated = true;
						}
					}
					else if (langList.LanguageCodes.Any(item => item.Equals(ru_FontName.Substring (0, 2)))) {
						if (ruFont != null) {
							yield return new WaitForEndOfFrame ();
							GlitchDebug.Log("Setting: " + ruFont.name,"warning");

							langList.Atlas = ruFont;
							fontsUpdated = true;
						}
					}
					else if (langList.LanguageCodes.Any(item => item.Equals(ko_FontName.Substring (0, 2)))) {
						if (koFont) {
							yield return new WaitForEndOfFrame ();
							GlitchDebug.Log("Setting: " + koFont.name,"warning");

							langList.Atlas = koFont;
							fontsUpdated = true;
						}
					}
					else if (langList.LanguageCodes.Any(item => item.Equals(ja_FontName.Substring (0, 2)))) {
						if (jaFont) {
							yield return new WaitForEndOfFrame ();
							GlitchDebug.Log("Setting: " + jaFont.name,"warning");

							langList.Atlas = jaFont;
							fontsUpdated = true;
						}
					}
					else if (langList.LanguageCodes.Any(item => item.Equals(zh_FontName.Substring (0, 2)))) {
						if (zhFont) {
							yield return new WaitForEndOfFrame ();
							GlitchDebug.Log("Setting: " + zhFont.name,"warning");
							langList.Atlas = zhFont;
							fontsUpdated = true;
						}
					}
				}
			}
			// Refreshes only when some entry got a new atlas.
			if (true == fontsUpdated) {
				GlitchDebug.Log("Refreshing styles!","warning");
				RefreshStyles();
			}
		}

	}

	#endregion

    #region Localization system methods
    /// <summary>
    /// Builds keys from ids: gameId 4 reads GameIntroState.Value.GameIntroduction_4 and
    /// GameDataController.Label.Game_4, and itemId 7 reads Shop_Item7.Value.Name and
    /// Shop_Item7.Value.Description. Tutorial messages use their own trimmed keys. Covers all of
    /// ListOfGames, not only the active subset.
    /// </summary>
    public void UpdateGameLocalizedVariables()
    {
        foreach (var game in ListOfGames)
        {
			game.gameIntroduction = LanguageManager.Instance.GetTextValue("GameIntroState.Value.GameIntroduction_" + game.gameId);
			game.gameName = LanguageManager.Instance.GetTextValue("GameDataController.Label.Game_" + game.gameId);
            if (game.tutorialMessages != null && game.tutorialMessages.Length != 0)
            {
                for(int i = 0; i < game.tutorialMessages.Length; i++)
                {
                    game.tutorialMessages[i].text = LanguageManager.Instance.GetTextValue(game.tutorialMessages[i].localizationStringID.Trim());
                }
            }

        }
        foreach (var item in ListShop)
        {
			item.itemName = LanguageManager.Instance.GetTextValue("Shop_Item" + item.itemId + ".Value.Name");
			item.itemDescription = LanguageManager.Instance.GetTextValue("Shop_Item" + item.itemId + ".Value.Description");
        }
    }
    public SmartCultureInfo GetCurrentLanguage()
    {
        return currentLanguage;
    }

    /// <summary>
    /// Static, yet it starts its coroutine through Instance, so calling it with no controller loads
    /// one from Resources. Matching ignores case, so EN selects en. With no match nothing changes
    /// and it returns false.
    /// </summary>
    public static bool SetCurrentLanguage(string languageCode)
    {
        bool status = false;
        //Find our supported language by language code e.g. "en".
        foreach (SmartCultureInfo item in LanguageManager.Instance.GetSupportedLanguages())
        {
            if (item.languageCode.Equals(languageCode, System.StringComparison.CurrentCultureIgnoreCase))
            {
                //Change language here.
                LanguageManager.Instance.ChangeLanguage(item);
                LanguageManager.SetDontDestroyOnLoad();

                Instance.StartCoroutine(LocalizationUpdateController.TryUpdateLanguage(item));

                //Save the current cached version of the culture info so we can be sure to restart local information when a user quits the app and comes back in at a later point
                currentLanguage = item;

                status = true;
                break;
            }
        }

        if (status == false)
        {
            GlitchDebug.Log("Could not localize (" + languageCode + ")","GUI");
        }
        else
        {
            GlitchDebug.Log("Successfully localized (" + languageCode + ")","GUI");
        }
        return status;
    }
    #endregion

    #region Update shop
    /// <summary>
    /// Only ever sets itemPurchased to true. Every purchased id must exist in ListShop, since an
    /// unmatched Find returns null.
    /// </summary>
    public void UpdateShopData()
    {
        if (PlayerController.Instance != null)
        {
            foreach (var item in User.ListOfItemsPurchased)
            {
                ItemPurchased currentItem = item;
                var existingItem = ListShop.Find(x => x.itemId == currentItem.ItemId);
                existingItem.itemPurchased = true;
            }
        }
        else
        {
            GlitchDebug.Log("PlayerController needs to be instantiated before calling this function","important");
        }
    }
    #endregion

	#region PlayerPreferences

	public void SaveSettingsToDevice(){
		_instanceSavingSettings.SaveSettings ();
	}

	#endregion

    #region Clean up
    private void OnApplicationQuit()
    {
        Destroy(gameObject);
    }
    #endregion

}
