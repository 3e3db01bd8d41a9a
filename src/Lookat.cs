/*
 * Turns this object to face the target every frame.
 */
using UnityEngine;

public class Lookat : MonoBehaviour {
	
	public Transform target;
	
	void Start () {
		
	}
	
	void Update () {
		transform.LookAt(target);
	}
}
