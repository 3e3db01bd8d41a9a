/*
 * Moves the wind particles to a given height and shows the one matching the wind direction; both
 * start hidden.
 */
using UnityEngine;

public class PancakeWindBox : MonoBehaviour {
	[SerializeField]
	private ParticleSystem leftGoingWindSystem;
	[SerializeField]
	private ParticleSystem rightGoingWindSystem;
	
	void Awake () {
		Disable ();
	}
	
	public void Disable(){
		rightGoingWindSystem.gameObject.SetActive (false);
		leftGoingWindSystem.gameObject.SetActive (false);
	}

	public void UpdateWind(float posY, float windSpeed){
		Vector3 tempVec3 = transform.position;
		tempVec3.y = posY;
		transform.position = tempVec3;

		// 0.15f deadzone
		if (Mathf.Abs (windSpeed) > 0.15) {
			if(windSpeed> 0){
				rightGoingWindSystem.gameObject.SetActive (true);
				leftGoingWindSystem.gameObject.SetActive (false);
			}else{
				leftGoingWindSystem.gameObject.SetActive (true);
				rightGoingWindSystem.gameObject.SetActive (false);
			}
		}
	}
}
