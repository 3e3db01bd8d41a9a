/*
 * Plays a two-card intro story in which each card fades in over 0.3 seconds and advances
 * automatically after 15 seconds, or sooner when ProgressStory and EndStory are called directly.
 * The final step fades out the second card and loads the next scene through TitleCardScript. A
 * single timer field holds the pending auto-advance, so each step kills it before scheduling the
 * next one.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using TMPro;

public class StoryCardScript : MonoBehaviour {
    public Transform storyCard1, storyCard2;
    public Image storyCardImg1, storyCardImg2, button1, button2;
    public TextMeshProUGUI storyText1, storyText2;
    public TitleCardScript titleCardScript;

    private Coroutine timer;
    private bool storyHasEnded;

    public void BeginStory()
    {
        // Killing the old timer keeps a previously scheduled advance from firing after a restart.
        if (timer != null)
        {
            Timer.KillTimer(timer);
        }
        timer = Timer.DelayedExecute(() => {
            ProgressStory();
        }, 15f, true);

        // Texts are re-read from the currently loaded culture each time the story begins.
        LanguageManager.Instance.ChangeLanguage(LanguageManager.Instance.CurrentlyLoadedCulture);
        storyText1.text = LanguageManager.Instance.GetTextValue("story1");
        storyText2.text = LanguageManager.Instance.GetTextValue("story2");
        storyText1.GetComponent<GlitchTextMeshProStyle>().RefreshStyle();
        storyText2.GetComponent<GlitchTextMeshProStyle>().RefreshStyle();

        storyCard1.gameObject.SetActive(true);
        // Alpha is zeroed first so the tweens below fade from transparent to opaque.
        storyCardImg1.color = storyCardImg1.color.SetA(0f);
        button1.color = button1.color.SetA(0f);
        storyText1.color = storyText1.color.SetA(0f);
        HOTween.To(storyCardImg1, 0.3f, new TweenParms().Prop("color", storyCardImg1.color.SetA(1f)));
        HOTween.To(button1, 0.3f, new TweenParms().Prop("color", button1.color.SetA(1f)));
        HOTween.To(storyText1, 0.3f, new TweenParms().Prop("color", storyText1.color.SetA(1f)));
    }

    public void ProgressStory()
    {
        if (timer != null)
        {
            Timer.KillTimer(timer);
        }
        timer = Timer.DelayedExecute(() => {
            EndStory();
        }, 15f, true);

        storyCard2.gameObject.SetActive(true);
        storyCardImg2.color = storyCardImg2.color.SetA(0f);
        button2.color = button2.color.SetA(0f);
        storyText2.color = storyText2.color.SetA(0f);
        HOTween.To(storyCardImg2, 0.3f, new TweenParms().Prop("color", storyCardImg2.color.SetA(1f)));
        HOTween.To(button2, 0.3f, new TweenParms().Prop("color", button2.color.SetA(1f)));
        HOTween.To(storyText2, 0.3f, new TweenParms().Prop("color", storyText2.color.SetA(1f)));
        // The first card is hidden after 0.4 seconds, just after the 0.3-second fade-in of the
        // second card completes.
        Timer.DelayedExecute(() => {
            storyCard1.gameObject.SetActive(false);
        }, 0.4f, true);
    }

    public void EndStory()
    {
        // Guards against a second call, such as the 15-second timer firing after a manual end,
        // which would otherwise load the scene twice.
        if (storyHasEnded)
        {
            return;
        }
        if (timer != null)
        {
            Timer.KillTimer(timer);
        }
        HOTween.To(storyCardImg2, 0.3f, new TweenParms().Prop("color", storyCardImg2.color.SetA(0f)));
        HOTween.To(button2, 0.3f, new TweenParms().Prop("color", button2.color.SetA(0f)));
        HOTween.To(storyText2, 0.3f, new TweenParms().Prop("color", storyText2.color.SetA(0f)));
        Timer.DelayedExecute(() => {
            storyCard2.gameObject.SetActive(false);
            storyCardImg2.color = storyCardImg2.color.SetA(1f);
            titleCardScript.LoadScene(false);
        }, 0.4f, true);
        storyHasEnded = true;
    }
}
