/*
 * Plays mini-game sound effects by name, routing each clip to one AudioSource per group index, so
 * clips in a group share a single source. Awake builds the name-to-clip, name-to-group and
 * group-to-source maps from the inspector list. Play, PlayOneShot and the fades look names up
 * through those maps, so an unknown name throws KeyNotFoundException. A separate voice source
 * plays random bonus, start and end lines after a half-second delay, only when English is loaded.
 * Fades and pause handling run as coroutines that mark each source's state, so a newer fade or
 * Play call ends an older fade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

/// <summary>
/// Inspector entry pairing a lookup name with a clip and the group whose shared source plays it.
/// </summary>
[Serializable]
public class AudioNameClip {
	public string name;
	public AudioClip clip;
	public int groupIdx = 0;
}

public class MiniGameAudioControl : MonoBehaviour {

	[SerializeField] private AudioClip[] BonusClips;
	[SerializeField] private AudioClip[] StartGameClips;
	[SerializeField] private AudioClip[] EndGameClips;

	[SerializeField] private AudioNameClip[] audioClips;

	private Dictionary<string, AudioClip> audioClipDict = new Dictionary<string, AudioClip>();
	private Dictionary<int, AudioSourceExt> audioSourceDict = new Dictionary<int, AudioSourceExt>();
	private Dictionary<string, int> audioGroupsIdxs = new Dictionary<string, int>();
	private AudioSource VOsource;
	private bool paused;
	private float audioFadeDuration = 0.35f;

	void Awake() {
		// With duplicate names, the first entry's clip and group win.
		foreach (AudioNameClip clip in this.audioClips) {
			if(clip != null && !audioClipDict.ContainsKey(clip.name))
				audioClipDict.Add(clip.name, clip.clip);

			// A source is added once per distinct groupIdx, not once per clip.
			if(!this.audioSourceDict.ContainsKey(clip.groupIdx)) {
				AudioSource src = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
				AudioSourceExt expSrc = new AudioSourceExt(src);

				audioSourceDict.Add(clip.groupIdx, expSrc);
			}

			if(!audioGroupsIdxs.ContainsKey(clip.name))
				audioGroupsIdxs.Add(clip.name, clip.groupIdx);
		}

		// specific voice source
		VOsource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		VOsource.volume = 1.0f;

		// Works as a shuffle bag: each bonus clip is drawn and removed, and the bag refills only
		// when empty. With three clips, all three play in random order before any repeats.
		BonusClipBag = new List<AudioClip>();
		BonusClipBag.AddRange(BonusClips);
	}

	private List<AudioClip> BonusClipBag;
	public void PlayBonusSound() {
		if(SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode.Equals("en") == false) {
			return;
		}
		if(BonusClips.Length == 0)
			return;

		if(BonusClipBag.Count == 0){
			BonusClipBag.AddRange(BonusClips);
		}

		// The clip is removed now rather than when it plays, so two calls within the delay still
		// get different clips.
		int rand = UnityEngine.Random.Range(0, BonusClipBag.Count);
		AudioClip cacheClip = BonusClipBag[rand];
		BonusClipBag.RemoveAt(rand);

		Timer.DelayedExecute(() => {
			VOsource.PlayOneShot(cacheClip);		
		}, 0.5f, true);
	}
	
	public void PlayStartGameSound() {
		if(SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode.Equals("en") == false) {
			return;
		}
		if(StartGameClips.Length == 0)
			return;
		
		int rand = UnityEngine.Random.Range(0, StartGameClips.Length);

		Timer.DelayedExecute(() => {
			VOsource.PlayOneShot(StartGameClips[rand]);		
		}, 0.5f, true);
	}
	
	public void PlayEndGameSound() {
		if(SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode.Equals("en") == false) {
			return;
		}
		if(EndGameClips.Length == 0)
			return;
		
		int rand = UnityEngine.Random.Range(0, EndGameClips.Length);
		
		Timer.DelayedExecute(() => {
			VOsource.PlayOneShot(EndGameClips[rand]);		
		}, 0.5f, true);
	}

	/// <summary>
	/// Sets pitch, loop, optional volume and clip on the group's shared source. Resetting the state
	/// to NONE ends any fade loop running on that source. If the source is already playing, it
	/// returns null and does not call Play; otherwise it starts playback and returns the source.
	/// </summary>
	public AudioSource Play(string audioClipName, bool loop = false, float pitch = 1.0f, bool changeVolume = true, float volume = 1.0f){
		int idx = this.audioGroupsIdxs [audioClipName];
		AudioSourceExt expSrc = this.audioSourceDict [idx];
		AudioSource src = this.audioSourceDict [idx].source;

		expSrc.state = AudioState.NONE;
		src.pitch = pitch;
		src.loop = loop;

		if(changeVolume)
			src.volume = volume;

		src.clip = this.audioClipDict [audioClipName];

		if (src.isPlaying)
			return null;

		src.Play ();

		return src;
	}

	/// <summary>
	/// Layers the clip on the group's source without touching its assigned clip, loop or pitch.
	/// </summary>
	public void PlayOneShot(string audioClipName) {
		int idx = this.audioGroupsIdxs [audioClipName];
		AudioSource src = this.audioSourceDict [idx].source;

		src.PlayOneShot (this.audioClipDict [audioClipName]);
	}

	/// <summary>
	/// Only sources playing at that moment are faded, in either direction.
	/// </summary>
	public void GamePaused(bool paused) {
		this.paused = paused;
		foreach (KeyValuePair<int, AudioSourceExt> pair in this.audioSourceDict) {
			AudioSourceExt audioSource = pair.Value;
					
			if (paused) {
				if(audioSource.source.isPlaying)
					StartCoroutine(this.PauseFadeOut(audioSource));	
			} else {
				if(audioSource.source.isPlaying)
					StartCoroutine(this.PauseFadeIn(audioSource));	
			}
		}
	}

	public void FadeOutClip(string audioClipName, float fadeDuration = 0.35f, bool onlyIfPlaying = false) {
		int idx = this.audioGroupsIdxs [audioClipName];
		AudioSourceExt expSrc = this.audioSourceDict [idx];
		if(onlyIfPlaying && !expSrc.source.isPlaying)
			return;

		StartCoroutine (this.FadeOutClipRoutine (expSrc, fadeDuration));
	}

	public void FadeInClip(string audioClipName, float fadeDuration = 0.35f, bool onlyIfPlaying = false) {
		int idx = this.audioGroupsIdxs [audioClipName];
		AudioSourceExt expSrc = this.audioSourceDict [idx];
		if(onlyIfPlaying && !expSrc.source.isPlaying)
			return;

		StartCoroutine (this.FadeInClipRoutine(expSrc, fadeDuration));
	}

	private IEnumerator FadeOutClipRoutine(AudioSourceExt audioSource, float fadeDuration) {
		//Handle ducking
		if(audioSource.state == AudioState.FADING_OUT || paused)
			yield break;

		audioSource.state = AudioState.FADING_OUT;

		float duration = fadeDuration;
		// The timer starts shorter when volume is lower. At volume 0.5 with 0.35 s it starts at
		// 0.175, so the first frame sets volume to 0.25.
		if(audioSource.source.volume < 0.99)
			duration = fadeDuration * audioSource.source.volume;

		float fadeTimer = duration;
		// Ends early when Play or a fade-in changes the state, or when volume reaches 0.01.
		while (audioSource.state == AudioState.FADING_OUT && audioSource.source.volume > 0.01) {
			audioSource.source.volume = Mathf.Pow(fadeTimer/fadeDuration, 2);
			fadeTimer -= Time.smoothDeltaTime;
			yield return null;
		}
		
		// Zeroes the volume only if no other call took over the source meanwhile.
		if(audioSource.state == AudioState.FADING_OUT)
			audioSource.source.volume = 0;

		audioSource.state = AudioState.NONE;
	}

	private IEnumerator FadeInClipRoutine(AudioSourceExt audioSource, float fadeDuration) {
		//Handle ducking
		if(audioSource.state == AudioState.FADING_IN || paused)
			yield break;
		
		audioSource.state = AudioState.FADING_IN;

		
		float duration = fadeDuration;
		
		// At volume 0.2 with 0.35 s, the timer starts at 0.28 and the first frame sets volume to 1
		// - 0.8² = 0.36.
		if(audioSource.source.volume > 0.01)
			duration = fadeDuration * (1 - audioSource.source.volume);
		
		float fadeTimer = duration;
		while (audioSource.state == AudioState.FADING_IN && audioSource.source.volume < 0.99) {
			audioSource.source.volume = 1 - Mathf.Pow(fadeTimer/fadeDuration, 2);
			fadeTimer -= Time.smoothDeltaTime;
			yield return null;
		}

		if(audioSource.state == AudioState.FADING_IN)
			audioSource.source.volume = 1;
		
		audioSource.state = AudioState.NONE;
	}

	private IEnumerator PauseFadeOut(AudioSourceExt audioSource) {
		float timer = audioFadeDuration;
		
		// Unscaled time keeps this running while timeScale is 0. The loop stops as soon as pause
		// is toggled back, leaving the opposite routine to take over.
		while(paused && timer > 0) {
			timer -= Time.unscaledDeltaTime;
			timer = timer < 0 ? 0 : timer;
			audioSource.source.volume = timer / audioFadeDuration;
			yield return null;
		}
	}

	private IEnumerator PauseFadeIn(AudioSourceExt audioSource) {
		float timer = audioFadeDuration;
		while(!paused && timer > 0) {
			timer -= Time.unscaledDeltaTime;
			timer = timer < 0 ? 0 : timer;
			audioSource.source.volume = 1 - timer / audioFadeDuration;
			
			yield return null;
		}
	}
}
