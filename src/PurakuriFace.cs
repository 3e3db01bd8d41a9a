/*
 * A component that holds a face's drop areas, each pairing a sticker type with a position.
 */
using UnityEngine;

public class PurakuriFace : MonoBehaviour {
	public PurakuriFaceArea[] dropAreas;
}
