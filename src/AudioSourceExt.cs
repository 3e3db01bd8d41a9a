/*
 * Pairs an AudioSource with the AudioState of its fade, starting at NONE.
 */
using UnityEngine;

public class AudioSourceExt {
	public AudioSource source;
	public AudioState state;

	public AudioSourceExt(AudioSource source)
	{
		this.source = source;
		state = AudioState.NONE;
	}
}
