/*
 * Runs the race minigames for the mouse, dog and frog types through RaceScene. Race builds the
 * scene object for a type and loads it with the player. Tests either click start and let the
 * countdown run, or call Go, then place racers on triggers with RunInto. They read speeds,
 * animator flags, sound counts, rankings and results. The last test reads the private static
 * SetStartRace delegate by reflection to check the handlers left behind after retries.
 */
using System;
using System.Linq;
using System.Reflection;
using MiniGameApp;
using UnityEngine;
using Xunit;
using MT = MiniGameApp.MinigameType;

namespace Tests;

public class RaceTests : EngineTest
{
    RaceScene Race(MT type = MT.Mouse)
    {
        var race = new RaceScene(type);
        Shell.LoadPlayerAndScene(race.Name);
        return race;
    }

    /// <summary>
    /// Two frames pass before the read so a contact or click just made has changed the body. Each
    /// call advances game time.
    /// </summary>
    static float Speed(RacerMovement r)
    {
        EngineHost.Step(2);
        return r.GetComponent<Rigidbody2D>().velocity.x;
    }

    [Fact]
    public void RaceCountsDownRanksArrivalsInOrderAndEndsInResults()
    {
        RaceScene race = Race();
        race.Runners[1].moveSpeed = race.Runners[2].moveSpeed = 6;
        EngineHost.Click(race.Shell.StartButton);
        // Three seconds into the countdown the racers are still held. By 3.5 s they can move,
        // after three count sounds and one "go".
        EngineHost.RunSeconds(3);
        Assert.False(race.Player.isAllowMove);
        EngineHost.RunSeconds(0.5f);
        Assert.True(race.Player.isAllowMove && race.Runners[1].isAllowMove);
        Assert.Equal(3, Shell.Sounds("321count"));
        Assert.Equal(1, Shell.Sounds("go"));
        // The order of the RunInto calls sets the rankings. The race does not end while the player
        // has yet to arrive.
        race.RunInto(race.Runners[1], race.Finish, 39.5f);
        race.RunInto(race.Runners[2], race.Finish, 39.5f);
        Assert.False(race.Game.hasEnded);
        race.RunInto(race.Player, race.Finish, 39.5f);
        Assert.Equal(new[] { race.Runners[1].gameObject, race.Runners[2].gameObject, race.Player.gameObject }, race.Game.Rankings);
        Assert.True(race.Game.FinishUI.activeSelf);
        // 3.1 s after the player finishes, the third ranking entry and the results are up. A "3rd"
        // place logs 3 stars for MouseGame.
        EngineHost.RunSeconds(3.1f);
        Assert.True(race.Game.RankingsUI[2].activeSelf);
        Assert.Equal(MiniGameScene.MiniGameState.postGame, race.Shell.Scene.state);
        Assert.Equal("3rd", race.Shell.Rank.text);
        Assert.Equal(3, Shell.LoggedStars("MouseGame"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void JumpButtonJumpsOnceFromTheGroundAndOnceInTheAir()
    {
        RaceScene race = Race();
        race.Go();
        // The first click leaves the ground. The second click is the double jump, so the third
        // click in the air adds no sound.
        EngineHost.Click(race.Jump);
        EngineHost.Step(2);
        Assert.True(race.Player.GetComponent<Rigidbody2D>().velocity.y > 0);
        EngineHost.Click(race.Jump);
        EngineHost.Click(race.Jump);
        Assert.Equal(2, Shell.Sounds("mouse_jump"));
        Assert.True(race.Player.GetComponentInChildren<Animator>().GetBool("isDoubleJump"));
        // It lands (the host's ground contact): the jump is back.
        race.Player.transform.position = new Vector3(race.Player.transform.position.x, 0, 0);
        race.Player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        EngineHost.Step();
        // After landing the jump is available again, so this click makes the third jump sound.
        EngineHost.Click(race.Jump);
        Assert.Equal(3, Shell.Sounds("mouse_jump"));
    }

    [Fact]
    public void MudSlowsAndButtonMashingSpeedsUpUntilTheMudIsLeft()
    {
        RaceScene race = Race();
        race.Go();
        // In the mud at x 13 the speed is 2. Two clicks raise it to 4 without lifting the runner,
        // and leaving the mud restores 5.
        race.RunInto(race.Player, race.Mud, 13);
        Assert.Equal(2, Speed(race.Player));
        Assert.True(race.ButtonMash.activeSelf);
        EngineHost.Click(race.Jump);
        EngineHost.Click(race.Jump);
        Assert.Equal(4, Speed(race.Player));
        Assert.Equal(0, race.Player.GetComponent<Rigidbody2D>().velocity.y);
        EngineHost.EndContact2D(race.Player.GetComponent<Collider2D>(), race.Mud);
        Assert.Equal(5, Speed(race.Player));
        Assert.False(race.ButtonMash.activeSelf);
    }

    [Fact]
    public void HurdleOfTheRunnersLaneKnocksItDown()
    {
        RaceScene race = Race();
        race.Go();
        // Touching hurdle 1 first adds no hit. Only running into hurdle 0 at x 7.5 gives the
        // single hurdle_hit sound.
        EngineHost.BeginContact2D(race.Player.GetComponent<Collider2D>(), race.Hurdles[1]);
        race.RunInto(race.Player, race.Hurdles[0], 7.5f);
        Assert.Equal(1, Shell.Sounds("hurdle_hit"));
        Assert.True(race.Hurdles[0].GetComponent<Animator>().GetBool("isHit"));
        Animator runner = race.Player.GetComponentInChildren<Animator>();
        Assert.True(runner.GetBool("isHit"));
        Assert.Contains(EngineHost.Objects, o => o.name == "Fx(Clone)");
        // Once the runner's animator is in the "hit" state, the speed drops to 1.
        EngineHost.SetAnimatorState(runner, "hit");
        Assert.Equal(1, Speed(race.Player));
    }

    [Fact]
    public void CheeseBoostsForItsTimeAndEndsTheMud()
    {
        RaceScene race = Race();
        race.Go();
        race.RunInto(race.Player, race.Mud, 13);
        // Cheese at x 14 taken inside the mud clears the slow state. It gives speed 8 for about a
        // second, then back to 5.
        race.RunInto(race.Player, race.Cheese, 14);
        Assert.Null(GameObject.Find("Cheese"));
        Assert.False(race.Player.isSlow);
        Assert.Equal(8, Speed(race.Player));
        EngineHost.RunSeconds(1.1f);
        Assert.Equal(5, Speed(race.Player));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SummonPickupBoostsTheLeaderElsePutsAHurdleBeforeTheRunnerAhead(bool leading)
    {
        RaceScene race = Race();
        if (!leading)
        {
            // With both computer runners at speed 6, the player does not lead when it reaches the
            // summon pickup.
            race.Runners[1].moveSpeed = race.Runners[2].moveSpeed = 6;
        }
        race.Go();
        race.RunInto(race.Player, race.Summon, 21.75f);
        Assert.Equal(leading, race.Player.isBoost);
        GameObject summoned = GameObject.Find("SummonedHurdle2(Clone)");
        Assert.Equal(leading, summoned == null);
        if (!leading)
        {
            // The summoned hurdle must land 9.5 to 10 units ahead of runner 2.
            Assert.InRange(summoned.transform.position.x - race.Runners[2].transform.position.x, 9.5f, 10);
        }
    }

    [Theory]
    [InlineData(1f, true)]
    [InlineData(0f, false)]
    public void ComputerRunnerJumpsItsHurdleByChance(float skill, bool jumps)
    {
        // A skill of 1 must always make runner 1 jump its hurdle, and a skill of 0 never. The
        // vertical velocity is read once the runner reaches x 7.
        var race = new RaceScene(MT.Mouse) { AiSkill = skill };
        Shell.LoadPlayerAndScene(race.Name);
        race.Go();
        EngineHost.StepUntil(() => race.Runners[1].transform.position.x >= 7);
        Assert.Equal(jumps, race.Runners[1].GetComponent<Rigidbody2D>().velocity.y > 0);
    }

    [Fact]
    public void DogRaceTimerTakesStarsAwayAndBonesBoostForGood()
    {
        RaceScene race = Race(MT.Dog);
        race.Go();
        Assert.Equal("0:30", race.Timer.text.text);
        // The dog hurdle at x 10.75 must fade the top bar to alpha 0 within a second.
        race.RunInto(race.Player, race.DogHurdle, 10.75f);
        EngineHost.RunSeconds(1);
        Assert.Equal(0, race.TopBar.GetComponent<SpriteRenderer>().color.a);
        // A bone at x 17.75 lifts the speed to 6, and it stays there through the finish.
        race.RunInto(race.Player, race.Bone, 17.75f);
        Assert.Equal(6, Speed(race.Player));
        race.RunInto(race.Player, race.Finish, 39.5f);
        Assert.Equal(3, race.Timer.numStars);
        // 5.1 s after finishing, the rank shows the time as "0:08", with 3 stars and 10 pending
        // coins.
        EngineHost.RunSeconds(5.1f);
        Assert.Equal("0:08", race.Shell.Rank.text);
        Assert.Equal(3, race.Shell.Stars.Count(s => s.gameObject.activeSelf));
        Assert.Equal(10, JalmeDex.AppMain.GetAppMainInstance().player.pendingCoinsToAdd);
    }

    [Fact]
    public void ResetDogBoostIsNotBroughtBackByTheNextBone()
    {
        RaceScene race = Race(MT.Dog);
        race.Go();
        var dog = (DogRacer)race.Player;
        // After a reset, one bone must still give speed 6 and nothing above it.
        dog.AddPermanentBoost();
        dog.ResetPermanentBoost();
        race.RunInto(race.Player, race.Bone, 17.75f);
        Assert.Equal(6, dog.moveSpeed);
    }

    [Fact]
    public void PauseInTheCountDownDoesNotStartTheRaceTimer()
    {
        RaceScene race = Race(MT.Dog);
        EngineHost.Click(race.Shell.StartButton);
        EngineHost.RunSeconds(1);
        // Pausing and resuming one second into the countdown must leave the race unstarted and the
        // dog clock at 0:30 a second later.
        EngineHost.Click(race.Shell.Pause);
        EngineHost.Click(race.Shell.Resume);
        EngineHost.RunSeconds(1);
        Assert.False(race.Game.hasStarted);
        Assert.Equal("0:30", race.Timer.text.text);
    }

    [Fact]
    public void RaceTimerHandlersDoNotPileUpAcrossRetries()
    {
        RaceScene race = Race(MT.Dog);
        // Each round starts, pauses, retries and follows the reload.
        for (int i = 0; i < 2; i++)
        {
            EngineHost.Click(race.Shell.StartButton);
            EngineHost.Click(race.Shell.Pause);
            EngineHost.Click(race.Shell.Retry);
            Shell.FollowLoading(race.Name);
        }
        var start = (Delegate)typeof(RaceGameController).GetField("SetStartRace", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // No handler may target a destroyed Unity object. Unity's == null is true for destroyed
        // objects.
        Assert.DoesNotContain(start.GetInvocationList(), h => h.Target is UnityEngine.Object o && o == null);
    }
}
