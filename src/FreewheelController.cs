using UnityEngine;

public class FreewheelController : MonoBehaviour {
	private static FreewheelController _instance;

	public static FreewheelController Instance {
		get {
			if (_instance == null) {
				_instance = new GameObject("_FreewheelController").AddComponent<FreewheelController>();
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
