/*
 * Watches the accelerometer each frame and fires OnSpikeX or OnSpikeY when the reading jumps by
 * more than spikeThreshold along that axis between two frames, then ignores spikes for
 * spikeCooldown seconds. X is checked first, so a jump on both axes fires only OnSpikeX.
 */
using System;
using UnityEngine;

public class AccelerometerSpikeDetector : MonoBehaviour {
	public float spikeThreshold = 1.5f;	//change of acceleration (in g) between two frames that counts as a shake
	public float spikeCooldown = 0.5f;

	public Action OnSpikeX;
	public Action OnSpikeY;

	private Vector3 lastAcceleration;
	private float cooldown = 0f;

	void Start () {
		lastAcceleration = Input.acceleration;
	}

	void Update () {
		Vector3 acceleration = Input.acceleration;
		Vector3 change = acceleration - lastAcceleration;
		// Updated during the cooldown too, so the first check after it compares two neighbouring
		// frames and not a reading from before the cooldown.
		lastAcceleration = acceleration;

		if (cooldown > 0f) {
			cooldown -= Time.deltaTime;
			return;
		}

		if (Mathf.Abs(change.x) > spikeThreshold) {
			cooldown = spikeCooldown;
			if (OnSpikeX != null)
				OnSpikeX();
		} else if (Mathf.Abs(change.y) > spikeThreshold) {
			cooldown = spikeCooldown;
			if (OnSpikeY != null)
				OnSpikeY();
		}
	}
}
