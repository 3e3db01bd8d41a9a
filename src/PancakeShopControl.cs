/*
 * Applies purchased shop items to the pancake game when it starts. Each purchased item belonging
 * to the current game is looked up in the full item list, and its price tier switches on one
 * cosmetic change. PancakeControl reads the changed fields each frame or at launch.
 */
using UnityEngine;
using System.Collections.Generic;

public class PancakeShopControl : MonoBehaviour {
    private PancakeControl gameCtrl;
	[SerializeField]
	private Transform panObj;
	[SerializeField]
	private SpriteRenderer chefsHat;
	[SerializeField]
	private SpriteRenderer picture;
	[SerializeField]
	private SpriteRenderer windowRef;
	[SerializeField]
	private Transform flyingBearPancakePrefab;
	[SerializeField]
	private Sprite windowReplace;

	private void Awake() {
		gameCtrl = GetComponent<PancakeControl> ();

		List<ItemData> allItems = GameDataController.Instance.GetListOfItems ();

		foreach (ItemPurchased itemPurchased in User.ListOfItemsPurchased) {
			ItemData item = allItems.Find (x => x.itemId == itemPurchased.ItemId);
			if(GameController.Instance.GetCurrentGameId () == item.itemGameId){
				ReplaceGameElements (item);
			}
		}
	}

	void ReplaceGameElements(ItemData itemData){
		Debug.Log ("SWAG SHOP: ENABLING " + itemData.itemName);
		// Only the tier decides the change: apron, window sprite, picture, bear pancake prefab and
		// animation, or chrome pan; other tiers change nothing.
		switch (itemData.priceType) {
		case PriceType.Normal:
			gameCtrl.hasApron = true;
			break;
		case PriceType.Bronze:
			windowRef.sprite = windowReplace;
			break;
		case PriceType.Silver:
			picture.enabled = true;
			break;
		case PriceType.Gold:
			gameCtrl.flyingPancakePrefab = flyingBearPancakePrefab;
            gameCtrl.useBearPancake = true;
			break;
		case PriceType.Platinum:
			gameCtrl.useChromePan = true;
			break;
		}
        
	}
}
