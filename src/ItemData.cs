/*
 * Serializable shop item: id, price type, game it belongs to, name, description, purchased flag
 * and sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemData {
	public int itemId;
	public PriceType priceType;
	public int itemGameId;
	public string itemName;
	public string itemDescription;
	public bool itemPurchased;
	public Sprite itemSprite;
}
