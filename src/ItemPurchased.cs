/*
 * Serializable record of the id of one purchased item.
 */
using System;

[Serializable]
public class ItemPurchased {
	public int ItemId;

	public ItemPurchased(int itemId)
	{
		ItemId = itemId;
	}
}
