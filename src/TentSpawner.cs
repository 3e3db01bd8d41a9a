/*
 * Replaces this marker with a copy of Tent at the marker's spot and rotation but at the Tent
 * prefab's own height, parents the copy beside the marker, then destroys the marker.
 */
using UnityEngine;

public class TentSpawner : MonoBehaviour {
	public Transform Tent;


	// Use this for initialization
	void Start () {
		var pos = transform.position.withY(Tent.position.y);
		
		Transform tent = Instantiate(Tent, pos, transform.rotation) as Transform;
		tent.parent = transform.parent;
		Destroy(gameObject);
	}

	void OnDrawGizmos () {
		DrawIcon(gameObject, 4);
	}
	
	void DrawIcon( GameObject gameObject, int idx ) {
	}
	private GUIContent GetTextures(string baseName, string postFix, int index) {
		return null;
	}
}
