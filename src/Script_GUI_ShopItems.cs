/*
 * Builds the shop list for the group the ShopController currently points at. It sets the heading
 * to that game's name, then creates one item prefab for each item whose game id matches, fills its
 * ItemScript and shows purchased items as bought. Created objects are kept in ListOfItems so that
 * OnDisable and RefreshShopItems can destroy them before the next build.
 */
using UnityEngine;
using System.Collections.Generic;
using  UnityEngine.UI;
using TMPro;
using Holoville.HOTween;

public class Script_GUI_ShopItems : MonoBehaviour
{
		public Sprite IconSpriteBought;
		public TextMeshProUGUI ShopLabel;
		public GameObject itemPrefab;
		public Transform ShopItemsContainer;
		/// <summary>
		/// Instances created by InitializeShopItems; the disable and refresh paths destroy these
		/// objects.
		/// </summary>
		private List<GameObject> ListOfItems = new List<GameObject>();

		private void OnEnable ()
		{
				// OnDisable already destroyed the previous objects; clearing here drops those
				// stale references so only this build's cards are tracked.
				ListOfItems.Clear ();
				SetGUIData ();
				InitializeShopItems (ShopController.Instance.CurrentGropupId);
	
		}

		private void OnDisable ()
		{ 
				foreach (GameObject item in ListOfItems) {
						Destroy (item);
				}
		}

		private void SetGUIData ()
		{
				// The current group id is used as a game id to find the game whose name becomes
				// the heading.
				int gameId = ShopController.Instance.GetCurrentGroupId ();
				string label = GameDataController.Instance.GetGameByGameId (gameId).gameName;
				SetShopLabel (label);
				
		}

		private void SetShopLabel (string label)
		{
				ShopLabel.text = label;

		}

		public void RefreshShopItems ()
		{
				foreach (GameObject item in ListOfItems) {
						Destroy (item);
				}
				ListOfItems.Clear ();
				SetGUIData ();
				InitializeShopItems (ShopController.Instance.CurrentGropupId);
		}

		private void InitializeShopItems (int gameId)
		{ 
				int i = 0;
				// Walks the full item list and keeps only items whose owning game id equals
				// gameId, so cards appear in GetListOfItems order.
				foreach (ItemData item in GameDataController.Instance.GetListOfItems()) {
						if (GameDataController.Instance.GetGameIdByItemId (item.itemId) == gameId) {
								GameObject newItemPrefab = Instantiate (itemPrefab);
								ListOfItems.Add (newItemPrefab);
								newItemPrefab.name = item.itemName;
								// SetParent keeps world transforms by default, which can alter
								// scale under a scaled container, so localScale is reset to one
								// right after.
								newItemPrefab.transform.SetParent (ShopItemsContainer);
								newItemPrefab.transform.localScale = new Vector3 (1f, 1f, 1f);
								ItemScript itemScript_Script = newItemPrefab.GetComponent<ItemScript> ();
								itemScript_Script.SetItemName (item.itemName);
								itemScript_Script.SetItemDescription (item.itemDescription);
								// The shown price comes from the item's priceType, not from the
								// item itself.
								itemScript_Script.SetItemPrice (ShopController.Instance.GetItemPrice (item.priceType).ToString ());
								itemScript_Script.SetItemSprite (item.itemSprite);
								itemScript_Script.ItemId = item.itemId;
								if (ShopController.Instance.IsPurchased (item.itemId)) {
										// Writes the purchase flag back onto the shared ItemData
										// as well as switching the card to its bought state.
										item.itemPurchased = true;
										itemScript_Script.SetStateItemBought (true);
								}
								ShopController.Instance.ListOfItemsInShop.Add (itemScript_Script.ItemId);
								i++;
						}
				}
		}

		

   
}
