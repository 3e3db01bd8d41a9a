/*
 * Holds a mini-game behind a wrong-tilt message until the device's tilt enters a configured angle
 * range. It then tells the MiniGameControl on the same object and disables itself. Devices without
 * an accelerometer pass at once.
 */
using UnityEngine;

public class DeviceTiltEnforcer : MonoBehaviour {

	private MiniGameControl gameControl;

	[SerializeField]
	private float minAngle;
	[SerializeField]
	private float maxAngle;
	[SerializeField]
	private string wrongTiltMessage;


	void Awake() {
		gameControl = GetComponent<MiniGameControl>();
	}

	void Start() {
		gameControl.ShowTiltEnforceMessage(true, wrongTiltMessage);
		gameControl.correctTiltAchieved = false;
	

		//fix for no accelerometer
		if (!SystemInfo.supportsAccelerometer){
			CorrectTiltAchieved();
		}
	}

	void Update () {

		// acceleration.y from -1 to 1 maps to -90 to 90, so -0.5 gives -45. Both bounds are
		// exclusive.
		float curAngle = Input.acceleration.y * 90;

		if(curAngle > minAngle && curAngle < maxAngle) {
			CorrectTiltAchieved();
		}

	}

	void CorrectTiltAchieved() {
		gameControl.CorrectTiltAchieved();
		gameControl.ShowTiltEnforceMessage(false, string.Empty);
		gameControl.correctTiltAchieved = true;
		enabled = false;
	}
}
