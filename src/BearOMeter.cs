/*
 * Drives a UI meter whose fill eases toward a goal value set from outside, drawing the gained or
 * lost part as separate overlay images and shaking the meter when it runs low. Setting
 * goalFillAmount calls Add or Remove to lay out the overlays. Update then moves currFillAmount
 * toward the goal each frame, pulls the overlays back in and tints the fill by level. Every shown
 * amount passes through a power-1.5 curve, so a value of 0.5 displays as about 0.35.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class BearOMeter : MonoBehaviour {
	
	public Image fill;
	public Image timeAdded;
	public Image timeRemoved;
	public Color fillColor1;
	public Color fillColor2;
	public Color fillColor3;
	public Color timeAddedBaseColor;
	public Color timeRemovedColor;
	
	private float _goalFillAmount;
	/// <summary>
	/// The setter goes through SetGoalFillAmount so the overlays are laid out before the stored
	/// goal changes.
	/// </summary>
	public float goalFillAmount {
		get{
			return _goalFillAmount;
		} set {
			SetGoalFillAmount(value);
		}
	}

	private float lastGoalFillAmount;
	private float currFillAmount;

	private Tweener colortween;
	private Vector3 startPosition;
	private Quaternion startRotation;
	
	/// <summary>
	/// Caches the rest pose that Update restores once the meter is at or above 0.5.
	/// </summary>
	void Start() {
		startPosition = ((RectTransform)transform).anchoredPosition;
		startRotation = (transform as RectTransform).rotation;
	}
	
	void OnEnable() {
		// While paused, a re-enabled meter keeps its previous state instead of refilling to full.
		if(GameController.Instance.GamePaused)
			return;

		currFillAmount = 1;
		fill.fillAmount = evalExpFunc(1);
		fill.color = fillColor1;
		timeAdded.fillAmount = 0;
		timeRemoved.fillAmount = 0;
	}
	
	private void SetGoalFillAmount(float val){
		// A change of 0.05 or less updates the goal with no overlay. For example, going from 0.8
		// to 0.6 differs by 0.2 and takes the Remove path.
		if(_goalFillAmount - val > 0.05f){
			Remove(val);
		} else if(_goalFillAmount - val < -0.05f) {
			Add(val);
		}
		_goalFillAmount = val;
	}
	    
    public void Add(float val){
	    timeAdded.fillAmount = evalExpFunc(val);
	    timeRemoved.fillAmount = evalExpFunc(0);
	    fill.fillAmount = evalExpFunc(currFillAmount);
	    
	    Color c = GetFillColor(val);

	    // Finishing and killing the previous tween first means only one colour tween runs on the
	    // overlay at a time.
	    if(colortween != null){
		    colortween.Complete();
		    colortween.Kill();
	    }

	    timeAdded.color = timeAddedBaseColor;
	    // After a 0.5 s delay the overlay fades over 0.5 s to the colour of the new level, then
	    // fill snaps to the animated value.
	    colortween = HOTween.To(timeAdded, 0.5f, new TweenParms().Prop("color", c).Delay(0.5f).OnComplete( delegate { fill.fillAmount = evalExpFunc(currFillAmount); } ));
    }
    
    public void Remove(float val) {
	    timeRemoved.fillAmount = evalExpFunc(currFillAmount);
	    timeAdded.fillAmount = evalExpFunc(0);
	    // Fill drops at once to the new level while timeRemoved still shows the old one, so the
	    // lost part appears as the removed overlay.
	    fill.fillAmount = evalExpFunc(val);
    }

    private float evalExpFunc(float val) {
	    return Mathf.Pow(val, 1.5f);
    }
	
	void Update() {
		if(GameController.Instance.GamePaused)
			return;

		if(goalFillAmount != currFillAmount){
			// At 60 fps the factor is about 0.083, so each frame covers roughly 8% of the
			// remaining gap. Outside play mode the factor is 5, and Lerp clamps it so the value
			// jumps straight to the goal.
			currFillAmount = Mathf.Lerp(currFillAmount, goalFillAmount, 5 * (Application.isPlaying ? Time.unscaledDeltaTime : 1));
			Mathf.Clamp(currFillAmount, 0, 1);
			// While an overlay reaches past the fill, only that overlay follows the animated
			// value. Once neither does, the fill follows and both overlays are zeroed.
			if(timeAdded.fillAmount > fill.fillAmount) {
				timeAdded.fillAmount = evalExpFunc(currFillAmount);
			} else if (timeRemoved.fillAmount > fill.fillAmount) {
				timeRemoved.fillAmount = evalExpFunc(currFillAmount);
			} else {
				fill.fillAmount = evalExpFunc(currFillAmount);
				timeRemoved.fillAmount = evalExpFunc(0);
				timeAdded.fillAmount = evalExpFunc(0);
			}
		}

		// Below 0.3 the meter jitters up to one unit and tilts within ±5° of 180°; below 0.5 it
		// jitters half as far within ±2°.
		if(currFillAmount < 0.3f) {
			(transform as RectTransform).anchoredPosition = startPosition.addVector2(UnityEngine.Random.insideUnitCircle);
			transform.rotation = Quaternion.Euler(0,0, UnityEngine.Random.Range(175,185));
			transform.localScale = new Vector3(-1, UnityEngine.Random.Range(.95f,1.05f),1);
		} else if(currFillAmount < 0.5f) {
			(transform as RectTransform).anchoredPosition = startPosition.addVector2(UnityEngine.Random.insideUnitCircle * 0.5f);
			transform.rotation = Quaternion.Euler(0,0, UnityEngine.Random.Range(178,182));
		} else {
			(transform as RectTransform).anchoredPosition = startPosition;
			transform.rotation = startRotation;
			transform.localScale = new Vector3(-1,1,1);
		}

		UpdateFillColor();
	}

	private void UpdateFillColor(){
		// Thresholds apply to the curved value: above 0.5 means currFillAmount above about 0.63,
		// and above 0.25 means above about 0.40.
		if(evalExpFunc(currFillAmount) > 0.5f){
			fill.color = Color.Lerp(fill.color, fillColor1, Time.deltaTime * 10);
		} else if (evalExpFunc(currFillAmount) > 0.25f){
			fill.color = Color.Lerp(fill.color, fillColor2, Time.deltaTime * 10);
		} else {
			fill.color = Color.Lerp(fill.color, fillColor3, Time.deltaTime * 10);
		}
	}

	/// <summary>
	/// Same thresholds as UpdateFillColor, but returns the target colour at once so Add can tween
	/// toward it.
	/// </summary>
	private Color GetFillColor(float value){
		if(evalExpFunc(value) > 0.5f){
			return fillColor1;
		} else if (evalExpFunc(value) > 0.25f){
			return fillColor2;
		} else {
			return fillColor3;
		}
	}
}
