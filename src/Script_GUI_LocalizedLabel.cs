using SmartLocalization;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the chosen language's text of a key on a label that no screen script sets
/// </summary>
public class Script_GUI_LocalizedLabel : MonoBehaviour
{
    public string localizationKey;

    void OnEnable()
    {
        GetComponent<TextMeshProUGUI>().text = LanguageManager.Instance.GetTextValue(localizationKey);
    }
}
