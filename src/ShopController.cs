/*
 * Keeps one persistent shop object that tracks the selected item and group, answers price, unlock
 * and purchase queries from the ListOfUnlockingPrices table and user data, and deducts coins on
 * purchase before saving. Instance creates the object from the _ShopController prefab on first
 * access, while Awake keeps the first instance and destroys later duplicates.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopController : MonoBehaviour
{
	public List<int> ListOfItemsInShop;
	public List<ItemPrice> ListOfUnlockingPrices;

	public int CurrentItemId;
	public int CurrentGropupId;

	private static ShopController _instance;

	public static ShopController Instance
	{
		get
		{
			if(_instance == null)
			{
				GlitchDebug.Log("************************** This is the first time ShopController is instantiated **************************", "GUI");
				GameObject newShopController = Instantiate(Resources.Load("_ShopController", typeof(GameObject))) as GameObject;
				_instance = newShopController.GetComponent<ShopController>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}
	
	void Awake()
	{
		// Reset on every Awake, including on duplicates that are about to be destroyed.
		ListOfItemsInShop = new List<int>();
		if(_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			if (this != _instance)
				Destroy(this.gameObject);		
		}
	}

	void Start()
	{
		GameDataController.Instance.UpdateShopData();
	}

	public int GetCurrentItemId()
	{
		return CurrentItemId;
	}
	
	public void SetCurrentItem(int itemId)
	{
		CurrentItemId = itemId;
	}
	
	public int GetCurrentGroupId()
	{
		return CurrentGropupId;
	}
	
	public void SetCurrentGroupOfItems(int gameId)
	{
		CurrentGropupId = gameId;
	}
	
	public int GetItemPrice(PriceType priceType)
	{
		// Uses the first price entry whose tier matches.
		int itemPrice = ListOfUnlockingPrices.Find(x => x.PriceType == priceType).Price;
		return itemPrice;
	}

	public int GetUnlockingHighScore(PriceType priceType)
	{
		int unlockingHighScore = ListOfUnlockingPrices.Find(x => x.PriceType == priceType).UnlockingHighScore;
		
		return unlockingHighScore;
	}

	public bool IsPurchased(int itemId)
	{
		bool purchased = false;
		if(User.ListOfItemsPurchased.Find(x => x.ItemId == itemId)!=null)
			purchased = true;

		return purchased;
	}

	public bool IsLocked(PriceType priceType, int playerHighscore)
	{
		bool locked = false;
		// Each of the five tiers uses the same rule: locked when the player's highscore is below
		// that tier's unlocking score, so a score of 90 against a threshold of 100 is locked; any
		// other tier value is never locked.
		if(priceType == PriceType.Free && playerHighscore < GetUnlockingHighScore(priceType) ||
		   priceType == PriceType.Bronze && playerHighscore < GetUnlockingHighScore(priceType) ||
		   priceType == PriceType.Silver && playerHighscore < GetUnlockingHighScore(priceType) ||
		   priceType == PriceType.Gold && playerHighscore < GetUnlockingHighScore(priceType) ||
		   priceType == PriceType.Platinum && playerHighscore < GetUnlockingHighScore(priceType))
		{
			locked = true;
		}

		return locked;
	}

	public void UpdateUserCoins(int itemId)
	{
		PriceType priceType = GameDataController.Instance
			.GetListOfItems().Find(x => x.itemId == itemId).priceType;
		int itemPrice = GetItemPrice(priceType);

		// The tier price is subtracted directly, so 120 coins minus a price of 50 leaves 70, and
		// the result is then saved to the device.
		User.coinsEarned -= itemPrice;

		PlayerController.Instance.SaveUserDataToDevice();

		GlitchDebug.Log("----------------------------- User Coins Left = " + User.coinsEarned, "GUI");
	}

	void OnApplicationQuit()
	{
		Destroy(this.gameObject);
	}
}
