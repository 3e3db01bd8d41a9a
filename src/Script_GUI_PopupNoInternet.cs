using UnityEngine;
using SmartLocalization;
using TMPro;

public class Script_GUI_PopupNoInternet : MonoBehaviour {
	/// <summary>
	/// Local reference for Text Line1 GameObject 
	/// </summary>
	public TextMeshProUGUI TextLine1Label;

	/// <summary>
	/// Local reference for Back Button Label GameObject 
	/// </summary>
	public TextMeshProUGUI ButtonNoLabel;
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable() {
		// Both labels reuse keys from other screens, so editing those entries also changes the
		// text shown here.
		TextLine1Label.text = LanguageManager.Instance.GetTextValue ("PopUpMultiplayerFailedToConnect.Value.Line2.1");
		ButtonNoLabel.text = LanguageManager.Instance.GetTextValue ("SG.ScoreSate.Value.RewardMessage_0");
	}
}
