using UnityEngine;

public class DontDestroy : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
		// Keeps this object across scene loads once Start has run.
		DontDestroyOnLoad(gameObject);
	}
}
