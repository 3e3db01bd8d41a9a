/*
 * Spawns a mouse follower (touchID -1) at start. Each late update then creates followers for the
 * touch indices from the current child count, which includes the mouse follower, up to the touch
 * count. Followers are never removed: a follower whose index exceeds the current touch count hides
 * its trail and parks itself.
 */
using UnityEngine;

public class TouchFollowers : MonoBehaviour {
	public static TouchFollowers instance;

	public GameObject MouseFollowerPrefab;
	public Camera listenCamera;

	private void Start() {
		instance = this;

		var mouseFollow = Instantiate( MouseFollowerPrefab, listenCamera.ScreenToWorldPoint( Input.mousePosition ), Quaternion.identity ) as GameObject;
		mouseFollow.transform.parent = this.transform;
		mouseFollow.GetComponent<TouchFollow>().touchID = -1;
		mouseFollow.GetComponent<TouchFollow>().listenCamera = listenCamera;
	}

	void LateUpdate() {
		for (int i = transform.childCount; i < Input.touchCount; i++) {
            var touchFollow = Instantiate(MouseFollowerPrefab, listenCamera.ScreenToWorldPoint(Input.GetTouch(i).position), Quaternion.identity) as GameObject;
            touchFollow.transform.parent = this.transform;
			touchFollow.GetComponent<TouchFollow>().touchID = i;
			touchFollow.GetComponent<TouchFollow>().listenCamera = listenCamera;
		}
	}
}
