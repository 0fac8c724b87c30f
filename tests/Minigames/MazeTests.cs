/*
 * Plays the maze minigame through the engine host. Open loads the player and the "MinigameMaze"
 * scene, clicks start and runs one frame. Each test then tilts the device or touches cheese, exits
 * and holes, and reads the game, the shell and the player profile. The first test walks nine
 * cheese-and-exit rounds, checking which level tier each score selects and the post-game rewards.
 * The second checks that a hole respawns the mouse and that the clock alone ends the game.
 */
using JalmeDex;
using MiniGameApp;
using UnityEngine;
using Xunit;

namespace Tests;

public class MazeTests : EngineTest
{
    MazeScene Open()
    {
        var m = new MazeScene();
        Shell.LoadPlayerAndScene("MinigameMaze");
        EngineHost.Click(m.Shell.StartButton);
        // One frame after the start click lets the game begin before a test tilts or touches
        // anything.
        EngineHost.Step();
        return m;
    }

    [Fact]
    public void TiltMovesCheeseScoresExitsChangeLevelByScoreAndTheNinthEndsIt()
    {
        MazeScene m = Open();
        EngineHost.SetAcceleration(new Vector3(0.5f, 0, 0));
        EngineHost.RunSeconds(0.5f);
        // Half a second of positive x tilt must carry the mouse to the right of x = -2.9.
        Assert.True(m.Mouse.transform.position.x > -2.9f);
        EngineHost.SetAcceleration(Vector3.zero);
        for (int cheese = 1; cheese <= 9; cheese++)
        {
            m.Touch("Cheese");
            Assert.Equal(cheese, m.Game.score);
            // The ninth cheese ends the game, so the loop stops before touching an exit. The exit
            // is expected to be gone afterwards.
            if (cheese == 9)
            {
                break;
            }
            m.Touch("Exit");
            // The score picks the next level's tier. Scores 1 and 2 give "Easy", 3 to 5 give
            // "Med", and 6 to 8 give "Hard"; a score of 4, for example, gives "Med".
            string tier = cheese < 3 ? "Easy" : cheese < 6 ? "Med" : "Hard";
            Assert.StartsWith(tier, m.Game.activeLevel.name);
            Assert.True(Vector3.Distance(m.Game.spawnPoint.position, m.Mouse.transform.position) < 0.1f);
            Assert.Equal(m.Game.activeLevel.transform.position.x, m.Shell.Camera.transform.position.x);
        }
        Assert.Equal(MiniGameScene.MiniGameState.postGame, m.Shell.Scene.state);
        Assert.Null(GameObject.Find("Exit"));
        Assert.Equal("9", m.Shell.Rank.text);
        Assert.Equal(5, m.Shell.ShownStars());
        Assert.Equal(70, Shell.Player.pendingExpToAdd);
        Assert.Equal(9, Shell.Player.GetProfileData().statTracker.Get("maze25Cheese").intValue);
        Assert.True(Shell.Earned(AchievementType.MazeNoDeath));
        // The clock stopped with the last cheese: it does not end the game again.
        EngineHost.FrameDelta = 0.5f;
        // 91 s of half-second frames outlasts the 1:30 clock the game starts with.
        EngineHost.RunSeconds(91);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void HoleDropsAndRespawnsTheMouseAndTheTimerEndsTheGame()
    {
        MazeScene m = Open();
        Assert.Equal("1:30", m.Clock.text);
        // Touching the hole disables the mouse. Within 0.3 s it comes back at the level's
        // Hazard_Spawn child with unit scale.
        EngineHost.BeginContact2D(m.Mouse.GetComponent<Collider2D>(), m.Hole);
        EngineHost.Step();
        Assert.False(m.Mouse.enabled);
        EngineHost.RunSeconds(0.3f);
        Assert.True(m.Mouse.enabled);
        Assert.True(Vector3.Distance(m.Game.activeLevel.transform.FindChild("Hazard_Spawn").position, m.Mouse.transform.position) < 0.1f);
        Assert.Equal(Vector3.one, m.Mouse.transform.localScale);
        EngineHost.FrameDelta = 0.5f;
        // 180 half-second frames run out the 1:30 clock. With no cheese that ends in one star, and
        // the drop costs MazeNoDeath.
        EngineHost.RunSeconds(90);
        Assert.Equal(MiniGameScene.MiniGameState.postGame, m.Shell.Scene.state);
        Assert.Equal(1, m.Shell.ShownStars());
        Assert.False(Shell.Earned(AchievementType.MazeNoDeath));
        Assert.Equal(1, Shell.Player.GetProfileData().statTracker.Get("mazePlayAmount").intValue);
    }
}
