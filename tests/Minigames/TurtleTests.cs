/*
 * Plays the turtle minigame. Open loads "MinigameTurtle", clicks start and runs a frame. Reach
 * steps up to 600 frames until the turtle is within 0.5 below a collider, then touches it. Tests
 * steer by tilt and score items and checkpoints up to the goal. They also hit a rock, dive with a
 * touch, ride rapids, leave a wall mid-dive, and let the 70 s timer end the game.
 */
using JalmeDex;
using MiniGameApp;
using UnityEngine;
using Xunit;

namespace Tests;

public class TurtleTests : EngineTest
{
    TurtleScene Open()
    {
        var t = new TurtleScene();
        Shell.LoadPlayerAndScene("MinigameTurtle");
        EngineHost.Click(t.Shell.StartButton);
        EngineHost.Step();
        return t;
    }

    static void Reach(TurtleScene t, Collider2D c)
    {
        // The touch only happens after the turtle has swum up to the collider, so the score
        // changes in course order.
        Assert.True(EngineHost.StepUntil(() => t.Turtle.transform.position.y >= c.transform.position.y - 0.5f, 600));
        t.Touch(c);
    }

    [Fact]
    public void TiltSteersAndCheckpointsAndItemsScoreToAWin()
    {
        TurtleScene t = Open();
        // Started level, so the screen is LandscapeLeft, where its right side down reads y < 0.
        EngineHost.SetAcceleration(new Vector3(0, -0.3f, 0));
        EngineHost.RunSeconds(0.3f);
        Assert.True(t.Turtle.transform.position.x > 0.1f);
        Reach(t, t.ShellItem);
        // A shell item is worth 1, and the checkpoint adds 1 more.
        Assert.Equal(1, t.Game.Score);
        Reach(t, t.Check);
        Assert.Equal(2, t.Game.Score);
        Reach(t, t.Goal);
        Assert.True(t.Banner.activeSelf && t.Game.isWinner && !t.Turtle.isControllable);
        EngineHost.RunSeconds(1.1f);
        Assert.Equal(MiniGameScene.MiniGameState.postGame, t.Shell.Scene.state);
        // The win shows "11m", 3 stars and 10 coins. TurtleFirstPlay is earned but not
        // TurtleAvoidObstacles.
        Assert.Equal("11m", t.Shell.Rank.text);
        Assert.Equal(3, t.Shell.ShownStars());
        Assert.Equal(10, Shell.Player.pendingCoinsToAdd);
        Assert.True(Shell.Earned(AchievementType.TurtleFirstPlay));
        Assert.False(Shell.Earned(AchievementType.TurtleAvoidObstacles));
        Assert.Equal(3, Shell.LoggedStars("TurtleGame"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RockKnocksBackDiveSkipsItemsAndRapidsSpeedUp()
    {
        TurtleScene t = Open();
        // The rock counts one hit and takes control away until the contact ends and half a second
        // passes.
        t.Touch(t.Rock);
        Assert.True(t.Turtle.isHit && !t.Turtle.isControllable);
        Assert.Equal(1, t.Turtle.hitCount);
        EngineHost.EndContact2D(t.Turtle.GetComponent<Collider2D>(), t.Rock);
        EngineHost.RunSeconds(0.5f);
        Assert.True(!t.Turtle.isHit && t.Turtle.isControllable);

        // A touch begun and ended at (640, 200) starts a dive. Items touched while sinking do not
        // score, and the turtle surfaces within 300 frames.
        EngineHost.TouchBegin(0, new Vector2(640, 200));
        EngineHost.Step();
        EngineHost.TouchEnd(0);
        EngineHost.Step(2);
        Assert.True(t.Turtle.isSink);
        t.Touch(t.ShellItem);
        Assert.Equal(0, t.Game.Score);
        Assert.True(EngineHost.StepUntil(() => !t.Turtle.isSink, 300));

        // The score goes from 0 to 5, so with the shell worth 1 the pearl adds 4.
        t.Touch(t.Pearl);
        t.Touch(t.ShellItem);
        Assert.Equal(5, t.Game.Score);
        // Rapids raise the vertical speed to 9 to 10 within a second. After leaving them it
        // settles at 5 to 5.5.
        t.Touch(t.Rapids);
        EngineHost.RunSeconds(1);
        Assert.InRange(t.Turtle.GetComponent<CharacterController2D>().velocity.y, 9, 10);
        EngineHost.EndContact2D(t.Turtle.GetComponent<Collider2D>(), t.Rapids);
        EngineHost.RunSeconds(1);
        Assert.InRange(t.Turtle.GetComponent<CharacterController2D>().velocity.y, 5, 5.5f);
    }

    [Fact]
    public void LeavingAWallMidDiveKeepsTheDiveSpeed()
    {
        TurtleScene t = Open();
        // The wall is a bare new box collider. Contact with it begins before the dive and ends
        // while the turtle sinks.
        Collider2D turtle = t.Turtle.GetComponent<Collider2D>(), wall = new GameObject("Wall").AddComponent<BoxCollider2D>();
        EngineHost.BeginContact2D(turtle, wall);
        EngineHost.TouchBegin(0, new Vector2(640, 200));
        EngineHost.Step();
        EngineHost.TouchEnd(0);
        EngineHost.Step(2);
        EngineHost.EndContact2D(turtle, wall);
        EngineHost.RunSeconds(1);
        Assert.True(t.Turtle.isSink);
        Assert.InRange(t.Turtle.GetComponent<CharacterController2D>().velocity.y, 9, 10);
    }

    /// <summary>The timer ends a game still running as a loss, and leaves a won game won.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TimerEndsTheGameOnceAsALoss(bool won)
    {
        TurtleScene t = Open();
        if (won)
        {
            t.Touch(t.Goal);
        }
        // A frame a little over each 0.1 s tick of the 70 s timer.
        EngineHost.FrameDelta = 0.11f;
        // 720 frames of 0.11 s make 79.2 s, past the 70 s timer.
        EngineHost.Step(720);
        Assert.Equal(won, t.Game.isWinner);
        // A timed-out game must end with one hit counted, and a won game with none.
        Assert.Equal(won ? 0 : 1, t.Turtle.hitCount);
        // Exactly one results event means the timer ended the game only once.
        Assert.Single(SOLNONORAnalytics.SOLNONORAnalyticsClass.Events, e => e.Name == "MinigameResults");
        Assert.Equal(MiniGameScene.MiniGameState.postGame, t.Shell.Scene.state);
    }
}
