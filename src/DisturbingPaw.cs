/*
 * A paw that waits above its prefab position and slides in to cover it once a cooldown runs out,
 * but only while some DropTarget exists. Hide slides it away and draws a new random cooldown from
 * PurakuriController.Instance. Once the drop targets it has seen are gone, it hides, stops
 * updating and destroys itself after the move time.
 */
using UnityEngine;
using Holoville.HOTween;

public class DisturbingPaw : MonoBehaviour {
	public Vector3 hiddenOffset = new Vector3(0, 8, 0);
	public float moveTime = 0.4f;

	private Vector3 coverPosition;		//where the prefab puts it: over the face in the photo frame
	private float cooldown;
	private bool showing = false;
	private bool targetsCame = false;	//the drop targets of the photo it came in for

	void Awake () {
		coverPosition = transform.position;
		// Starts hidden; Awake reads PurakuriController.Instance, so that must exist before this
		// object wakes.
		transform.position = coverPosition + hiddenOffset;
		cooldown = PurakuriController.Instance.initialBearPawCooldown;
	}

	void Update () {
		//only disturbs while its photo's drop targets are there, and leaves with them
		bool targetsShown = FindObjectsOfType<DropTarget>().Length > 0;
		if (!targetsShown) {
			// targetsCame keeps the paw from leaving before its photo's targets ever appeared.
			if (targetsCame) {
				Hide(false);
				enabled = false;
				// The delay equals moveTime so the hide tween can finish before the object goes.
				Destroy(gameObject, moveTime);
			}
			return;
		}
		targetsCame = true;
		// The cooldown only counts down while the paw is hidden.
		if (showing)
			return;

		cooldown -= Time.deltaTime;
		if (cooldown <= 0f)
			Show();
	}

	void Show () {
		showing = true;
		if (PurakuriController.Instance.firstTimeShowingDisturbingPaw) {
			PurakuriController.Instance.firstTimeShowingDisturbingPaw = false;
			if (MiniGameControl.ShowTutorial)
				TutorialController.Instance.StartTutorial(2, 1);
		}

		// Killing the running tween first keeps a show and a hide from moving the paw at once.
		HOTween.Kill(transform);
		HOTween.To(transform, moveTime, new TweenParms()
			.Prop("position", coverPosition)
			.Ease(EaseType.EaseOutBack));
	}

	public void Hide (bool tapped) {
		// Hiding while already hidden does nothing, so the cooldown is not drawn again.
		if (!showing)
			return;
		showing = false;
		if (tapped && PurakuriController.Instance.firstTimeRemovingDisturbingPaw) {
			PurakuriController.Instance.firstTimeRemovingDisturbingPaw = false;
			GlitchDebug.Log("The paw was tapped away for the first time", "GAME");
		}
		cooldown = Random.Range(PurakuriController.Instance.bearPawCooldownMin, PurakuriController.Instance.bearPawCooldownMax);

		HOTween.Kill(transform);
		HOTween.To(transform, moveTime, new TweenParms()
			.Prop("position", coverPosition + hiddenOffset)
			.Ease(EaseType.EaseOutQuad));
	}
}
