/*
 * Logs through Debug.Log, putting a non-empty category in brackets first, as in "[GAME]
 * Achievement reached: ...".
 */
using UnityEngine;

public class GlitchDebug : SingletonBehaviour<GlitchDebug> {
	public static void Log(string message, string category = "")
	{
		if (string.IsNullOrEmpty(category))
		{
			Debug.Log(message);
		}
		else
		{
			Debug.Log("[" + category + "] " + message);
		}
	}
}
