/*
 * Serializable tutorial message holding its text and a localization string id.
 */
using System;

[Serializable]
public class TutorialMessage {
	public string text;
	public string localizationStringID;
}
