using UnityEngine;

public class DropTarget : MonoBehaviour {
	private StickerDef stickerDef;
	private bool filled = false;

	//shows the outline of the sticker that belongs here
	public void Init (StickerDef stickerDef) {
		this.stickerDef = stickerDef;

		SpriteRenderer outline = GetComponent<SpriteRenderer>();
		SpriteRenderer image = stickerDef.spritePrefab.GetComponentInChildren<SpriteRenderer>();
		if (outline != null && image != null)
			outline.sprite = image.sprite;
	}

	public void StickerDropped (Sticker sticker) {
		if (filled)
			return;

		//only the sticker this target was made for fits; any other is a miss
		if (sticker.stickerDef == stickerDef) {
			filled = true;
			sticker.Lock(transform.position);
			PurakuriController.Instance.Success(transform, sticker.transform);
		} else {
			PurakuriController.Instance.Failure();
		}
	}
}
