/*
 * Runs an action after a delay on a hidden host object that persists across scenes and is created
 * on first use. DelayedExecute returns the coroutine, and passing it to KillTimer stops it before
 * the action runs.
 */
using System;
using System.Collections;
using UnityEngine;

public class Timer : MonoBehaviour {
	private static Timer _instance;

	private static Timer Instance {
		get {
			if (_instance == null) {
				GameObject timerObject = new GameObject("_Timer");
				timerObject.hideFlags = HideFlags.HideInHierarchy;
				DontDestroyOnLoad(timerObject);
				_instance = timerObject.AddComponent<Timer>();
			}
			return _instance;
		}
	}

	public static Coroutine DelayedExecute(Action action, float delay, bool unscaled = false)
	{
		return Instance.StartCoroutine(Execute(action, delay, unscaled));
	}

	public static void KillTimer(Coroutine timer)
	{
		// Reads _instance instead of Instance, so stopping a timer never creates the host.
		if (timer != null && _instance != null)
		{
			_instance.StopCoroutine(timer);
		}
	}

	private static IEnumerator Execute(Action action, float delay, bool unscaled)
	{
		if (unscaled)
		{
			float elapsed = 0f;
			// Counts real time, so the delay still runs out while timeScale is 0.
			while (elapsed < delay)
			{
				yield return null;
				elapsed += Time.unscaledDeltaTime;
			}
		}
		else
		{
			yield return new WaitForSeconds(delay);
		}
		action();
	}
}
