/*
 * A draggable sticker: while a touch drags it, its Rigidbody2D is kinematic, its image is enlarged
 * and it keeps its offset from the finger, with y held between PurakuriController's borders. On
 * release it hands itself to a DropTarget found under it, whose StickerDropped may call Lock to
 * pin it in place. StartTouch ignores the sticker while locked or thrownOff is set, and a sticker
 * that is not locked returns to physics after the drag.
 */
using UnityEngine;
using GlitchTouches;

public class Sticker : MonoBehaviour {
	public StickerDef stickerDef;
	public SpriteRenderer StickerImageRenderer;
	public Vector3 imageStartScale = Vector3.one;
	public float dragScale = 1.2f;

	public bool locked = false;		//placed on its drop target
	public bool thrownOff = false;

	private Rigidbody2D body;
	private bool dragged = false;
	private Vector3 touchOffset;

	void Awake () {
		body = GetComponent<Rigidbody2D>();
	}

	public void StartTouch (GlitchTouch touch) {
		if (locked || thrownOff)
			return;

		dragged = true;
		// Kinematic so that physics does not fight the drag.
		body.isKinematic = true;
		body.velocity = Vector2.zero;
		// This offset lets the sticker move with the finger instead of jumping its centre under
		// it.
		touchOffset = transform.position - TouchToWorld(touch);

		if (StickerImageRenderer != null)
			StickerImageRenderer.transform.localScale = imageStartScale * dragScale;
	}

	public void MoveTouch (GlitchTouch touch) {
		if (!dragged)
			return;

		//keep the sticker away from the boundaries
		Vector3 pos = TouchToWorld(touch) + touchOffset;
		pos.y = Mathf.Clamp(pos.y, PurakuriController.Instance.LowerBorder, PurakuriController.Instance.UpperBorder);
		transform.position = pos;
	}

	public void EndTouch (GlitchTouch touch) {
		if (!dragged)
			return;

		// A last move to the release point before looking for a target.
		MoveTouch(touch);
		dragged = false;

		if (StickerImageRenderer != null)
			StickerImageRenderer.transform.localScale = imageStartScale;

		DropTarget target = FindDropTarget();
		if (target != null)
			target.StickerDropped(this);

		if (!locked)
			body.isKinematic = false;
	}

	//snaps onto the drop target and stays there
	public void Lock (Vector3 position) {
		locked = true;
		body.isKinematic = true;
		body.velocity = Vector2.zero;
		GetComponent<Collider2D>().enabled = false;
		transform.position = position.withZ(transform.position.z);
	}

	//the drop target under the sticker, unless the paw covers it
	DropTarget FindDropTarget () {
		DropTarget target = null;
		foreach (RaycastHit2D hit in Physics2D.LinecastAll(transform.position, transform.position)) {
			// A DisturbingPaw among the hits cancels the drop even if a DropTarget was seen first;
			// otherwise the first DropTarget hit is kept.
			if (hit.collider.GetComponent<DisturbingPaw>() != null)
				return null;
			if (target == null)
				target = hit.collider.GetComponent<DropTarget>();
		}
		return target;
	}

	Vector3 TouchToWorld (GlitchTouch touch) {
		return Camera.main.ScreenToWorldPoint(touch.position).withZ(transform.position.z);
	}
}
