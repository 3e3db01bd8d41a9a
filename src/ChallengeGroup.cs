/*
 * Holds a list of challenges and averages their progress; an empty list gives 0, and progress 1
 * and 0.5 give 0.75.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeGroup : MonoBehaviour {

	public List<Challenge> challenges = new List<Challenge>();
	public bool allowFlip;

	public float GetProgress() {
		if ( challenges.Count == 0 ) {
			return 0;
		}

		float progress = 0;
		foreach ( Challenge challenge in challenges ) {
			progress += challenge.progress;
		}
		return progress / challenges.Count;
	}
}
