using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The Segway level (level 4) started directly, as `--level 4` does, and ridden through the game's own code.
public class SegwayTests : GameTest
{
    const float Frame = 1f / 30f;
    /// <summary>
    /// -1 means no event has arrived yet.
    /// </summary>
    float score = -1;
    float timeBar = -1;
    float ridden;
    /// <summary>
    /// Latched: stays true once the clock has started.
    /// </summary>
    bool clockRuns;

    public SegwayTests()
    {
        SystemInfo.supportsAccelerometer = false;
        StartLevel(4);
        EventController.Instance.OnUpdateScore += value => score = value;
        EventController.Instance.OnUpdateOMeter += value => timeBar = value;
    }

    static Transform Segway { get { return SegwayControl.Instance.SegwayParent; } }

    /// <summary>
    /// The highest arc ID present. Max throws if there are no arcs.
    /// </summary>
    static int LastArc { get { return UnityEngine.Object.FindObjectsOfType<Arc>().Max(a => a.arcID); } }

    // Frames of play. Tutorial messages are dismissed as they come; a steering rider heads for the checkpoint
    // after the nearest one. The path ridden from the first arc on is summed up.
    void Ride(float seconds, bool steer = false, Func<bool> until = null)
    {
        // `until` is checked before each frame, so the ride stops as soon as it holds.
        for (int i = 0; i < (int)Math.Ceiling(seconds / Frame - 0.001) && (until == null || !until()); i++)
        {
            DismissTutorials();
            if (steer)
            {
                TrackCheckpoint current = CheckpointControl.instance.GetCurrentCheckpoint(Segway.position);
                // With no next checkpoint the rider heads for the current one.
                TrackCheckpoint next = CheckpointControl.instance.GetNextCheckpoint(current.globalIndex) ?? current;
                Vector3 to = next.transform.position - Segway.position;
                // The heading error wrapped into [-180, 180). For a target at 10° and a heading of
                // 350°: (10 - 350 + 540) % 360 - 180 = 20.
                float turn = ((Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg - Segway.eulerAngles.y + 540f) % 360f) - 180f;
                // Full steering from 20° off; proportional below that.
                Input.SetAxis("Horizontal", Mathf.Clamp(turn / 20f, -1f, 1f));
            }
            Vector3 before = Segway.position;
            Engine.Step(Frame);
            // The bar stays at 1 before the first arc and at -1 before any event, so a value
            // between 0 and 1 means the clock has started.
            clockRuns |= timeBar >= 0f && timeBar < 1f;
            if (clockRuns)
            {
                // Distance counts only once the clock runs, matching the points asserted below.
                ridden += Vector3.Distance(before, Segway.position);
            }
        }
    }

    // A track of straight tiles only, so the rider needs no steering.
    static void StraightTrack()
    {
        TrackControl track = UnityEngine.Object.FindObjectOfType<TrackControl>();
        // Only the first prefab is kept, so every new tile is that one.
        track.tilePrefabs = new[] { track.tilePrefabs[0] };
        track.MakeRandomTrack();
        // One frame lets the rebuilt track take effect.
        Engine.Step(Frame);
    }

    [Fact]
    public void KickStartedSegwayIsRiddenAlongTheTrackToItsScore()
    {
        Assert.Equal(GameState.GameInProgress, State);
        Assert.Equal(5, GameController.Instance.GetCurrentGameId());
        Assert.Equal(3, LastArc);

        // the rider goes at GO, and the clock stands until the first arc
        Input.SetAxis("Vertical", 1);
        Ride(1f);
        Assert.Equal(2f, Segway.position.z, 2);
        Ride(2.5f, true);
        Assert.InRange(Segway.position.z, 5f, 17f);
        Assert.Equal(1f, timeBar);
        Ride(15f, true);
        Assert.True(LastArc >= 6, "arcs up to " + LastArc);
        Assert.InRange(timeBar, 0.3f, 1f);
        Assert.True(score > 20, "score " + score);

        // standing still the time runs out, and the points are those of the distance ridden
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", 0);
        // Up to 30 s, but it stops the frame play ends.
        Ride(30f, false, () => State != GameState.GameInProgress);
        Assert.Equal(GameState.State_SG_Score, State);
        // The ended score is the float score cut to an int.
        Assert.Equal((int)score, GameController.Instance.GetEndedGameScore());
        // Points lie between 1/8 and 1/4 of the distance, ±1. For 200 units ridden, 24 to 51.
        Assert.InRange(score, ridden * 0.125f - 1f, ridden * 0.25f + 1f);
    }

