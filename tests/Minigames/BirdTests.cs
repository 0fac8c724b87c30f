/*
 * Plays the bird minigame, in which the keet sings a growing run of arrow directions and the
 * player swipes them back. Open loads the player and the scene and presses Start. Listen waits for
 * the player's turn and returns the newest directions sung.
 */
using System.Linq;
using MiniGameApp;
using UnityEngine;
using Xunit;

namespace Tests;

public class BirdTests : EngineTest
{
    BirdScene Open()
    {
        var b = new BirdScene();
        Shell.LoadPlayerAndScene("MinigameBird");
        EngineHost.Click(b.Shell.StartButton);
        return b;
    }

    /// <summary>Waits for the player's turn, then swipes back the keet's last round (the last n arrows it sang).</summary>
    static DirectionType[] Listen(BirdScene b, int n)
    {
        EngineHost.StepUntil(() => b.Bubble.text != "Your turn!", 3000);
        Assert.True(b.WaitTurn());
        // Sung() keeps all directions sung so far. With 3 sung and n = 2, skipping 3 - 2 = 1
        // leaves the last two.
        return b.Sung().Skip(b.Sung().Count - n).ToArray();
    }

    [Fact]
    public void EachRoundSingsOneMoreAndTheFirstWrongSwipeEndsTheGame()
    {
        BirdScene b = Open();
        DirectionType[] round1 = Listen(b, 1);
        Assert.Single(b.Sung());
        BirdScene.Swipe(round1[0]);
        DirectionType[] round2 = Listen(b, 2);
        // Round two adds two more arrows to the one from round one, making 3 in total, and its
        // first arrow repeats round one's.
        Assert.Equal(3, b.Sung().Count);
        Assert.Equal(round1[0], round2[0]);
        foreach (DirectionType d in round2)
        {
            BirdScene.Swipe(d);
        }
        DirectionType[] round3 = Listen(b, 3);
        Assert.Equal(round2, round3.Take(2));
        // Choosing down when the first arrow is up, and up otherwise, always gives a wrong swipe.
        BirdScene.Swipe(round3[0] == DirectionType.up ? DirectionType.down : DirectionType.up);
        Assert.True(EngineHost.StepUntil(() => b.Shell.Scene.state == MiniGameScene.MiniGameState.postGame, 300));
        // Two cleared rounds give a score of 2, two stars, 5 pending experience and a lose panel.
        Assert.Equal(2, b.Game.score);
        Assert.Equal("2", b.Shell.Rank.text);
        Assert.Equal(2, b.Shell.ShownStars());
        Assert.True(b.Shell.Lose.activeSelf);
        Assert.Equal(5, Shell.Player.pendingExpToAdd);
        Assert.Equal(2, Shell.LoggedStars("BirdGame"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TapsAndSwipesDuringAPauseAreNoAnswer()
    {
        BirdScene b = Open();
        DirectionType[] round1 = Listen(b, 1);
        // A plain tap in mid-screen is not a swipe and adds no arrow.
        EngineHost.TouchBegin(0, new Vector2(640, 360));
        EngineHost.Step();
        EngineHost.TouchEnd(0);
        EngineHost.Step(3);
        EngineHost.Click(b.Shell.Pause);
        BirdScene.Swipe(round1[0] == DirectionType.up ? DirectionType.down : DirectionType.up);
        EngineHost.Click(b.Shell.Resume);
        // The swipe made while paused left ArrowCount at 0. The correct swipe after resuming
        // counts 1.
        Assert.Equal(0, b.Game.ArrowCount);
        BirdScene.Swipe(round1[0]);
        Assert.Equal(1, b.Game.ArrowCount);
        Listen(b, 2);
        Assert.Equal(1, b.Game.score);
    }
}
