using UnityEngine;

// The Instance pattern of the game's controllers, for those that need no prefab: the first use makes their object.
public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T> {
	private static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				_instance = new GameObject("_" + typeof(T).Name).AddComponent<T>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = (T)this;
			DontDestroyOnLoad(gameObject);
		}
		else if (this != _instance)
		{
			Destroy(gameObject);
		}
	}
}
