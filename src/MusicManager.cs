using UnityEngine;

public class MusicManager : MonoBehaviour {
	private static MusicManager _instance;

	public static MusicManager Instance {
		get {
			if (_instance == null) {
				_instance = new GameObject("_MusicManager").AddComponent<MusicManager>();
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
