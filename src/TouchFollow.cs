/*
 * Moves this object to its touch point, or to the mouse when touchID is -1, at z 0, and shows the
 * trail only while tracking. The trail is enabled one frame after tracking starts, once the
 * position has actually changed, so it does not streak in from the parked off-screen position.
 */
using UnityEngine;

public class TouchFollow : MonoBehaviour {
	public int touchID;
	public Camera listenCamera;

	TrailRenderer trail;
	bool trailEnabled;
	Vector3 lastPosition;
		
	void Awake () {
		trail = GetComponentInChildren<TrailRenderer> ();
	}

	void Update () {
		if (trailEnabled && lastPosition != transform.position) {
			trail.enabled = true;
		}
		
		lastPosition = transform.position;

		if (touchID < Input.touchCount && touchID >= 0) {
			Touch touch = Input.GetTouch (touchID);
			trailEnabled = true;
			transform.position = listenCamera.ScreenToWorldPoint (touch.position);
			transform.position = transform.position.withZ (0);
		} else if (touchID == -1) {
			trailEnabled = true;
			transform.position = listenCamera.ScreenToWorldPoint (Input.mousePosition);
			transform.position = transform.position.withZ (0);
		} else {
			trailEnabled = false;
			trail.enabled = false;
			transform.position = listenCamera.ScreenToWorldPoint (new Vector2 (-1, -1));
		}
	}
}
