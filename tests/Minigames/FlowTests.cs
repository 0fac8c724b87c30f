/*
 * Checks the shared minigame shell: which panels show in each state, what pause freezes, when
 * leaving the app pauses, and where Retry, Help and Home lead. Scene wrappers are created before
 * Shell.LoadPlayerAndScene. The lambdas that Open returns read Shell only when called, after
 * loading. Open picks the wrapper and scene name for a minigame type.
 */
using System;
using MiniGameApp;
using UnityEngine;
using Xunit;
using MT = MiniGameApp.MinigameType;
using State = MiniGameApp.MiniGameScene.MiniGameState;

namespace Tests;

public class FlowTests : EngineTest
{
    [Fact]
    public void PanelsFollowTheStatesAndPauseFreezesTheListeners()
    {
        var race = new RaceScene(MT.Mouse);
        Shell.LoadPlayerAndScene(race.Name);
        Shell s = race.Shell;
        Assert.True(s.Pre.activeSelf && !s.GameUI.activeSelf && !s.Post.activeSelf);
        EngineHost.Click(s.StartButton);
        // One second after Start the state is Game, and the pre-game panel has given way to the
        // game UI.
        EngineHost.RunSeconds(1);
        Assert.Equal(State.Game, s.Scene.state);
        Assert.True(!s.Pre.activeSelf && s.GameUI.activeSelf);

        EngineHost.Click(s.Pause);
        Assert.True(s.Scene.IsPause && s.Settings.activeSelf);
        // Pausing sets the crowd, mud overlay, player and button-mash animators to speed 0.
        Assert.Equal(0, GameObject.Find("Crowd").GetComponent<Animator>().speed);
        Assert.Equal(0, GameObject.Find("MudOverlay").GetComponent<Animator>().speed);
        Assert.Equal(0, race.Player.GetComponentInChildren<Animator>().speed);
        Assert.Equal(0, race.ButtonMash.GetComponent<Animator>().speed);
        // Five paused seconds pass without the race starting.
        EngineHost.RunSeconds(5);
        Assert.False(race.Game.hasStarted);

        EngineHost.Click(s.Resume);
        Assert.False(s.Scene.IsPause || s.Settings.activeSelf);
        Assert.Equal(1, GameObject.Find("Crowd").GetComponent<Animator>().speed);
        Assert.True(EngineHost.StepUntil(() => race.Game.hasStarted, 200));
        race.RunInto(race.Player, race.Finish, 40);
        // About three seconds after the player reaches the finish, the game UI hides and the
        // post-game panel shows.
        EngineHost.RunSeconds(3.1f);
        Assert.True(!s.GameUI.activeSelf && s.Post.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LeavingTheAppPausesOnlyDuringPlay()
    {
        var race = new RaceScene(MT.Mouse);
        Shell.LoadPlayerAndScene(race.Name);
        // Before Start, a pause message leaves the game unpaused. After Start, a pause followed by
        // a resume still leaves it paused.
        EngineHost.SendToAll("OnApplicationPause", true);
        Assert.False(race.Shell.Scene.IsPause);
        EngineHost.Click(race.Shell.StartButton);
        EngineHost.SendToAll("OnApplicationPause", true);
        EngineHost.SendToAll("OnApplicationPause", false);
        Assert.True(race.Shell.Scene.IsPause);
    }

    /// <summary>Retry from the settings screen reloads the level, which starts at once.</summary>
    [Theory]
    [InlineData(MT.Mouse)]
    [InlineData(MT.Turtle)]
    [InlineData(MT.Bird)]
    [InlineData(MT.Maze)]
    [InlineData(MT.Puppy)]
    public void RetryReloadsTheLevelAndSkipsThePreGame(MT type)
    {
        Func<Shell> shell = Open(type, out string scene);
        Shell.LoadPlayerAndScene(scene);
        // The first scene instance is kept so the test can show that Retry builds a new one.
        MiniGameScene first = shell().Scene;
        EngineHost.Click(shell().StartButton);
        EngineHost.Step();
        EngineHost.Click(shell().Pause);
        // Frames longer than the fixed step: the new level's first frame has a FixedUpdate too.
        EngineHost.FrameDelta = 0.05f;
        EngineHost.Click(shell().Retry);
        Shell.FollowLoading(scene);
        Assert.NotSame(first, MiniGameScene.instance);
        Assert.Equal(State.Game, shell().Scene.state);
        // The reloaded level starts straight in Game, and the retry flag is cleared once it has
        // been used.
        Assert.False(MiniGameScene.isRetry);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void HomeGoesToPetCareAndHelpReloadsToThePreGame()
    {
        var race = new RaceScene(MT.Mouse);
        Shell.LoadPlayerAndScene(race.Name);
        EngineHost.Click(race.Shell.StartButton);
        EngineHost.Click(race.Shell.Pause);
        // Help reloads the level back to the pre-game state.
        EngineHost.Click(race.Shell.Help);
        Shell.FollowLoading(race.Name);
        Assert.Equal(State.preGame, race.Shell.Scene.state);
        EngineHost.Click(race.Shell.StartButton);
        EngineHost.Click(race.Shell.Pause);
        EngineHost.Click(race.Shell.Home);
        Shell.FollowLoading("PetCareScene");
        Assert.Equal("PetCareScene", Application.loadedLevelName);
    }

    [Fact]
    public void KittenRetryLeavesNoRetryForTheNextGame()
    {
        Shell kitten = null;
        // Registers the kitten scene with its controller's StartMiniGame wired to the shell. The
        // kitten variable is set only when the scene loads.
        EngineHost.RegisterScene("MinigameKitten", () =>
        {
            kitten = new Shell(MT.Kitten);
            kitten.Wire(kitten.Host.AddComponent<MiniGameApp.Kitten.KittenGameController>(), "StartMiniGame");
            kitten.Wake();
        });
        var race = new RaceScene(MT.Mouse);
        Shell.LoadPlayerAndScene("MinigameKitten");
        EngineHost.Click(kitten.StartButton);
        EngineHost.Click(kitten.Pause);
        EngineHost.Click(kitten.Retry);
        Shell.FollowLoading("MinigameKitten");
        EngineHost.Click(kitten.StartButton);
        EngineHost.Click(kitten.Pause);
        EngineHost.Click(kitten.Home);
        Shell.FollowLoading("PetCareScene");
        // After a kitten Retry and then Home, the race opens in preGame, so the retry did not
        // carry over.
        SceneHelper.ChangeSceneTo(race.Name);
        Shell.FollowLoading(race.Name);
        Assert.Equal(State.preGame, race.Shell.Scene.state);
    }

    static Func<Shell> Open(MT type, out string scene)
    {
        switch (type)
        {
            case MT.Turtle:
                var turtle = new TurtleScene();
                scene = "MinigameTurtle";
                return () => turtle.Shell;
            case MT.Bird:
                var bird = new BirdScene();
                scene = "MinigameBird";
                return () => bird.Shell;
            case MT.Maze:
                var maze = new MazeScene();
                scene = "MinigameMaze";
                return () => maze.Shell;
            case MT.Puppy:
                var puppy = new PuppyScene();
                scene = "MinigameJumble";
                return () => puppy.Shell;
            // Race-type minigames such as Mouse fall here, and the wrapper supplies its own scene
            // name.
            default:
                var race = new RaceScene(type);
                scene = race.Name;
                return () => race.Shell;
        }
    }
}
