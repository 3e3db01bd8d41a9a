/*
 * Serializable pairing of a sticker type with a sprite prefab Transform.
 */
using System;
using UnityEngine;

[Serializable]
public class StickerDef {
	public StickerType stickerTyp;
	public Transform spritePrefab;
}
