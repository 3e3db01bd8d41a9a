/*
 * Drives the player's segway. A rigidbody ball rolls physically and the visible segway parent
 * follows it. Each Update while on and unpaused, it samples the floor texture to choose road or
 * off-road speed, reads tilt from the accelerometer or the keyboard axes, and applies shake,
 * sprite flips and animator values. It then eases the camera and segway rotation, pushes the ball
 * by the forward lean, tracks checkpoints to flag wrong-way riding, and plays motor and off-road
 * sounds. The ShakeUpdate coroutine re-rolls random shake offsets shakeFrameRate times a second,
 * using the amplitudes from the latest Update, and Update applies them. SegwayControl calls
 * Enabled, EnableMotor, IsMoving and GetBallRollerDistance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SegwayPlayerController : MonoBehaviour {

	[InspectorNote("Segway Settings",NoteColor.yellow)]
	public bool __settings;
	public Separator _driving;
	public float turnspeed;
	public float slowedDrivespeed;
	public float normalDrivespeed;
	/// <summary>
	/// This is the current force factor, eased toward slowedDrivespeed or normalDrivespeed; a value
	/// under 1.2 times slowedDrivespeed counts as off track for shake.
	/// </summary>
	public float drivespeed;
	public float bouncePower;

	public Separator _camera;
	public float lerpspeed;
	public float shakeOffroadCameraXY;
	public float shakeOffroadXY;
	public float shakeOffroadRot;
	public float shakeOnroadXY;
	public float shakeOnroadRot;
	/// <summary>
	/// Must be above zero, since the coroutine waits 1/shakeFrameRate seconds.
	/// </summary>
	public float shakeFrameRate;

	public Separator _accelerometer;
	public float accelLerpSpeed;

	public Separator _Animation;
	public float minLeanSidewaysToTriggerAnimation;
	public float sidewaysAnimationScale;
	public float forwardAnimationScale;
	public float minVelocityMagnitudeForBump;
	public AnimationClip jacketLeft, jacketRight;
	public AnimationClip helmetLeft, helmetRight;

	[InspectorNote("Prefabs",NoteColor.green)]
	public bool __prefabs;
	public Transform wrongWayCollider;

	[InspectorNote("Scene Object References",NoteColor.green)]
	public bool __referencesInScene;
	public Transform ballRoller;
	public Rigidbody rigidbodyref;
	public Transform SegwayParent;
	public Transform SegwaySprite;
	public Transform GrizzSprite;
	public SpriteRenderer GrizzSpriteRenderer;

	MiniGameAudioControl audioCtrl;
	AudioSource motorSoundSource;

	[InspectorNote("Resource References",NoteColor.green)]
	public bool __references;
	public Sprite[] GrizzLeanSideways;
	public Sprite[] GrizzLeanForward;

	[InspectorNote("Internal (public)",NoteColor.pink)]
	public bool __internal;
	/// <summary>
	/// Gates Update; SegwayControl sets it once the countdown ends.
	/// </summary>
	public bool on;
	public bool isOnRoad = true;
	public bool goingWrongWay;	
	Vector3 startCameraRotation;
	Vector3 startCameraPosition;
	Vector3 smoothedAccel;
	float leanForward;
	float leanSideways;
	float leanForwardRaw;
	float leanSidewaysRaw;
	float lastRotY;
	float wrongWaySpawnTimer = 0f;
	/// <summary>
	/// Highest checkpoint index reached while riding the right way; -1 before any.
	/// </summary>
	int mostForwardCheckpointIdx = -1;
	int lastCheckpointIdx = -1;
	bool motorOn = true;
	/// <summary>
	/// Scales the push after the motor is cut: it falls by deltaTime each frame from 1 and snaps to
	/// 0 below .05, so the push fades over about a second.
	/// </summary>
	float motorDeceleration = 1;
	Vector3 lastVelocity = Vector3.zero;
	Vector3 lastBallRollerPos;

	void Awake () {
		audioCtrl = Camera.main.GetComponent<MiniGameAudioControl>();
		// Overwrites any inspector value with the ball's own rigidbody.
		rigidbodyref = ballRoller.GetComponent<Rigidbody>();
		lastBallRollerPos = ballRoller.position;
	}

	void Start() {
		startCameraRotation = Camera.main.transform.localEulerAngles;
		startCameraPosition = Camera.main.transform.localPosition;

		StartCoroutine("ShakeUpdate");
	}

	#region Shake
	float grizRandomRot;
	float grizRandomX;
	float grizRandomY;
	float segwayRandomRot;
	float segwayRandomX;
	float segwayRandomY;
	float shakeXY;
	float shakeRot;
	/// <summary>
	/// The off-track camera factor scales with forward lean: with shakeOffroadCameraXY .1 and
	/// leanForward 45 it lands within 1 ± .05.
	/// </summary>
	IEnumerator ShakeUpdate() {
		while(true) {
			shakeFactorX = 1;
			shakeFactorY = 1;

			if(this.drivespeed < this.slowedDrivespeed*1.2f) // Off track
			{
				shakeFactorX = 1 + Random.Range(-shakeOffroadCameraXY,shakeOffroadCameraXY) *(leanForward/90);
				shakeFactorY = 1 + Random.Range(-shakeOffroadCameraXY,shakeOffroadCameraXY) *(leanForward/90);
			}

			// Generate values for shake that will be used in Update
			grizRandomX = Random.Range(-shakeXY,shakeXY);
			grizRandomY = Random.Range(-shakeXY,shakeXY);
			grizRandomRot = Random.Range(-shakeRot,shakeRot);

			segwayRandomX = Random.Range(-shakeXY,shakeXY);
			segwayRandomY = Random.Range(-shakeXY,shakeXY);
			segwayRandomRot = Random.Range(-shakeRot,shakeRot);

			yield return new WaitForSeconds(1/shakeFrameRate);
		}
	}
	#endregion

	void Update () {
		if(GameController.Instance != null && GameController.Instance.GamePaused) return;

		if(!on) return;

		// Adjust seway height
		var pos = ballRoller.position;
		// The segway parent sits .05 above the ball's centre.
		pos.y += .05f;
		SegwayParent.position = pos;

		// Speed and isOnRoad are set before input so the force below uses this frame's surface.
		AdjustDriveSpeed();

		PlayerInput();

		// Clamp lean
		var leanF = Mathf.Clamp(leanForward, -30, 30);

		// Generate shake values
		shakeXY = 0;
		shakeRot = 0;
		// Shake amplitude grows with forward lean and uses larger off-road values.
		if(this.drivespeed < this.slowedDrivespeed*1.2f) // Off track
		{
			shakeXY = shakeOffroadXY * (leanForward/90);
			shakeRot = shakeOffroadRot * (leanForward/90);
		} else {
			shakeXY = shakeOnroadXY * (leanForward/90);
			shakeRot = shakeOnroadRot * (leanForward/90);
		}


		// Apply shake values
		GrizzSprite.localPosition = GrizzSprite.localPosition.withXY(grizRandomX,grizRandomY);
		GrizzSprite.localRotation = Quaternion.Euler(0,0,grizRandomRot);

		SegwaySprite.localPosition = SegwaySprite.localPosition.withXY(segwayRandomX,segwayRandomY);
		SegwaySprite.localRotation = Quaternion.Euler(0,0,segwayRandomRot);

		// Grizz sprite facing left or right
		if(leanSideways < 0) {
			GrizzSprite.localScale = GrizzSprite.localScale.withX(Mathf.Abs(GrizzSprite.localScale.x));
		} else {
			GrizzSprite.localScale = GrizzSprite.localScale.withX(-Mathf.Abs(GrizzSprite.localScale.x));
		}

		// Past the threshold, the sideways animation runs with its strength from the lean, and
		// negative lean sets the right-hand clips; otherwise the animators get the forward-lean
		// value and the side flags are cleared.
		if(Mathf.Abs(leanSideways) > minLeanSidewaysToTriggerAnimation)
		{
			SegwayControl.Instance.bearSpriteAnimator.SetBool("animateSideways", true);
			SegwayControl.Instance.bearSpriteAnimator.SetFloat("leanSideways", Mathf.Abs(leanSideways /sidewaysAnimationScale));
			SegwayControl.Instance.jacketSpriteAnimator.SetFloat("leanSideways", Mathf.Abs(leanSideways /sidewaysAnimationScale));
			SegwayControl.Instance.helmetSpriteAnimtor.SetFloat("leanSideways", Mathf.Abs(leanSideways /sidewaysAnimationScale));
			if(leanSideways < 0) {
				SegwayControl.Instance.jacketSpriteAnimator.SetBool("animateRight", true);
				SegwayControl.Instance.helmetSpriteAnimtor.SetBool("animateRight", true);
				SegwayControl.Instance.jacketSpriteAnimator.SetBool("animateLeft", false);
				SegwayControl.Instance.helmetSpriteAnimtor.SetBool("animateLeft", false);
			} else {
				SegwayControl.Instance.jacketSpriteAnimator.SetBool("animateLeft", true);
				SegwayControl.Instance.helmetSpriteAnimtor.SetBool("animateLeft", true);
				SegwayControl.Instance.jacketSpriteAnimator.SetBool("animateRight", false);
				SegwayControl.Instance.helmetSpriteAnimtor.SetBool("animateRight", false);
			}
		}
		else
		{
			SegwayControl.Instance.bearSpriteAnimator.SetBool("animateSideways", false);
			SegwayControl.Instance.bearSpriteAnimator.SetFloat("leanForward", leanForward/forwardAnimationScale);

			SegwayControl.Instance.jacketSpriteAnimator.SetBool("animateRight", false);
			SegwayControl.Instance.jacketSpriteAnimator.SetBool("animateLeft", false);
			SegwayControl.Instance.jacketSpriteAnimator.SetFloat("leanForward", leanForward/forwardAnimationScale);

			SegwayControl.Instance.helmetSpriteAnimtor.SetBool("animateRight", false);
			SegwayControl.Instance.helmetSpriteAnimtor.SetBool("animateLeft", false);
			SegwayControl.Instance.helmetSpriteAnimtor.SetFloat("leanForward", leanForward/forwardAnimationScale);
		}
			

		// Adjust camera
		Camera.main.transform.localRotation = Quaternion.Lerp(Camera.main.transform.localRotation, Quaternion.AngleAxis(startCameraRotation.x - leanF/2, Vector3.right)*Quaternion.AngleAxis(-leanSideways*Mathf.Sign(leanForward), Vector3.forward), lerpspeed*Time.deltaTime*2);
		Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, startCameraPosition + Vector3.up*-leanF/50f * shakeFactorY + Vector3.forward*leanF/150f + Vector3.right*(shakeFactorX-1), lerpspeed*Time.deltaTime);
		// The yaw target is the current yaw plus leanSideways, so holding a sideways lean keeps
		// the segway turning.
		SegwayParent.rotation = Quaternion.Lerp(SegwayParent.rotation, Quaternion.Euler(leanF, SegwayParent.eulerAngles.y+leanSideways, 0), lerpspeed*Time.deltaTime);

		// Adjust speed
		var forwardVector = new Vector3(SegwayParent.forward.x,0,SegwayParent.forward.z).normalized;

		// The force is lean times drivespeed, scaled by deltaTime*60 to match a 60 fps frame: lean
		// 40 and drivespeed 2 give 80 per 60 fps frame.
		if(leanForward < 89 && leanForward > -89) {
			if(motorOn) {
				motorDeceleration = 1;
				ballRoller.GetComponent<Rigidbody>().AddForce(forwardVector*(leanForward*drivespeed)*(Time.deltaTime*60));
			} else {
				if(motorDeceleration < .05f) motorDeceleration = 0;
				else motorDeceleration -= Time.deltaTime;
				
				ballRoller.GetComponent<Rigidbody>().AddForce(forwardVector*(leanForward*drivespeed*motorDeceleration)*(Time.deltaTime*60));
			}
		}

		// Mulitply gravity on falling
		if(ballRoller.GetComponent<Rigidbody>().velocity.y > -.2f)
			Physics.gravity = Vector3.zero.withY(-9.81f);
		else 
			Physics.gravity = Vector3.zero.withY(-100);

		// Get segway pos
		var currChkp = CheckpointControl.instance.GetCurrentCheckpoint(SegwayParent.position);
		var nextChkp = CheckpointControl.instance.GetNextCheckpoint(currChkp.globalIndex);

		if(currChkp != null) {
			Debug.DrawLine(SegwayParent.position, currChkp.transform.position, Color.red);
		}

		if(nextChkp != null)
			Debug.DrawLine(SegwayParent.position, nextChkp.transform.position, Color.green);

		// Dropping below the highest index reached flags wrong way. The flag clears once the index
		// rises above last frame's index, and the highest index is then reset to the current one.
		if(!goingWrongWay) {
			if(currChkp.globalIndex < mostForwardCheckpointIdx) {
				SegwayControl.Instance.guiCtrl.SpawnFlashingMessage(true, SmartLocalization.LanguageManager.Instance.GetTextValue("Ingame.FlashingMessage.Segway.WrongWay"));
				goingWrongWay = true;
			} else
				mostForwardCheckpointIdx = currChkp.globalIndex;
		} else {
			if(currChkp.globalIndex > lastCheckpointIdx) {
				SegwayControl.Instance.guiCtrl.SpawnFlashingMessage(false, string.Empty);
				goingWrongWay = false;
				mostForwardCheckpointIdx = currChkp.globalIndex;
			}
		}

		lastCheckpointIdx = currChkp.globalIndex;


		// Audio
        float speed = this.rigidbodyref.velocity.magnitude;
        // Speed 16 gives volume 16^(1/8) ≈ 1.41 and pitch 16^(1/4) = 2, capped at 1; speed .5
        // gives volume .92, raised to .95, and pitch .84.
        float amplitude = Mathf.Pow(speed, 1 / 8f);
        if (amplitude < .95) amplitude = .95f;

        float pitch = Mathf.Pow(speed, 1 / 4f);
        if (pitch > 1) pitch = 1;


        // Play motor sound
        audioCtrl.Play("MotorSound", true, amplitude, true, pitch);
		

		// Play off road sound
		if(speed < 0.1) {
			audioCtrl.FadeOutClip ("MotorSound", .2f, true);
			audioCtrl.FadeOutClip ("OffRoad", .2f, true);
		} else if (isOnRoad)
			audioCtrl.FadeOutClip ("OffRoad", .2f, true);
		else
			audioCtrl.Play("OffRoad", true, 1f, true, 1f);


		// BounceBack pushes against this stored velocity.
		lastVelocity = ballRoller.GetComponent<Rigidbody>().velocity;
	}

	public float shakeFactorX = 1f;
	public float shakeFactorY = 1f;
	void AdjustDriveSpeed() {
		// Casts 10 units straight down, against the segwayFloor layer only.
		var floorLayer = LayerMask.NameToLayer("segwayFloor");
		var layerMask = 1 << floorLayer;
		RaycastHit hit;

		// Return if there's no bg floor
		if(!Physics.Raycast (new Ray(SegwayParent.position, Vector3.down), out hit, 10, layerMask) )
			return;


		// Return if didnt find texture
		var rend = hit.transform.GetComponent<Renderer>();
		var meshCollider = hit.collider as MeshCollider;
		
		// A MeshCollider is required because RaycastHit.textureCoord is only filled in for mesh
		// colliders.
		if (rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || meshCollider == null)
			return;
		
		Texture2D tex = rend.material.mainTexture as Texture2D;
		Vector2 pixelUV = hit.textureCoord;
		pixelUV.x *= tex.width;
		pixelUV.y *= tex.height;
		
		// Change road speed if on road or not
		if(tex.GetPixel ((int)pixelUV.x, (int)pixelUV.y).a == 0) {
			drivespeed = Mathf.Lerp(drivespeed, slowedDrivespeed, Time.deltaTime*100);
			isOnRoad = false;
		} else {
			drivespeed = Mathf.Lerp(drivespeed, normalDrivespeed, Time.deltaTime*40);
			isOnRoad = true;
		}
	}

	// Accelerometer
	float smoothedVertical;
	float smoothedHorizontal;
	void PlayerInput () {
		
		if(SystemInfo.supportsAccelerometer) {
			// The forward lean is the tilt angle from upright, clamped to ±55 and stretched to
			// ±80: a raw value of 27.5 gives 40. The sideways lean is clamped to ±70 and scaled to
			// ±turnspeed.
			smoothedAccel = Vector3.Lerp(smoothedAccel, Input.acceleration, accelLerpSpeed);
			
			leanForwardRaw = +(Vector3.Angle(smoothedAccel, Vector3.forward)-90);
			leanSidewaysRaw = -(Vector3.Angle(smoothedAccel, Vector3.right)-90);
			
			leanForward = Mathf.Clamp(leanForwardRaw, -55, 55)*(80f/55);
			leanSideways = Mathf.Clamp(leanSidewaysRaw, -70, 70)*(turnspeed/70);
		} else {
			// Keyboard axes are smoothed at half the accelerometer rate; a full axis gives a lean
			// of 80 or turnspeed.
			smoothedVertical = Mathf.Lerp(smoothedVertical, Input.GetAxis("Vertical"), accelLerpSpeed/2);
			smoothedHorizontal = Mathf.Lerp(smoothedHorizontal, Input.GetAxis("Horizontal"), accelLerpSpeed/2);
			leanForward = smoothedVertical*80;
			leanSideways = smoothedHorizontal*turnspeed;
		}
		
		// Reversing the sideways lean while leaning back keeps steering the same way when
		// reversing.
		if(leanForward < 0) {
			leanSideways = -leanSideways;
		}
    }

	// Enabling and disabling
	public void Enabled(bool on) {
		this.on = on;
		if(on) {
		} else {
			if(motorSoundSource != null)
				motorSoundSource.Stop();
		}
		this.enabled = on;
	}

	public bool IsMoving() {
		var rigid = ballRoller.GetComponent<Rigidbody>();
		if (rigid.velocity.magnitude > .1) {
			return true;
		}
		return false;
	}
	public void EnableMotor(bool on) {
		this.motorOn = on;
	}
	/// <summary>
	/// Kicks the ball opposite its last velocity, drops to the slow speed, and only plays the bump
	/// animation above the magnitude threshold.
	/// </summary>
	public void BounceBack() {
		var ballrig = ballRoller.GetComponent<Rigidbody>();
		if(ballrig != null)
			ballrig.AddForce( -lastVelocity * bouncePower, ForceMode.Impulse );
		
		drivespeed = slowedDrivespeed;
		Debug.Log(lastVelocity.magnitude);
		if(lastVelocity.magnitude > minVelocityMagnitudeForBump)
		{
			SegwayControl.Instance.bearSpriteAnimator.SetTrigger("bump");

		}
	}

    /// <summary>
    /// Returns the distance moved since the previous call, or since Awake for the first call, and
    /// resets the reference; SegwayControl calls it once per frame.
    /// </summary>
    public float GetBallRollerDistance() {
        float dist = (lastBallRollerPos-ballRoller.position).magnitude; 
        lastBallRollerPos = ballRoller.position;
        return dist;
    }

}
