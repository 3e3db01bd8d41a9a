using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Purikura level (level 5) started directly, as `--level 5` does, and played with the mouse through the game's own code.
public class PurikuraTests : GameTest
{
    const float Frame = 1f / 30f;
    /// <summary>
    /// -1 means no score event has come in yet.
    /// </summary>
    float lastScore = -1;

    public PurikuraTests()
    {
        Engine.Start(5);
        EventController.Instance.OnUpdateScore += score => lastScore = score;

        // the menu button snaps the face into the frame; the first stickers and their target come in
        Run(1f);
        Press("SnapButton");
        // This Run dismisses tutorials every frame, so the setup is not held by them.
        Run(5f);
    }

    // Frames; the tutorial messages that come up are dismissed with their OK button.
    static new void Run(float seconds)
    {
        // Subtracting 0.001 keeps float error from adding a frame. 1 s gives 30 frames and 1.5 s
        // gives 45, not 31 or 46.
        for (int i = 0; i < (int)Math.Ceiling(seconds / Frame - 0.001); i++)
        {
            DismissTutorials();
            Engine.Step(Frame);
        }
    }

    static void Press(string name)
    {
        // Only an active object counts, since inactive ones can share the name. First throws if
        // there is none.
        Engine.AllObjects().First(g => g.name == name && g.activeInHierarchy).GetComponent<Button>().Press();
    }

    static DropTarget Target()
    {
        // Single throws unless exactly one target is on screen.
        return UnityEngine.Object.FindObjectsOfType<DropTarget>().Single();
    }

    static Sticker[] TableStickers()
    {
        // Table stickers are neither thrown off nor locked onto a target.
        return UnityEngine.Object.FindObjectsOfType<Sticker>().Where(s => !s.thrownOff && !s.locked).ToArray();
    }

    // A sticker showing the target's outline, or one showing another.
    static Sticker StickerFor(DropTarget target, bool matching)
    {
        string outline = target.GetComponent<SpriteRenderer>().sprite.name;
        // Matching is by sprite name. First throws if no sticker fits.
        return TableStickers().First(s => (s.StickerImageRenderer.sprite.name == outline) == matching);
    }

    // Drags the sticker by a visible part of it so that its middle comes to the point; stickers that cover it are first dragged aside.
    static void Drag(Sticker sticker, Vector3 to)
    {
        int mask = 1 << LayerMask.NameToLayer("Sticker");
        // A 5×5 grid, 0.2 units apart, spanning ±0.4 around the sticker's middle. Index 12 is the
        // middle itself.
        Vector3[] grips = Enumerable.Range(0, 25).Select(i => sticker.transform.position + new Vector3(i % 5 - 2, i / 5 - 2, 0) * 0.2f).ToArray();
        // The loop repeats while every grip point hits some other sticker in front.
        while (!grips.Any(p => Physics2DExtension.LinecastFrontmost(p, mask).transform == sticker.transform))
        {
            // Dragging the sticker's middle takes whatever lies in front of it to the far side of
            // x = 0 and down one unit.
            MouseDrag(sticker.transform.position, new Vector3(sticker.transform.position.x > 0 ? -2.5f : 2.5f, -1f, 0));
            Run(1f);
            // Shifts the grid onto where the sticker is now, in case it moved.
            grips = grips.Select(p => p - grips[12] + sticker.transform.position).ToArray();
        }
        Vector3 grip = grips.First(p => Physics2DExtension.LinecastFrontmost(p, mask).transform == sticker.transform);
        // The drop point is offset by the grip's distance from the middle, so the middle lands on
        // `to`.
        MouseDrag(grip, to + grip - sticker.transform.position);
    }

    static void MouseDrag(Vector3 from, Vector3 to)
    {
        // Press, move and release each get their own frame, so the game sees each of them.
        Input.mousePosition = Camera.main.WorldToScreenPoint(from);
        Input.SetMouseButton(0, true);
        Engine.Step(Frame);
        Input.mousePosition = Camera.main.WorldToScreenPoint(to);
        Engine.Step(Frame);
        Input.SetMouseButton(0, false);
        Engine.Step(Frame);
    }

    [Fact]
    public void KickStartedPurikuraIsPlayedPhotoByPhotoToItsScore()
    {
        Assert.Equal(GameState.GameInProgress, GameController.Instance.GetCurrentGameState());
        Assert.Equal(2, GameController.Instance.GetCurrentGameId());
        Assert.True(GameObject.Find("Frame").activeSelf);
        Assert.Equal(3, TableStickers().Length);

        DropTarget target = Target();
        Sticker sticker = StickerFor(target, true);
        // The drop is off the target by (0.3, -0.2). The next line shows it snaps exactly onto it.
        Drag(sticker, target.transform.position + new Vector3(0.3f, -0.2f, 0));
        Assert.Equal(target.transform.position, sticker.transform.position);
        Assert.Equal(40, lastScore);

        // the finished photo throws its sticker off and deals the next one: four stickers on the table, one target
        Run(2f);
        Assert.Equal(4, TableStickers().Length);
        Assert.NotNull(Target());

        // the meter runs out into the score screen
        Run(20f);
        Assert.Equal(GameState.State_SG_Score, GameController.Instance.GetCurrentGameState());
        Assert.Equal(40, GameController.Instance.GetEndedGameScore());
        Assert.Equal(1, GameController.Instance.GetEndedGameBonusActions());
    }

    [Fact]
    public void StickerDroppedOnAnotherTargetFallsBackAndScoresNothing()
    {
        DropTarget target = Target();
        Sticker sticker = StickerFor(target, false);
        Drag(sticker, target.transform.position);

        Assert.False(sticker.locked);
        Assert.Equal(0, lastScore);
        Run(1.5f);
        Assert.True(target);
        // Falling back means ending more than 2 units below the target.
        Assert.True(sticker.transform.position.y < target.transform.position.y - 2f);
    }

    [Fact]
    public void PawComesOnlyWhereTheRollHitsFromTheThirdPhotoAndIsTappedAway()
    {
        PurakuriController game = PurakuriController.Instance;
        // photos are finished until a paw comes in: none in the first two
        int photo = 0;
        // Counts the finished photos, each filled with matching stickers, until a paw appears.
        for (; !UnityEngine.Object.FindObjectOfType<DisturbingPaw>(); photo++)
        {
            foreach (DropTarget target in UnityEngine.Object.FindObjectsOfType<DropTarget>())
                Drag(StickerFor(target, true), target.transform.position);
            Run(2f);
        }
        Assert.True(photo >= 2);

        // after its cooldown it covers the face; tapped away, it lets the photo finish and leaves with it for the next
        DisturbingPaw paw = UnityEngine.Object.FindObjectOfType<DisturbingPaw>();
        Vector3 face = GameObject.Find("Frame").transform.position;
        Run(game.initialBearPawCooldown);
        Assert.Equal(face, paw.transform.position);
        // Pressing and releasing on the face is a tap.
        MouseDrag(face, face);
        foreach (DropTarget target in UnityEngine.Object.FindObjectsOfType<DropTarget>())
            Drag(StickerFor(target, true), target.transform.position);
        Run(2f);
        // Test false once destroyed: the paw has left.
        Assert.False(paw);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<DropTarget>());
    }
}
