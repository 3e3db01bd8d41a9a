/*
 * Each test drives level 3 frame by frame, feeding a touch that follows the screen positions of a
 * challenge's child transforms, and watches the score through the OnUpdateScore event. The
 * constructor starts the level and records each reported score in lastScore. Finger spends two
 * frames per touch phase, Swipe chains those phases along one challenge's path, and
 * SwipeCurrentGroup does this for every challenge of the group that is current when it starts.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The Jiujitsu level (level 3) started directly, as `--level 3` does, and played with swipes along the shown paths.
public class JiujitsuTests : GameTest
{
    /// <summary>
    /// One engine step at 30 frames per second; each Finger call takes two of them.
    /// </summary>
    const float Frame = 1f / 30f;
    /// <summary>
    /// Stays -1 until the first score update arrives.
    /// </summary>
    float lastScore = -1;

    public JiujitsuTests()
    {
        // Only Engine.Start, with no run afterwards, so a test sees the level in its first state
        // before any time has passed.
        Engine.Start(3);
        EventController.Instance.OnUpdateScore += score => lastScore = score;
    }

    // Dismisses the tutorial messages, then plays on through the countdown to the first challenge.
    static void DismissTutorialsAndCountDown()
    {
        // The run comes before the dismissal loop, so messages that come up during these 2.5
        // seconds are dismissed as well.
        Run(2.5f);
        DismissTutorials();
    }

    // One finger (and the mouse with it), as the example host's `mouse X Y down|drag|up` sets them.
    static void Finger(Vector3 screen, TouchPhase phase)
    {
        Input.mousePosition = screen;
        // The mouse button stays down for Began and Moved and is released only with Ended.
        Input.SetMouseButton(0, phase != TouchPhase.Ended);
        Input.SetTouches(new Touch { fingerId = 0, position = screen, phase = phase });
        Engine.Step(Frame);
        // On the second frame the finger is either gone (after Ended) or held Stationary at the
        // same point, so Began and Moved are each seen in exactly one frame.
        if (phase == TouchPhase.Ended)
        {
            Input.SetTouches();
        }
        else
        {
            Input.SetTouches(new Touch { fingerId = 0, position = screen, phase = TouchPhase.Stationary });
        }
        Engine.Step(Frame);
    }

    static Vector3[] ScreenPath(Challenge challenge)
    {
        // Children in index order are the waypoints: a challenge with three children gives three
        // screen points.
        return Enumerable.Range(0, challenge.transform.childCount)
            .Select(i => Camera.main.WorldToScreenPoint(challenge.transform.GetChild(i).position)).ToArray();
    }

    static void Swipe(Challenge challenge)
    {
        // For a path of n points this makes n+1 Finger calls (Began, n-1 Moves, Ended on the last
        // point again), which is 2(n+1) frames; a challenge with no children would make path[0]
        // throw.
        Vector3[] path = ScreenPath(challenge);
        Finger(path[0], TouchPhase.Began);
        foreach (Vector3 point in path.Skip(1))
        {
            Finger(point, TouchPhase.Moved);
        }
        Finger(path[path.Length - 1], TouchPhase.Ended);
    }

    static void SwipeCurrentGroup()
    {
        // Read once, so the challenges swiped all belong to the group that was current at the
        // start.
        ChallengeGroup group = JudoControl.instance.currentChallengeGroup;
        // Enumerates a copy, so changes to group.challenges during the swipes do not affect the
        // loop.
        foreach (Challenge challenge in group.challenges.ToList())
        {
            Swipe(challenge);
        }
    }

    [Fact]
    public void KickStartedJiujitsuIsPlayedToItsScore()
    {
        Assert.Equal(GameState.GameInProgress, GameController.Instance.GetCurrentGameState());
        Assert.Equal(3, GameController.Instance.GetCurrentGameId());
        DismissTutorialsAndCountDown();

        // a cycle is three groups: two moves of 10 points, then the throw the bear makes for 30 more
        SwipeCurrentGroup();
        Assert.Equal(10, lastScore);
        SwipeCurrentGroup();
        Assert.Equal(20, lastScore);
        SwipeCurrentGroup();
        Assert.Equal(50, lastScore);
        Assert.Equal("Perfect Slide!", Text("JudoHUD/BonusText"));
        Assert.Contains("DoAnimation", JudoBearManager.instance.GetComponent<Animator>().triggers);

        // without swipes the meter runs down and the game ends with the points and one Perfect Slide
        Run(18f);
        Assert.Equal(GameState.State_SG_Score, GameController.Instance.GetCurrentGameState());
        Assert.Equal(50, GameController.Instance.GetEndedGameScore());
        Assert.Equal(1, GameController.Instance.GetEndedGameBonusActions());
    }

    [Fact]
    public void ChallengeProgressFollowsTheFingerAndStartsOverWhenItStrays()
    {
        DismissTutorialsAndCountDown();
        Challenge challenge = JudoControl.instance.currentChallengeGroup.challenges[0];
        Vector3[] path = ScreenPath(challenge);

        Finger(path[0], TouchPhase.Began);
        Assert.True(challenge.IsInProgress());
        Assert.Equal(0f, challenge.progress, 3);
        Finger(path[1], TouchPhase.Moved);
        float progress = challenge.progress;
        Assert.InRange(progress, 0.1f, 0.5f);

        // a finger far from the path ahead loses it
        Finger(new Vector3(-500, -500, 0), TouchPhase.Moved);
        Assert.False(challenge.IsInProgress());
        Assert.Equal(0f, challenge.progress);
        // Releases the finger that lost the path before the next try.
        Finger(path[0], TouchPhase.Ended);

        // lifting before the end starts over too
        Finger(path[0], TouchPhase.Began);
        Finger(path[1], TouchPhase.Moved);
        // The same progress as on the first try shows that nothing from the lost attempt carried
        // over.
        Assert.Equal(progress, challenge.progress, 3);
        Finger(path[1], TouchPhase.Ended);
        Assert.Equal(0f, challenge.progress);
        Assert.False(challenge.IsCompletelyFinished());

        Swipe(challenge);
        Assert.Equal(10, lastScore);
    }

    [Fact]
    public void GroupIsCompleteWhenEachOfItsPathsIsSwiped()
    {
        DismissTutorialsAndCountDown();
        JudoMatchSettings settings = JudoControl.instance.GetComponent<JudoMatchSettings>();
        ChallengeGroup grip = GameObject.Find("Grip").GetComponent<ChallengeGroup>();
        settings.Override = grip;
        // The debug flag is on only around ShowNextChallenge, so the override applies to that one
        // pick.
        settings.DebugOverride = true;
        JudoControl.instance.ShowNextChallenge();
        settings.DebugOverride = false;
        Assert.Same(grip, JudoControl.instance.currentChallengeGroup);
        Assert.Equal(2, grip.challenges.Count);

        Swipe(grip.challenges[0]);
        Assert.True(grip.challenges[0].IsCompletelyFinished());
        // One of the two challenges finished gives 0.5.
        Assert.Equal(0.5f, grip.GetProgress(), 3);
        Assert.False(JudoControl.instance.IsCurrentChallengeComplete());
        // Treats "no score update yet" (-1) as 0.
        Assert.Equal(0f, lastScore < 0 ? 0f : lastScore);

        Swipe(grip.challenges[1]);
        Assert.Equal(10, lastScore);
        Assert.NotSame(grip, JudoControl.instance.currentChallengeGroup);
        Assert.False(grip.challenges[0].gameObject.activeSelf);
    }
}
