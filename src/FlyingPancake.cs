/*
 * Drives one tossed pancake. Init draws one gust of wind and reads tuning from
 * PancakeControl.instance; Update counts turns, blows, pulls toward the pan and keeps the pancake
 * inside, and once it falls back to pan height hands the position to CatchPancake and destroys
 * itself. HitCollider freezes it at a given height instead. Both paths set landed, so a pancake
 * ends only once.
 */
using UnityEngine;

public class FlyingPancake : MonoBehaviour {
	private PancakeControl gameCtrl;
	private PancakeWindControl windCtrl;
	private Rigidbody body;
	private float maxPos;

	private Vector3 lastUp;
	private float turnedDegrees;
	private bool landed;

	private float windSpeed;
	private float windTimeLeft;

	public void Init(float maxPos, PancakeWindControl windCtrl) {
		this.maxPos = maxPos;
		this.windCtrl = windCtrl;
		gameCtrl = PancakeControl.instance;
		body = GetComponent<Rigidbody>();
		lastUp = transform.up;

		//one gust of wind per toss, stronger in the later waves
		float windForce = Random.Range(gameCtrl.minWindForce, gameCtrl.maxWindForce);
		// The drawn force is scaled by the per-wave curve at the current challengeID and by a
		// fixed scale.
		windForce *= gameCtrl.windForceMultiplierPerWave.Evaluate(gameCtrl.challengeID) * gameCtrl.windForceMultiplierPerWaveScale;
		// A random sign sends the gust left or right.
		windSpeed = RandomExtension.sign() * windForce;
		windTimeLeft = Random.Range(gameCtrl.minWindDuration, gameCtrl.maxWindDuration);
	}

	//a flip is a whole turn
	public int GetNrFlips() {
		// Truncates: 719 degrees is 1 flip, 720 is 2.
		return (int)(turnedDegrees / 360f);
	}

	//stuck to the roof or lying on the kitchen apps
	public void HitCollider(float y) {
		if (landed)
			return;
		landed = true;

		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		// Kinematic and without a collider, physics no longer moves it.
		body.isKinematic = true;
		GetComponent<Collider>().enabled = false;

		Vector3 pos = transform.position;
		pos.y = y;
		transform.position = pos;
	}

	void Update() {
		// body is null until Init runs, so Update does nothing before then.
		if (landed || body == null)
			return;

		Vector3 pos = transform.position;
		float panHeight = gameCtrl.pancakePos.position.y;

		//back at the pan: the flips counted so far are the ones PancakeControl has seen this frame
		if (body.velocity.y < 0 && pos.y <= panHeight) {
			landed = true;
			gameCtrl.CatchPancake(pos);
			Destroy(gameObject);
			return;
		}

		CountFlips();
		Blow(pos.y - panHeight);
		PullTowardsPan(pos.x);
		KeepInside();
	}

	void CountFlips() {
		Vector3 up = transform.up;
		// The angle is unsigned, so turning back and forth adds up as well.
		turnedDegrees += Vector3.Angle(lastUp, up);
		lastUp = up;
	}

	void Blow(float height) {
		// Wind blows only above minHeightForWind and while its time lasts; once spent, it never
		// returns for this pancake.
		if (windTimeLeft <= 0 || height < gameCtrl.minHeightForWind)
			return;

		// The wind tutorial starts once per wind control.
		if (windSpeed != 0f && !windCtrl.didShowWindTutorial) {
			windCtrl.didShowWindTutorial = true;
			TutorialController.Instance.StartTutorial(4, 1);
		}

		windTimeLeft -= Time.deltaTime;
		if (windTimeLeft <= 0) {
			windCtrl.Disable();
			return;
		}
		// An impulse scaled by deltaTime acts as a steady force over time.
		body.AddForce(Vector3.right * windSpeed * Time.deltaTime, ForceMode.Impulse);
		windCtrl.UpdateWind(transform.position.y, windSpeed);
	}

	void PullTowardsPan(float x) {
		// The push grows with the sideways offset from the pan and is clamped; offset 2,
		// centerMagnet 3 and a max of 5 give 5.
		float push = (gameCtrl.panTrans.position.x - x) * gameCtrl.centerMagnet;
		push = Mathf.Clamp(push, -gameCtrl.maxPushTowardsCenterForce, gameCtrl.maxPushTowardsCenterForce);
		body.AddForce(Vector3.right * push * Time.deltaTime, ForceMode.Impulse);
	}

	void KeepInside() {
		Vector3 velocity = body.velocity;
		velocity.x = Mathf.Clamp(velocity.x, -gameCtrl.maxXVelocity, gameCtrl.maxXVelocity);

		Vector3 pos = transform.position;
		// Past plus or minus maxPos, the pancake is snapped to the edge and its sideways speed is
		// zeroed.
		if (Mathf.Abs(pos.x) > maxPos) {
			pos.x = Mathf.Sign(pos.x) * maxPos;
			transform.position = pos;
			velocity.x = 0;
		}
		body.velocity = velocity;
	}
}
