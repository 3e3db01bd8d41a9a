using UnityEngine;

public class GlitchDebug : MonoBehaviour {
	private static GlitchDebug _instance;

	public static GlitchDebug Instance {
		get {
			if (_instance == null) {
				_instance = new GameObject("_GlitchDebug").AddComponent<GlitchDebug>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (this != _instance)
		{
			Destroy(gameObject);
		}
	}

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
