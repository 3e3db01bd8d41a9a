/*
 * Keeps the in-game score text and meter in step with score and meter events, subscribing while
 * enabled and clearing both displays on enable unless the game is paused.
 */
using UnityEngine;

using TMPro;
using Holoville.HOTween;

public class Script_GUI_Ingame : MonoBehaviour
{
    #region Variables

    #region Serialized

    [SerializeField]
    private BearOMeter bearOMeter;

    [SerializeField]
    private TextMeshProUGUI scoreText;
    #endregion

    #endregion

    //-----------------------------------------------------------------------------

    #region Monobehaviour

    void OnEnable()
    {
        EventController.Instance.OnUpdateScore += UpdateScore;
        EventController.Instance.OnUpdateOMeter += UpdateOMeter;

        // Resuming from pause keeps the shown score and meter; only an unpaused enable resets
        // them.
        if (!GameController.Instance.GamePaused)
        {
            ResetInGameGUI();
        }
    }

    void OnDisable()
    {
        // Unsubscribes only while an EventController exists, so Instance isn't touched once it is
        // gone.
        if (EventController.IsInstantiated())
            EventController.Instance.OnUpdateScore -= UpdateScore;
        if (EventController.IsInstantiated())
            EventController.Instance.OnUpdateOMeter -= UpdateOMeter;
    }

    #endregion

    //-----------------------------------------------------------------------------

    #region Methods

    void UpdateScore(float value)
    {
        scoreText.text = value.ToString();
    }

    void UpdateOMeter(float value)
    {
        // The meter stays hidden until the first meter value arrives.
        if (!bearOMeter.gameObject.activeSelf)
        {
            bearOMeter.gameObject.SetActive(true);
        }
        bearOMeter.goalFillAmount = value;
    }

    void ResetInGameGUI()
    {
        // The meter goal starts at 1.0 and the score text at 0.
        bearOMeter.goalFillAmount = 1.0f;
        scoreText.text = "0";
    }

    #endregion
}
