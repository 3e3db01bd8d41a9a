/*
 * Serializable pairing of a sticker type with a Transform on the face.
 */
using System;
using UnityEngine;

[Serializable]
public class PurakuriFaceArea {
	public StickerType stickerType;
	public Transform facePos;
}
