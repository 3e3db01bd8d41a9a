using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SmartLocalization;
using TMPro;

/// <summary>
/// Script handler to manage the Shop Groups screen GUI.
/// </summary>
public class Script_GUI_ShopGroups : MonoBehaviour {
	/// <summary>
	/// The group icon.
	/// </summary>
	public Sprite IconSpriteBought;

	/// <summary>
	/// Local reference for ShopLabel GameObject 
	/// </summary>
	public TextMeshProUGUI ShopLabel;

	/// <summary>
	/// Prefab used to create the shop group item.
	/// </summary>
	public GameObject groupItemsPrefab;

	/// <summary>
	/// GameObject that as parent of the groups.
	/// </summary>
	public Transform ShopGroupsContainer;

	/// <summary>
	/// The list of game names.
	/// </summary>
	private List<GameObject> ListOfShopGroups = new List<GameObject>();

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	/// Always update the gui data before initialize shop groups.
	void OnEnable() {
		// Clears references to the objects that OnDisable destroyed, then sets the label before
		// the groups are rebuilt.
		ListOfShopGroups.Clear();
		SetGUIData();
		InitializeShopGroups();
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable() {
		// Destroy all game items to disable the scroll wheel from the content
		ListOfShopGroups.ForEach(g => Destroy(g));
	}

	/// <summary>
	/// Sets the GUI data.
	/// </summary>
	private void SetGUIData() {
		LanguageManager.Instance.ChangeLanguage(LanguageManager.Instance.CurrentlyLoadedCulture);
		SetShopLabel(LanguageManager.Instance.GetTextValue ("Shop.Label.Name"));
	}

	/// <summary>
	/// Sets the shop label.
	/// </summary>
	/// <param name="label">Label.</param>
	private void SetShopLabel(string label) {
		ShopLabel.text = label;
	}

	/// <summary>
	/// Initializes the shop groups.
	/// </summary>
	private void InitializeShopGroups() {
		int countItem = 0;

		foreach (GameData game in GameDataController.Instance.GetListOfGames()) {
			GameObject gObj = Instantiate(groupItemsPrefab);
			ListOfShopGroups.Add(gObj);
			// Names take the form Group_<index>_<gameName>, where the index follows the order of
			// the game list.
			gObj.name = "Group" + "_" + countItem + "_" + game.gameName;
			gObj.transform.SetParent(ShopGroupsContainer);
			// SetParent keeps the world transform by default, which can change localScale, so
			// scale is reset to 1 after parenting.
			gObj.transform.localScale = new Vector3(1f, 1f, 1f);
			
			ShopGroupScript gScript = gObj.GetComponent<ShopGroupScript>();
			gScript.SetIconGroup(game.gameShopIcon);
			gScript.SetGroupName(game.gameName);
			// Shown as purchased/available, e.g. "2/5".
			gScript.SetPurchasedString(FindCountGroupPurchasedItems(game.gameId) + "/" + FindCountGroupAvailableItems(game.gameId));
			gScript.SetGroupId(game.gameId);
			
			countItem++;
		}
	}

	/// <summary>
	/// Finds the count of total itens group purchased group.
	/// </summary>
	/// <returns>The count group purchased items.</returns>
	private int FindCountGroupPurchasedItems(int gameId) {
		// Counts every purchase entry whose item maps to this game, so repeated entries for one
		// item id each add one.
		int total = 0;

		foreach (ItemPurchased itemPurchased in User.ListOfItemsPurchased) {
			if (GameDataController.Instance.GetGameIdByItemId(itemPurchased.ItemId) == gameId) {
				total++;
			}
		}

		return total;
	}

	/// <summary>
	/// Finds the count of total available items in group.
	/// </summary>
	/// <returns>The count group available items.</returns>
	/// <param name="gameId">Game identifier.</param>
	private int FindCountGroupAvailableItems(int gameId) {
		// Counts the items whose itemGameId matches. A game with no items shows "0/0".
		int total = 0;

		foreach (ItemData item in GameDataController.Instance.GetListOfItems()) {
			if (item.itemGameId == gameId) {
				total++;
			}
		}

		return total;
	}
}
