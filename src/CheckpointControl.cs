/*
 * Keeps a registry of track checkpoints keyed by a running global index. The registry is filled
 * and emptied as track pieces are added and removed, and it answers nearest-checkpoint and
 * next-checkpoint queries. TrackAdded numbers the children under each piece's Checkpoints child
 * both within the piece and globally, so GetNextCheckpoint can step to globalIndex + 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckpointControl : MonoBehaviour {

    public static CheckpointControl instance;

    private TrackCheckpoint currClosest;

    private int globalCheckIndex;
	private Dictionary<int,TrackCheckpoint> checkpoints = new Dictionary<int, TrackCheckpoint>();

	void Awake() {
		instance = this;
	}
		
	/// <summary>
	/// Scans every registered checkpoint to find the nearest one, and returns null when none are
	/// registered.
	/// </summary>
	public TrackCheckpoint GetCurrentCheckpoint(Vector3 playerPos){
        float shortest = float.PositiveInfinity;
        TrackCheckpoint chk = null;
        foreach (var c in checkpoints)
        {
           TrackCheckpoint checkpoint = c.Value;
            float dist =Vector3.Distance(playerPos, checkpoint.transform.position);
            if (dist < shortest)
            {
                chk = checkpoint;
                shortest = dist;
            }
        }

        return chk;
	}

	public TrackCheckpoint GetNextCheckpoint(int idx){
		if (checkpoints.ContainsKey (idx + 1)) {
			return checkpoints [idx + 1];
		}
		return null;
	}

	public void TrackAdded(Transform track){
		foreach (Transform child in track) {
			if (child.name.Equals ("Checkpoints")) {
				int chkIdx = 0;
				foreach (Transform checkpointTransform in child.transform) {
					TrackCheckpoint checkpoint = checkpointTransform.GetComponent<TrackCheckpoint> ();
					checkpoint.trackPartIndex = chkIdx++;
					// globalCheckIndex never resets, so keys stay unique across pieces, and
					// removing a piece leaves gaps where GetNextCheckpoint returns null.
					checkpoint.globalIndex = globalCheckIndex++;
					checkpoints.Add (checkpoint.globalIndex, checkpoint);
				}
				break;
			}
		}
	}

	public void TrackRemoved(Transform track){
		foreach (Transform child in track) {
			if (child.name.Equals ("Checkpoints")) {
				foreach (Transform checkpointTransform in child.transform) {
					TrackCheckpoint checkpoint = checkpointTransform.GetComponent<TrackCheckpoint> ();
					checkpoints.Remove (checkpoint.globalIndex);
				}
				break;
			}
		}
	}

}
