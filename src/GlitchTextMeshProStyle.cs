/*
 * Sets the TextMeshProUGUI font on its object to the first entry of
 * GameDataController.Instance.CurrentFontAssets whose style matches, at Start and on every
 * OnRefreshTextMeshProStyles. With no match or a null array the font stays as it is. The object
 * needs a TextMeshProUGUI, since RefreshStyle takes it with GetComponent.
 */
using TMPro;
using UnityEngine;

// Gives its text the current font asset of its style (GameDataController.CurrentFontAssets).
public class GlitchTextMeshProStyle : MonoBehaviour {
	public enum GlitchTextMeshProStyles {
		Regular,
		Bold
	}

	public GlitchTextMeshProStyles style;

	private GameDataController dataController;

	void Start()
	{
		dataController = GameDataController.Instance;
		dataController.OnRefreshTextMeshProStyles += RefreshStyle;
		RefreshStyle();
	}

	void OnDestroy()
	{
		// dataController is null if Start never ran, and then there is nothing to unsubscribe.
		if (dataController != null)
		{
			dataController.OnRefreshTextMeshProStyles -= RefreshStyle;
		}
	}

	public void RefreshStyle()
	{
		GlitchTextMeshProFont[] fonts = GameDataController.Instance.CurrentFontAssets;
		if (fonts == null)
		{
			return;
		}
		foreach (GlitchTextMeshProFont fontAsset in fonts)
		{
			if (fontAsset != null && fontAsset.style == style && fontAsset.font != null)
			{
				GetComponent<TextMeshProUGUI>().font = fontAsset.font;
				return;
			}
		}
	}
}