    [Fact]
    public void PassingArcsStartsTheClockRefillsItAndAddsTiles()
    {
        StraightTrack();
        // The countdown passes before the throttle is opened.
        Ride(2.5f);
        Input.SetAxis("Vertical", 1);
        Ride(5f, false, () => LastArc == 4);
        Assert.InRange(Segway.position.z, 17f, 21f);
        Assert.Equal(5, GameObject.Find("Track").transform.childCount);

        // the clock runs from the first arc on
        Input.SetAxis("Vertical", 0);
        Ride(10f);
        Assert.InRange(timeBar, 0.55f, 0.65f);

        // an arc passed on the road refills the time and is a Perfect Ride
        Input.SetAxis("Vertical", 1);
        Ride(5f, false, () => LastArc == 5);
        // One more frame before the refill and the bonus text are read.
        Engine.Step(Frame);
        Assert.InRange(Segway.position.z, 37f, 41f);
        Assert.InRange(timeBar, 0.99f, 1f);
        Assert.Equal("Perfect Ride!", Text("GameCanvas/BonusText"));

        // the track stays three arcs ahead and drops the tiles far behind
        Ride(10f, false, () => LastArc == 9);
        Assert.Equal(9, LastArc);
        // With arcs up to 9, only seven tiles remain.
        Assert.Equal(7, GameObject.Find("Track").transform.childCount);
    }

    [Fact]
    public void ArcsOfTurnedTilesArePassedAcrossTheRoad()
    {
        // a right turn first, then straight tiles heading +x
        TrackControl track = UnityEngine.Object.FindObjectOfType<TrackControl>();
        // Tile order follows this array.
        track.tilePrefabs = new[] { track.tilePrefabs[2], track.tilePrefabs[0] };
        track.MakeRandomTrack();
        Input.SetAxis("Vertical", 1);
        Ride(10f, true, () => LastArc == 4);
        Assert.InRange(Segway.position.x, 8f, 11f);
        Ride(10f, true, () => LastArc == 5);
        Engine.Step(Frame);
        Assert.InRange(Segway.position.x, 28f, 31f);
        Assert.InRange(timeBar, 0.99f, 1f);
        Assert.Equal("Perfect Ride!", Text("GameCanvas/BonusText"));
    }

    [Fact]
    public void RidingBackAlongTheCheckpointsIsTheWrongWayAndScoresNothing()
    {
        StraightTrack();
        Ride(2.5f);
        Input.SetAxis("Vertical", 1);
        Ride(5f, false, () => Segway.position.z > 33f);
        Assert.Null(Text("GameCanvas/FlashingText"));

        Input.SetAxis("Vertical", -1);
        Ride(5f, false, () => Text("GameCanvas/FlashingText") != null);
        Assert.Equal("Wrong way!", Text("GameCanvas/FlashingText"));
        Assert.True(SegwayControl.Instance.segwayPlayerController.goingWrongWay);
        float points = score;
        Ride(0.5f);
        // Riding the wrong way adds no points.
        Assert.Equal(points, score);

        // heading on past the last checkpoint reached clears it
        Input.SetAxis("Vertical", 1);
        Ride(5f, false, () => Text("GameCanvas/FlashingText") == null);
        Assert.False(SegwayControl.Instance.segwayPlayerController.goingWrongWay);
        Ride(1f);
        Assert.True(score > points);
    }
}
