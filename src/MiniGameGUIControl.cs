/*
 * HUD helper for the mini-games: forwards score and progress to EventController.Instance events,
 * flashes a looping message, and pops quick and bonus messages with HOTween scale tweens. Each
 * kind of message has one label, so a new message replaces one still showing.
 */
using UnityEngine;
using Holoville.HOTween;
using TMPro;

public class MiniGameGUIControl : MonoBehaviour {
	public const int S_FONT_SIZE = 36;
	public const int L_FONT_SIZE = 72;

	[SerializeField]
	protected TextMeshProUGUI flashingText;
	[SerializeField]
	protected TextMeshProUGUI quickText;
	[SerializeField]
	protected TextMeshProUGUI bonusText;
	[SerializeField]
	protected Transform info;

	//the in-game HUD listens to these
	public void UpdateScore(int score) {
		// The event is null when nothing listens, and the call is then skipped.
		if (EventController.Instance.OnUpdateScore != null)
			EventController.Instance.OnUpdateScore(score);
	}

	public void UpdateProgressBar(float value) {
		if (EventController.Instance.OnUpdateOMeter != null)
			EventController.Instance.OnUpdateOMeter(value);
	}

	public void SpawnFlashingMessage(bool on, string msg) {
		// Killing the old tween first stops it from fading the new text or from running on while
		// the label is hidden.
		HOTween.Kill(flashingText);
		flashingText.gameObject.SetActive(on);
		if (!on)
			return;
		flashingText.text = msg;
		flashingText.color = flashingText.color.SetA(1);
		// Loops forever, fading between alpha 1 and 0.3 in 0.4 seconds each way.
		HOTween.To(flashingText, 0.4f, new TweenParms().Prop("color", flashingText.color.SetA(0.3f)).Loops(-1, LoopType.Yoyo));
	}

	public void SpawnQuickMessage(string msg, Vector3 position, float duration, int fontSize) {
		ShowMessage(quickText, msg, position, duration, fontSize);
	}

	public void SpawnBonusMessage(BonusText bonus) {
		// Screen centre in pixels.
		SpawnBonusMessage(bonus, new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
	}

	public void SpawnBonusMessage(BonusText bonus, Vector3 position) {
		bonusText.color = bonus.color;
		ShowMessage(bonusText, bonus.bonusString, position, bonus.duration, bonus.fontSize);
	}

	public void HideInfo() {
		if (info != null)
			info.gameObject.SetActive(false);
	}

	//pops the message in, then shrinks it away when its time is up
	void ShowMessage(TextMeshProUGUI label, string msg, Vector3 position, float duration, int fontSize) {
		// Kills earlier tweens so an older message's OnComplete cannot hide this one.
		HOTween.Kill(label.transform);
		label.text = msg;
		label.fontSize = fontSize;
		label.transform.position = position;
		label.transform.localScale = Vector3.one;
		label.gameObject.SetActive(true);
		// Example, duration 2: the label grows from zero over 0.5 seconds, stays, then shrinks
		// from 1.5 seconds and is hidden at 2.
		HOTween.From(label.transform, duration / 4, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutBack));
		HOTween.To(label.transform, duration / 4, new TweenParms().Prop("localScale", Vector3.zero).Delay(duration * 3 / 4)
		           .OnComplete(() => label.gameObject.SetActive(false)));
	}
}
