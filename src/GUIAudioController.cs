/*
 * Exposes parameterless methods, usable as UI callbacks, that play named one-shot sounds through
 * SystemAudioController.
 */
using UnityEngine;

public class GUIAudioController : MonoBehaviour
{
	public void PlayButtonClicked()
	{
		SystemAudioController.Instance.PlayOneShot("ButtonClick");
	}
	

	public void PlayItemBought()
	{
		SystemAudioController.Instance.PlayOneShot("ItemBought");
	}


	public void PlayItemUnavailable()
	{
		SystemAudioController.Instance.PlayOneShot("ItemUnavailable");
	}
}
