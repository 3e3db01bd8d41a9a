/*
 * Represents one shop group entry: setters fill its icon, name and purchase label, and selecting
 * it records the group in ShopController and switches to the shop-items state.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ShopGroupScript : MonoBehaviour {
    
    public Image shopGroupIcon;
    public TextMeshProUGUI groupName;
    public TextMeshProUGUI purchasedItems;

    public int groupId;

    public void SetIconGroup(Sprite iconGroupSprite)
    { 
        shopGroupIcon.sprite = iconGroupSprite;    
    }

    public void SetGroupName(string gameName)
    { 
        groupName.text = gameName;      
    }

    public void SetPurchasedString(string str)
    {
        // This and SetCountOfPurchasedItems write the same label, so the later call wins.
        purchasedItems.text = str;
    }

    public void SetCountOfPurchasedItems(int count)
    { 
        purchasedItems.text = count.ToString();  
    }

    public void SetGroupId(int gameId)
    {
        groupId = gameId;
    }

    public void SelectGroup()
    {
        // The group id is stored before the state change.
        ShopController.Instance.SetCurrentGroupOfItems(groupId);
        GameController.Instance.UpdateGameState(GameState.State_ShopItems);
    }

    public void PlaySoundClick()
    {
        SystemAudioController.Instance.PlayOneShot("ButtonClick");
    }    
}
