using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The GUI Popup Shop that be actived when the user click on buy a item.
/// </summary>
public class Script_GUI_PopUpShop : MonoBehaviour {
	/// <summary>
	/// The label of the popup.
	/// </summary>
	public TextMeshProUGUI PopUpLabel;
	
	/// <summary>
	/// The button yes label.
	/// </summary>
	public TextMeshProUGUI ButtonYeslabel;

	/// <summary>
	/// The button no label.
	/// </summary>
	public TextMeshProUGUI ButtonNoLabel;

	/// <summary>
	/// The item label.
	/// </summary>
	public TextMeshProUGUI ItemLabel;

	/// <summary>
	/// The price label.
	/// </summary>
	public TextMeshProUGUI PriceLabel;
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable() {
		// Re-applies the loaded culture before SetGUIData reads any localized text, so the popup
		// follows the active language each time it opens.
		LanguageManager.Instance.ChangeLanguage(LanguageManager.Instance.CurrentlyLoadedCulture);
		SetGUIData();
	}
	
	/// <summary>
	/// Sets the text of the popup label.
	/// </summary>
	/// <param name="textPopUp">Text popup.</param>
	public void SetPopUpLabel(string textPopUp) {
		PopUpLabel.text = textPopUp;
	}
	
	/// <summary>
	/// Sets the label of the yes button.
	/// </summary>
	/// <param name="buttonLabel">Button label.</param>
	public void SetButtonYesLabel(string buttonLabel) {
		this.ButtonYeslabel.text = buttonLabel;
	}

	/// <summary>
	/// Sets the label of the no button.
	/// </summary>
	/// <param name="buttonLabel">Button label.</param>
	public void SetButtonNoLabel(string buttonLabel) {
		this.ButtonNoLabel.text = buttonLabel;
	}

	/// <summary>
	/// Hides the modal window.
	/// </summary>
	public void HideModalWindow() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Confirms the buy item.
	/// </summary>
	public void ConfirmBuyItem() {
		// Uses the same ShopController selection that SetGUIData read when the popup opened, so
		// the purchase applies to whatever item id is current now.
		int currentItemId = ShopController.Instance.GetCurrentItemId();

		// First get the Item based on the itemId selected in the item list.
		ItemData itemToBuy = GameDataController.Instance.GetListOfItems().Find(x => x.itemId == currentItemId);
		
		// Set properties and persist item bought in list.
		itemToBuy.itemPurchased = true;
		// The item flag and this purchase entry are both set before the coins are deducted.
		User.ListOfItemsPurchased.Add(new ItemPurchased(currentItemId));

		// Decrease the total coins
		ShopController.Instance.UpdateUserCoins(currentItemId);

		// Refresh the data in the Item Script also to update the status of the button (O X) and the total amount of coins.
		List<ItemScript> itemsShopList = new List<ItemScript>(FindObjectsOfType<ItemScript>());
		// Only the ItemScript whose ItemId matches is refreshed, and FindObjectsOfType returns
		// only active instances.
		itemsShopList.Find(x => x.ItemId == currentItemId).Refresh();

		// Refresh the Coins earned with the amount decreased by the item. 
		FindObjectOfType<Script_GUI_TotalCoins>().UpdateGUIElements();

		// Hides the popup last, so it closes only after the item, the coins and the labels are
		// updated.
		HideModalWindow();
	}

	/// <summary>
	/// Sets the GUI data.
	/// </summary>
	private void SetGUIData() {
		int itemId = ShopController.Instance.GetCurrentItemId();
		ItemData itemToBuy = GameDataController.Instance.GetListOfItems().Find(x => x.itemId == itemId);
		int itemPrice = ShopController.Instance.GetItemPrice(GameDataController.Instance.GetPriceTypeByItemId(itemId));

		// By default we show the two buttons, yes/no
		ButtonYeslabel.transform.parent.gameObject.SetActive(true);
		ItemLabel.text = itemToBuy.itemName;
		// Concatenating with string.Empty turns the int into text, so 150 becomes "150".
		PriceLabel.text = itemPrice + string.Empty;

		// An equal amount counts as affordable: a user with 100 coins can buy a 100-coin item.
		if (itemPrice <= User.coinsEarned) {
			// Fills the #ItemName# and #ItemPrice# placeholders in the localized confirmation
			// message.
			this.SetPopUpLabel(LanguageManager.Instance.GetTextValue ("PopUpConfirmPurchase.Value.Message").Replace("#ItemName#", itemToBuy.itemName).Replace("#ItemPrice#", itemPrice + string.Empty));
			this.SetButtonYesLabel(LanguageManager.Instance.GetTextValue ("PopUpConfirmPurchase.Label.ButttonYes"));
			this.SetButtonNoLabel(LanguageManager.Instance.GetTextValue ("PopUpConfirmPurchase.Label.ButttonNo"));
		}
		else {
			this.SetPopUpLabel(LanguageManager.Instance.GetTextValue ("PopUpItemNotCoins.Value.Message"));

			// Hide the YES button, just show NO button for backing on the ShopState
			ButtonYeslabel.transform.parent.gameObject.SetActive(false);
			this.SetButtonNoLabel(LanguageManager.Instance.GetTextValue ("button.okay"));
		}
	}
}
