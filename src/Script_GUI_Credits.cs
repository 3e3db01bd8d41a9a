/*
 * Fills the credits screen's role labels with localized strings each time it is enabled.
 * SetGUIData re-applies the currently loaded culture, then reads one key per role label. Some keys
 * follow the CreditsState.Label.team_N pattern and others are short role names.
 */
using TMPro;
using UnityEngine;

public class Script_GUI_Credits : MonoBehaviour {

    public TextMeshProUGUI CNProducerLabel;
    public TextMeshProUGUI CNDirectorGameProductionLabel;
    public TextMeshProUGUI CNDirectorMobileStrategyLabel;
    public TextMeshProUGUI CNPartnerhipManagerLabel;
    public TextMeshProUGUI CNDirectorGameDesignLabel;
    public TextMeshProUGUI CNCreativeDirectorLabel;
    public TextMeshProUGUI CNUXArhitectLabel;
    public TextMeshProUGUI CNQAManagerLabel;
    public TextMeshProUGUI CNSeniorWriterLabel;
    public TextMeshProUGUI CNProductionCoordinatorLabel;
    public TextMeshProUGUI CNVPDigitalLabel;
    public TextMeshProUGUI CNArtDirectorLabel;

    /// <summary>
    /// The last three labels are not written by SetGUIData, so they keep whatever text they already
    /// hold.
    /// </summary>
    public TextMeshProUGUI SpecialThanksLabel;
    public TextMeshProUGUI AllCNDigital;
    public TextMeshProUGUI AllGlitch;

    void OnEnable()
    {
        SetGUIData();
    }

    private void SetGUIData()
    {
        // Re-applies the loaded culture before any key is read, the same step
        // GUI_Multi_tournament_Score.SetGUIText takes.
        SmartLocalization.LanguageManager.Instance.ChangeLanguage(SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture);

        CNProducerLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("CreditsState.Label.team_9");
        CNDirectorGameDesignLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("directorGameDesign");
        CNDirectorGameProductionLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("directorGameProduction");
        CNDirectorMobileStrategyLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("directorMobileStrategy");
        CNPartnerhipManagerLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("CreditsState.Label.team_16");
        CNCreativeDirectorLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("creativeDirector");
        CNUXArhitectLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("uxArchitect");
        CNQAManagerLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("CreditsState.Label.team_13");
        CNSeniorWriterLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("CreditsState.Label.team_10");
        CNProductionCoordinatorLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("CreditsState.Label.team_11");
        CNVPDigitalLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("CreditsState.Label.team_19");
        CNArtDirectorLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("artDirector");
    }
}
