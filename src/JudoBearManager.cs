using UnityEngine;

public class JudoBearManager : MonoBehaviour {

	public static JudoBearManager instance;

	private Animator animator;

	void Awake() {
		instance = this;
		animator = GetComponent<Animator>();
	}

	// A throw: the move the last challenge of a cycle was drawn for.
	public void DoAnimation(int animationID) {
		GlitchDebug.Log("Bear animation " + animationID, "Judo");
		animator.SetInteger("AnimationID", animationID);
		animator.SetTrigger("DoAnimation");
	}

	public void DoShortAnimation(int animationID) {
		animator.SetInteger("ShortAnimationID", animationID);
		animator.SetTrigger("DoShortAnimation");
	}
}
