/*
 * Carries a language code on its GameObject for other scripts to read.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour
{
	public string languageCode;
}
