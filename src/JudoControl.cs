/*
 * Runs the mini-game as a per-frame state machine: Update calls the current state delegate only
 * while the game is started, unpaused and not ended. The intro state waits for the countdown, then
 * the play state shows challenge groups from JudoMatchSettings, counts completions, raises
 * difficulty, awards points and drains a stamina meter. Finishing a cycle passes through a timed
 * summary state before the next cycle starts, and an empty meter ends the game. Bear animations
 * and sounds fire on completions, and each cycle's last group is chosen to match a queued
 * animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RootMotion.FinalIK;
using UnityEngine.UI;
using SmartLocalization;

public class JudoControl : MiniGameControl
{
    public static JudoControl instance;

    // - - - - - - - - - - - - - - - - - - -

    [InspectorNote( "Settings", NoteColor.yellow )]
    public bool __settings;

    [SerializeField] public Separator _difficulty;
    /// <summary>
    /// Both thresholds count completed cycles (total challenges divided by challengesPerCycle), not
    /// single challenges.
    /// </summary>
    public int increaseDifficultyTo1After;
    public int increaseDifficultyTo2After;
    public float maxTouchDistance;

    [SerializeField] public Separator _points;
    public int pointsPerChallenge = 1;
    public int pointsPerChallengeGroup = 1;
    /// <summary>
    /// Number of challenge groups in one cycle; PlayState divides by it, so it must not be zero.
    /// </summary>
    public int challengesPerCycle;

    [SerializeField] public Separator _time;
    /// <summary>
    /// bomMaxTime is how many seconds a full meter lasts without completions; bomTimePerChallenge
    /// is how many seconds one single completion refills.
    /// </summary>
    public float bomMaxTime;
    public float bomTimePerChallenge;

    [SerializeField] public Separator _animation;
    public float failTweenTime;
    public float animationWaitTime;
    public int animationCount;
    public float perfectSlideAccuracy = 0.75f;

    // - - - - - - - - - - - - - - - - - - -

    // - - - - - - - - - - - - - - - - - - -

    [InspectorNote( "Internal (public)", NoteColor.pink )]
    public bool __internal;

    public int difficulty;
    public ChallengeGroup currentChallengeGroup;

    // - - - - - - - - - - - - - - - - - - -

    // - - - - - - - - - - - - - - - - - - -

    private JudoMatchSettings judoMatchSettings;
    private float bomMeter;
    private int points;
    private int challengeCounterPerCycle;
    private int challengeCounterTotal;
    private float accuracyAccumulated;
    private float accuracyCount;
    /// <summary>
    /// queuedAnimationID selects the animation group shown as a cycle's last group, and the bear
    /// animation played when that cycle completes.
    /// </summary>
    private int queuedAnimationID;
    private int queuedShortAnimationID;
    private float animationWaitTimer;
    private bool didShowTutorial;
    private int perfectSlides;

    // - - - - - - - - - - - - - - - - - - -


    // - - - - - - - - - - - - - - - - - - -

    public override void Awake() {
        base.Awake();
        instance = this;

        judoMatchSettings = GetComponent<JudoMatchSettings>();

        audioCtrl = Camera.main.GetComponent<MiniGameAudioControl>();

        SetIntroState();

        points = 0;
        bomMeter = 1.0f; // Start with full stamina.
        queuedAnimationID = 0;
        queuedShortAnimationID = 0;
        AchievementsManager.NewSession();
    }

    private void Update() {
        // States run only during active play, and every timer inside them uses Time.deltaTime, so
        // pausing also stops the stamina drain.
        if ( !gameStarted || gamePaused || gameEnded ) {
            return;
        }

        if ( state != null ) {
            state();
        }
    }

    // - - - - - - - - - - - - - - - - - - -

    // - - - - - - - - - - - - - - - - - - -[ STATES ]

    private System.Action state;

    private void SetIntroState() {
        HideAllChallenges();
        points = 0;
        state = IntroState;
        challengeCounterTotal = 0;
    }

    private void IntroState() {
        if ( !gameCountdownOver ) {
            CountdownToStart();
        }
        else {
            SetPlayState();
        }
    }

    private void SetPlayState() {
        // Each cycle restarts its counter and calls ResetOrder, which reshuffles the settings
        // lists when randomizing is enabled.
        challengeCounterPerCycle = 0;
        judoMatchSettings.ResetOrder();
        ShowNextChallenge();
        state = PlayState;
        // The tutorial starts at most once per instance, on the first entry to play with
        // ShowTutorial set.
        if ( ShowTutorial && !didShowTutorial ) {
            TutorialController.Instance.StartTutorial( 0, -1 );
            didShowTutorial = true;
        }
    }

    private void PlayState() {
        HoveringChallenge();

        if ( IsCurrentChallengeComplete() ) {
            challengeCounterPerCycle++;
            challengeCounterTotal++;

            // Increase the difficulty based on Total.
            if ( challengeCounterTotal / challengesPerCycle >= increaseDifficultyTo1After ) {
                difficulty = 1;
            }

            if ( challengeCounterTotal / challengesPerCycle >= increaseDifficultyTo2After ) {
                difficulty = 2;
            }

            HideAllChallenges();

            if ( challengeCounterPerCycle >= challengesPerCycle ) {
                // Completed a challenge group!.

                // Add points.
                points += pointsPerChallengeGroup;
                
                // Check for perfect slide
                if ( bomMeter > 0.5f ) {
                    // A slide counts as perfect when the cycle ends with more than half the meter
                    // left, and the total goes to GameEnded with the score.
                    perfectSlides++;
                    Vector3 bonusMessagePosition = new Vector3(Screen.width / 2f, Screen.height / 4f, 0);
                    BonusText perfectSlideBonus = new BonusText(LanguageManager.Instance.GetTextValue("Ingame.BonusMessage.Juijitsu.PerfectSlide") + "!", 1.2f, Color.red, 100);
                    ((JudoGUI)guiCtrl).SpawnBonusMessage(perfectSlideBonus, bonusMessagePosition);
                    SystemAudioController.Instance.PlayOneShot("BonusAction");
                    AchievementsManager.JiujitsuPerfectMove();
                }

                // Add stamina.
                bomMeter += 1;

                // The meter was at least 0 coming into this frame, so adding 1 and clamping always
                // leaves it full.
                if ( bomMeter > 1 ) {
                    bomMeter = 1;
                }

                
                JudoBearManager.instance.DoAnimation( queuedAnimationID );

                StartCoroutine( PlayLevelCompleteSounds() );

                SetPlaySummaryState();
            } else {
                // Completed one challenge.
                // Add some stamina.
                bomMeter += bomTimePerChallenge / bomMaxTime;

                // Example: bomTimePerChallenge 2 and bomMaxTime 10 refill 0.2 of the meter for
                // each challenge, capped at full.
                if ( bomMeter > 1 ) {
                    bomMeter = 1;
                }

                // Add points.
                points += pointsPerChallenge;

                // Queue up the next animation.
                // Long / short animations.
                JudoBearManager.instance.DoShortAnimation( queuedShortAnimationID );

                //If in the next cycle we're going to have a challenge, queue this animation for immediate gratification.
                if (challengeCounterPerCycle == challengesPerCycle - 1)
                {
                    // Random.Range with ints excludes the upper bound, so the ID is between 0 and
                    // animationCount - 1; an ID past the difficulty's animation list falls back to
                    // a random move group.
                    queuedAnimationID = UnityEngine.Random.Range(0, animationCount);

                    ShowNextChallenge(queuedAnimationID);
                }
                else
                {
                    ShowNextChallenge();
                }

                StartCoroutine(PlayChallengeCompleteSounds());
            }
        }

        // Deplete stamina.
        bomMeter -= Time.deltaTime / bomMaxTime;

        bool cbBetterBeLyingAndTakingItEasy = ( challengeCounterPerCycle >= challengesPerCycle - 1 && currentChallengeGroup.GetProgress() > 0.5f );
        cbBetterBeLyingAndTakingItEasy = false;

        // The meter drains only in the play state, so the summary pause costs no stamina; once it
        // drops below zero the game ends with the current points.
        if ( bomMeter < 0 && !cbBetterBeLyingAndTakingItEasy ) {
            Debug.Log( cbBetterBeLyingAndTakingItEasy );
            // Player is out of time.
            SetGameOverState();
        } else {
            // They're not out of time. Update the indicator.
            ((JudoGUI)guiCtrl).UpdateProgressBar( bomMeter );
            ((JudoGUI)guiCtrl).UpdateScore( points );
        }


    }

    #region Play Summary State
    private void SetPlaySummaryState() {
        audioCtrl.FadeOutClip( "SwipeOngoing", 0.35f );
        animationWaitTimer = 0;
        state = PlaySummaryState;
    }

    private void PlaySummaryState() {
        animationWaitTimer += Time.deltaTime;

        if ( animationWaitTimer > animationWaitTime ) {
            SetPlayState();
        }
    }
    #endregion

    #region Game Over State
    private void SetGameOverState() {
        state = GameOverState;
        // GameOverState does nothing, so any later Update calls on this state are no-ops.
        GameEnded(points,perfectSlides);
    }

    private void GameOverState() {
    }
    #endregion

    #region Challenge Methods

    /// <summary>
    /// Raises the swipe loop's pitch by a third of the first in-progress challenge's progress, so
    /// progress 0.6 gives pitch 1.2, and fades the loop out when no challenge is in progress.
    /// </summary>
    private void HoveringChallenge() {
        bool hoveringOverChallenge = false;
        float pitch = 1.0f;
        foreach ( Challenge challenge in currentChallengeGroup.challenges ) {
            if ( challenge.IsInProgress() ) {
                pitch += challenge.progress / 3;
                hoveringOverChallenge = true;
                break;
            }
        }

        if ( hoveringOverChallenge ) {
            audioCtrl.Play("SwipeOngoing", true, pitch);
            audioCtrl.FadeInClip("SwipeOngoing", 0.5f);
        } else {
            audioCtrl.FadeOutClip("SwipeOngoing", 0.5f);
        }
    }

    /// <summary>
    /// An animationID of -1 asks for a random move group, and any other value asks for that
    /// animation group; hiding everything first leaves only the new group's challenges shown.
    /// </summary>
    public void ShowNextChallenge( int animationID = -1 ) {
        HideAllChallenges();

        ChallengeGroup newChallengeGroup = judoMatchSettings.GetNextChallengeGroup( difficulty, animationID );
        currentChallengeGroup = newChallengeGroup;
    }

    public bool IsCurrentChallengeComplete() {
        // A null or empty group never counts as complete, so PlayState keeps waiting instead of
        // advancing.
        if ( currentChallengeGroup != null && currentChallengeGroup.challenges.Count > 0 ) {
            bool ret = true;
            foreach ( Challenge challenge in currentChallengeGroup.challenges ) {
                if ( !challenge.IsCompletelyFinished() ) {
                    ret = false;
                    break;
                }
            }
            return ret;
        }

        return false;
    }

    private void HideAllChallenges() {
        // Searches the scene's active Challenge objects on each call, not only those in the
        // current group.
        var challenges = FindObjectsOfType<Challenge>();
        foreach ( Challenge c in challenges ) {
            c.Hide();
        }
    }
    #endregion

    private IEnumerator PlayLevelCompleteSounds() {
        // Integer Random.Range excludes the maximum, so this picks clip 1 to 3, and the SmallMove
        // lines below pick 1 to 5.
        audioCtrl.Play( "SwipeCompleted" + Random.Range( 1, 4 ), false, 1, true, 1 );
        yield return new WaitForSeconds( 0.25f );
        audioCtrl.Play( "SmallMove" + Random.Range( 1, 6 ), false, Random.Range( 0.8f, 1.2f ), true, Random.Range( 0.7f, 0.9f ) );
        yield return new WaitForSeconds( 0.2f );
        audioCtrl.Play( "SmallMove" + Random.Range( 1, 6 ), false, Random.Range( 0.8f, 1.2f ), true, Random.Range( 0.7f, 0.9f ) );
        yield return new WaitForSeconds( 0.22f );
        audioCtrl.Play( "SmallMove" + Random.Range( 1, 6 ), false, Random.Range( 0.8f, 1.2f ), true, Random.Range( 0.7f, 0.9f ) );

    }

    private IEnumerator PlayChallengeCompleteSounds() {
        audioCtrl.Play( "SwipeCompleted" + Random.Range( 1, 4 ), false, 1, true, 1 );
        yield return new WaitForSeconds( 0.25f );
        audioCtrl.Play( "SmallMove" + Random.Range( 1, 6 ), false, Random.Range( 0.8f, 1.2f ), true, Random.Range( 0.7f, 0.9f ) );
    }
}
