/*
 * Each frame, steps the object sideways around distObj on the ground plane, bobs its height, and
 * turns it to face the same way as the main camera.
 */
using UnityEngine;

public class SkyPlane : MonoBehaviour {
    [SerializeField] Transform distObj;
    public float speed = 50;
    public float height = 150;
	void Update () {
        var toCenter = distObj.position - transform.position;
        toCenter.y = 0;
        toCenter.Normalize();
        
        // toCenter rotated 90° in the ground plane, so each step moves around distObj rather than
        // toward it.
        var tangent = new Vector3(-toCenter.z,0,toCenter.x);
        
        var newPosition = transform.position + tangent * speed * Time.deltaTime;

        // Height swings between height-40 and height+40 (110 to 190 by default) as the direction
        // changes.
        newPosition.y = this.height + Mathf.Cos(tangent.x * 8) * 40;
        
        transform.position = newPosition;

        
        transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward, Vector3.up);
	}
}
