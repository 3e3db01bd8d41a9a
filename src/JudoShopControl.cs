/*
 * Decorates the scene from the player's purchases. Start resets every optional element to its off
 * state. Then, for each purchased item that belongs to the current game, it turns on one element
 * chosen by the item's price tier.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class JudoShopControl : MonoBehaviour
{
    public SpriteRenderer Icebear;
    public ParticleSystem Leaves;
    public Transform SmallAnimals;
    public Transform LargeAnimals;
    public Transform throwingStars;

    private void Start()
    {
        SmallAnimals.gameObject.SetActive(false);
        LargeAnimals.gameObject.SetActive(false);
        throwingStars.gameObject.SetActive(false);

        // Half saturation and half brightness is the default look, which the Silver tier replaces.
        Icebear.material.SetFloat("_Saturation", 0.5f);
        Icebear.material.SetFloat("_Brightness", 0.5f);
        Leaves.Stop();

        List<ItemData> itemsInShop = GameDataController.Instance.GetListOfItems();
     
        //By this point these objects should contain only items bought by user.
        foreach (ItemPurchased item in User.ListOfItemsPurchased)
        {
            // Looks up the catalogue entry by itemId, and skips items that belong to other games.
            ItemData itemData = itemsInShop.Find(x => x.itemId == item.ItemId);
            if (GameController.Instance.GetCurrentGameId() != itemData.itemGameId)
                continue;
            ReplaceGameElements(itemData);
        }
    }

    private void ReplaceGameElements(ItemData itemData)
    {	
        // Each tier enables its own element, so purchases in different tiers stack, and unmatched
        // tiers change nothing.
        switch(itemData.priceType)
        {
            case PriceType.Normal:
                Leaves.Play();
                break;
            case PriceType.Bronze:
                throwingStars.gameObject.SetActive(true);
                break;
            case PriceType.Silver:
                Icebear.material.SetFloat("_Saturation", 0);
                Icebear.material.SetFloat("_Brightness", 0.44f);
                break;
            case PriceType.Gold:
                SmallAnimals.gameObject.SetActive(true);
                break;
            case PriceType.Platinum:
                LargeAnimals.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }
}
