/*
 * Shows the flip challenge as two texts, flips done and goal, and animates changes with HOTween.
 * Each in-air flip gets a pulse, a completed challenge a double pulse of the parent before the new
 * numbers appear, and a stuck pancake a shake.
 */
using UnityEngine;
using Holoville.HOTween;
using TMPro;

public class PancakeGUI : MiniGameGUIControl {
    [SerializeField]
    private TextMeshProUGUI flipChallengeText;
    [SerializeField]
    private TextMeshProUGUI goalChallengeText;
    [SerializeField]
    private Transform flipsMSGGUIPrefab;

    public void InitFlipsChallengeCounter(int counter, int goal)
    {
        flipChallengeText.text = "" + counter;
        goalChallengeText.text = "" + goal;
    }

    public void FlashFlipsChallengeCounter(int counter, int goal)
    {
        // The new numbers are written in OnComplete, so they appear only after the yoyo pulse
        // finishes.
        HOTween.To(flipChallengeText.transform.parent, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 1.3f).Loops(2, LoopType.Yoyo).OnComplete(() =>
        {
            flipChallengeText.text = "" + counter;
            goalChallengeText.text = "" + goal;
        }));
        
    }

    public void UpdateInTheAirFlipsMessage(bool on, int currDoneFlips, int currGoal, int currPancakeFlips = 0 ) {
        // Earlier tweens are killed and scale reset first, so rapid flips restart the pulse rather
        // than stacking; on adds the airborne flips to the banked total.
        if (on) {
            flipChallengeText.transform.localScale = Vector3.one;
            HOTween.Kill(flipChallengeText.transform);
            flipChallengeText.text = ""+(currDoneFlips+currPancakeFlips);
            HOTween.To(flipChallengeText.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one*1.15f).Loops(2, LoopType.Yoyo));
        }
        else {
            HOTween.Kill(flipChallengeText.transform);
            flipChallengeText.text = ""+(currDoneFlips);
            var q = Quaternion.AngleAxis(45, Vector3.forward);
            HOTween.Shake(flipChallengeText.transform.parent, 0.5f, new TweenParms().Prop("localRotation", q), 1f, 0.2f);
        }
    }
}
