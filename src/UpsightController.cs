using UnityEngine;

public class UpsightController : MonoBehaviour {
	private static UpsightController _instance;

	public static UpsightController Instance {
		get {
			if (_instance == null) {
				_instance = new GameObject("_UpsightController").AddComponent<UpsightController>();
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

	public void DoPlacement(UpsightPlacement placement)
	{
		GlitchDebug.Log("UpsightController.DoPlacement " + placement, "info");
		Upsight.Sdk.RequestContent(placement.ToString());
	}
}
