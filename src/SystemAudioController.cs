/*
 * Plays named clips from a serialized list through a single AudioSource and stays silent while the
 * game is muted. If no instance is live, the first access to Instance instantiates the
 * _SystemAudioController prefab from Resources. Awake keeps the first instance across scene loads
 * and destroys any later copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class SystemAudioController : MonoBehaviour {
	private static SystemAudioController _instance;

	[SerializeField] private List<AudioClip> clips = new List<AudioClip>();
	private AudioSource source;

	public static SystemAudioController Instance {
		get {
			if (_instance == null) {
				GameObject audioObject = Instantiate(Resources.Load("_SystemAudioController", typeof(GameObject))) as GameObject;
				_instance = audioObject.GetComponent<SystemAudioController>();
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
			return;
		}
		// Only the surviving instance gets an AudioSource, because a duplicate returns before this
		// line.
		source = gameObject.AddComponent<AudioSource>();
	}

	public void PlayOneShot(string clipName)
	{
		if (GameController.Instance.IsMute())
		{
			return;
		}

		AudioClip clip = clips.Find(x => x != null && x.name == clipName);
		if (clip == null)
		{
			GlitchDebug.Log("SystemAudioController: no clip named " + clipName, "warning");
			return;
		}
		source.PlayOneShot(clip);
	}
}
