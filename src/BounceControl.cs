/*
 * Tells the linked player controller to bounce back on any collision whose object is not tagged
 * Ground.
 */
using UnityEngine;

public class BounceControl : MonoBehaviour {

    public SegwayPlayerController accelListener;

	void OnCollisionEnter (Collision col) {
        if (!col.transform.tag.Equals("Ground"))
        {
            accelListener.BounceBack();
        }

	}
}
