/*
 * Passes wind disable and update calls on to its one PancakeWindBox.
 */
using UnityEngine;

public class PancakeWindControl : MonoBehaviour {
	[SerializeField]
	PancakeWindBox windBox;

	public bool didShowWindTutorial;

	public void Disable(){
		windBox.Disable ();
	}
	public void UpdateWind (float yPos, float windSpeed){
		windBox.UpdateWind (yPos, windSpeed);
	}
}
