using UnityEngine;

/// <summary>
/// Keeps this object under the player at a fixed height of -0.01 every frame.
/// </summary>
public class FollowPlayerScript : MonoBehaviour {
    public Transform player;

	// Use this for initialization
	void Start () {
        transform.position = player.position.withY(-0.01f); //more than 0, less than the water to make sure the collider works
	}
	
	// Update is called once per frame
	void Update () {
        transform.position = player.position.withY(-0.01f);

    }
}
