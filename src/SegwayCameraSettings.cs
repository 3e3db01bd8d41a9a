using UnityEngine;

public class SegwayCameraSettings : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    // Orthographic mode sorts transparent objects by depth along the view direction, not by
	    // distance from the camera.
	    GetComponent<Camera>().transparencySortMode = TransparencySortMode.Orthographic;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
