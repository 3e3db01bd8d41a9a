/*
 * At Awake, applies the user's purchases that belong to the current game. For each one it finds
 * the item data and turns on one visual chosen by the item's price tier: a helmet, a jacket, an
 * angry arch sprite on the track, sky writing, or a golden segway with sparkles.
 */
using UnityEngine;
using System.Collections.Generic;

public class SegwayShopControl : MonoBehaviour {

	[SerializeField] SpriteRenderer segway;
	public ParticleSystem sparkles;
	[SerializeField] Renderer grizzHelmet, grizzJacket;
	[SerializeField] TrackControl trackCtrl;
	[SerializeField] Transform skyWriting, skyWritingPlane;

	[SerializeField] Sprite goldenSegwaySprite, angryArch;

	void Awake () {
        List<ItemData> listOfItems = GameDataController.Instance.GetListOfItems();
        foreach (ItemPurchased item in User.ListOfItemsPurchased) {
            // Each purchase needs a matching itemId in the list, since the next line reads from
            // the result.
            ItemData itemData = listOfItems.Find(x => x.itemId == item.ItemId);
            if (GameController.Instance.GetCurrentGameId() != itemData.itemGameId) continue;

            ReplaceGameElements(itemData);
            
        }
	}
    void ReplaceGameElements(ItemData itemData) {
        // Any other tier changes nothing, and several purchases in one tier just repeat the same
        // change.
        switch (itemData.priceType) {
            case PriceType.Normal: {
                grizzHelmet.gameObject.SetActive(true);
                grizzHelmet.enabled = true;
                break;
            }
            case PriceType.Bronze: {
                grizzJacket.gameObject.SetActive(true);
                grizzJacket.enabled = true;
                break;
            }
            case PriceType.Silver: {
				trackCtrl.SetArchSprite(angryArch);
                break;
            }
            case PriceType.Gold: {
                skyWritingPlane.gameObject.SetActive(true);
                skyWriting.gameObject.SetActive(true);
                break;
            }
            case PriceType.Platinum: {
                // Replace segway sprite with golden ones
                segway.sprite = goldenSegwaySprite;

                // Play sparkles on segway
                sparkles.gameObject.SetActive(true);

                break;
            }
            default:
                break;
        }
    }
}
