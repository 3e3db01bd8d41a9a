/*
 * Serializable data shown in the Unity inspector: shop item and price records, and font settings
 * read by RefreshStyles. Each style lists per-language entries of atlas, material and codes, and
 * GlitchTextMeshProFont pairs a style with its built font.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Item
{
	public string ItemName;
	public int ItemId;
	public PriceType PriceType;
	public Sprite ItemSprite;
}

[System.Serializable]
public class ItemPrice
{
	public PriceType PriceType;
	public int UnlockingHighScore;
	public int Price;
}

[System.Serializable]
public class GlitchTextMeshProFontStyleRef
{
	public GlitchTextMeshProStyle.GlitchTextMeshProStyles style;
    public List<GlitchTextMeshProStyleFontProps> FontLanguageList;
}
[System.Serializable]
public class GlitchTextMeshProStyleFontProps
{
	public TMPro.TextMeshProFont Atlas;
	public Material MaterialStyle;
	public string[] LanguageCodes;
}

[System.Serializable]
public class GlitchTextMeshProFont
{
	public GlitchTextMeshProStyle.GlitchTextMeshProStyles style;
	public TMPro.TextMeshProFont font;
}
