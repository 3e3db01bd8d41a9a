/// <summary>
/// Fade state of an audio source: none, fading in or fading out, as held by AudioSourceExt.
/// </summary>
public enum AudioState {
	NONE,
	FADING_IN,
	FADING_OUT
}
