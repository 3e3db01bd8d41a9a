using UnityEngine;

public static class RandomExtension {
	// -1 or 1 at random.
	public static float sign()
	{
		return Random.value < 0.5f ? -1f : 1f;
	}
}
