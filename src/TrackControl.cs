using UnityEngine;
using System.Collections.Generic;

public class TrackControl : MonoBehaviour {

	// Each tile starts at its pivot and has an "End" child where the next one starts,
	// a "Checkpoints" child and an Arc. The first one is the start tile.
	public GameObject[] tilePrefabs;
	public Transform trackParent;
	public Sprite archSprite;
	public int startTiles = 4;
	public int maxTiles = 7;

	List<Transform> tiles = new List<Transform>();
	Vector3 nextPosition;
	Quaternion nextRotation;
	int heading;
	int nextArcID;

	public void MakeRandomTrack() {
		if(trackParent == null) trackParent = transform;

		foreach(Transform tile in tiles) {
			CheckpointControl.instance.TrackRemoved(tile);
			Destroy(tile.gameObject);
		}
		tiles.Clear();

		nextPosition = trackParent.position;
		nextRotation = trackParent.rotation;
		heading = 0;
		nextArcID = 0;

		for(int i = 0; i < startTiles; i++)
			InsertNextTile();

		GlitchDebug.Log("TrackControl: track of " + tiles.Count + " tiles", "GAME");
	}

	public int InsertNextTile() {
		GameObject prefab = tiles.Count == 0 ? tilePrefabs[0] : RandomTile();

		Transform tile = ((GameObject)Instantiate(prefab, nextPosition, nextRotation)).transform;
		tile.parent = trackParent;

		Transform end = tile.FindChild("End");
		nextPosition = end.position;
		nextRotation = end.rotation;
		heading += Turn(prefab);

		Arc arc = tile.GetComponentInChildren<Arc>();
		arc.arcID = nextArcID++;
		arc.Init(archSprite);

		CheckpointControl.instance.TrackAdded(tile);
		tiles.Add(tile);
		GlitchDebug.Log("TrackControl: " + prefab.name + " at " + tile.position + " heading " + tile.eulerAngles.y + ", arc " + arc.arcID, "GAME");

		// Tiles far behind go
		if(tiles.Count > maxTiles) {
			CheckpointControl.instance.TrackRemoved(tiles[0]);
			Destroy(tiles[0].gameObject);
			tiles.RemoveAt(0);
		}

		return arc.arcID;
	}

	public void SetArchSprite(Sprite sprite) {
		archSprite = sprite;
		foreach(Transform tile in tiles)
			tile.GetComponentInChildren<Arc>().Init(sprite);
	}

	// The track never heads back, so it cannot run into itself
	GameObject RandomTile() {
		List<GameObject> fitting = new List<GameObject>();
		foreach(GameObject prefab in tilePrefabs) {
			if(Mathf.Abs(heading + Turn(prefab)) <= 1)
				fitting.Add(prefab);
		}
		return fitting[Random.Range(0, fitting.Count)];
	}

	// -1 left, 0 straight, 1 right
	int Turn(GameObject prefab) {
		int quarters = Mathf.RoundToInt(prefab.transform.FindChild("End").localEulerAngles.y / 90f) % 4;
		return quarters == 3 ? -1 : quarters;
	}
}
