/*
 * Sets the WebGL main menu's Play All label and picks a logo sprite from Resources by the loaded
 * language's two-letter prefix whenever the menu is enabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script manages the flow and content of the mail menu (in the user interface) 
/// </summary>
public class Script_GUI_MaiMenuWebGL : MonoBehaviour 
{
    #region Variables
    public TMPro.TextMeshProUGUI PlayAllWebGL;
    public Image imgLogo;
    string languageCode;

    public Button[] mainMenuButtonList = new Button [4];
    #endregion

    //-----------------------------------------------------------------------------

    #region MonoBehaviour

    void OnEnable () 
    {
        SetGUILocalizedText();
    }

    #endregion
    //-----------------------------------------------------------------------------

    #region Methods


    private void SetGUILocalizedText()
    {
            //PlayAllWebGL
            PlayAllWebGL.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MainMenuState.Button.PlayAll");
            // logo based on language
            languageCode = SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
            // The English logo is the default; a later match below replaces it.
            imgLogo.sprite = Resources.Load<Sprite>("WBB_FFA_Logo_2004x586_en");
            // Only the first two characters, lower-cased, are compared: a code of pt-BR gives pt
            // and the Portuguese logo, while an unlisted code keeps English. The code needs at
            // least two characters for Substring.
            if (languageCode.ToLower().Substring(0, 2) == "es")
            {
                imgLogo.sprite = Resources.Load<Sprite>("WBB_FFA_Logo_2004x586_es");
            }
            if (languageCode.ToLower().Substring(0, 2) == "pt")
            {
                imgLogo.sprite = Resources.Load<Sprite>("WBB_FFA_Logo_2004x586_pt");
            }
            if (languageCode.ToLower().Substring(0, 2) == "fr")
            {
                imgLogo.sprite = Resources.Load<Sprite>("WBB_FFA_Logo_2004x586_fr");
            }
            if (languageCode.ToLower().Substring(0, 2) == "ru")
            {
                imgLogo.sprite = Resources.Load<Sprite>("WBB_FFA_Logo_2004x586_ru");
            }

    }

    #endregion
}
