using UnityEngine;

public class FFADebugGUI : MonoBehaviour {
	private static FFADebugGUI _instance;

	public static FFADebugGUI Instance {
		get {
			if (_instance == null) {
				_instance = new GameObject("_FFADebugGUI").AddComponent<FFADebugGUI>();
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
}
