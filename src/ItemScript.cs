using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemScript : MonoBehaviour {

    //Widgets variables
    public Image SpriteItemBackground;
    public TextMeshProUGUI ItemNameValue;
    public TextMeshProUGUI ItemDescriptionValue;
    public TextMeshProUGUI ItemPriceValue;
    public Image SpriteItemBought;
    public Transform ItemPriceGroup;

    //Functional variables
    public int ItemId;

    public void SetItemSprite(Sprite itemSprite)
    {
        SpriteItemBackground.sprite = itemSprite;
    }

    public void SetItemName(string itemName)
    {
        ItemNameValue.text = itemName;
    }


    public void SetItemDescription(string itemDescription)
    {
        ItemDescriptionValue.text = itemDescription;
    }

    public string GetItemDescription()
    {
        return ItemDescriptionValue.text;
    }

    public void SetItemPrice(string itemPrice)
    {
        ItemPriceValue.text = itemPrice;
    }

    public void SetSpriteBought(Sprite itemBoughSprite)
    {
        SpriteItemBought.sprite = itemBoughSprite;
    }

    //Set the item as bought
    public void SetStateItemBought(bool bought)
    {
        // The price group and the bought marker are shown exclusively; exactly one of them is
        // active for any value of bought.
        ItemPriceGroup.transform.gameObject.SetActive(!bought);
        SpriteItemBought.transform.gameObject.SetActive(bought);
    }

    public void Refresh()
    {
        // The bought state is read from ShopController rather than stored here, so calling this
        // after a purchase updates the widget.
        SetStateItemBought(ShopController.Instance.IsPurchased(ItemId));
    }

    /// <summary>
    /// The current item is set even when the item is already purchased; only the modal depends on
    /// the purchase state.
    /// </summary>
    public void BuyItem()
    {
        //Set current item
        ShopController.Instance.SetCurrentItem(ItemId);

        //Check if the item is not bought to propose to ask for buying (confirmation)
        GameObject ModalGUI = GUI_Controller.Instance.GetCurrentGUIGroup().guiModalWindow.gameObject;

        //It is not purchased, then prompt the modal GUI to buy it
        ItemData item = GameDataController.Instance.GetListOfItems().Find(x => x.itemId == ItemId);
        // Assumes an item with this ItemId exists in the list, since Find returns null when none
        // matches.
        if (item.itemPurchased == false)
        {
            ModalGUI.SetActive(true);
        }
    }

    public void PlaySoundClick()
    {
        SystemAudioController.Instance.PlayOneShot("ButtonClick");
    }
}
