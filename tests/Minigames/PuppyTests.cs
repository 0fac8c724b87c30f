/*
 * Plays the puppy food-memory minigame loaded as "MinigameJumble" through PuppyScene. Watch waits
 * for the puppy's thought bubble and turns the thought sprite's index in the food art into a
 * FoodType. It then waits until input is enabled with every dome fully opaque and returns the one
 * food of that type. The tests tap the right food five times to win, or tap during the swap and
 * then a wrong food to lose.
 */
using System;
using System.Linq;
using MiniGameApp;
using MiniGameApp.Puppy;
using UnityEngine;
using Xunit;

namespace Tests;

public class PuppyTests : EngineTest
{
    PuppyScene Open()
    {
        var p = new PuppyScene();
        Shell.LoadPlayerAndScene("MinigameJumble");
        // The frame length is set before the start click, so each step is 50 ms. Watch's limit of
        // 200 steps is about 10 s and its limit of 2000 steps about 100 s.
        EngineHost.FrameDelta = 0.05f;
        EngineHost.Click(p.Shell.StartButton);
        return p;
    }

    /// <summary>Watches the puppy's thought, then the covers close and swap until the foods can be picked; returns
    /// the food it thought of.</summary>
    static FoodObject Watch(PuppyScene p, Action whileSwapping = null)
    {
        Assert.True(EngineHost.StepUntil(() => p.Thought.gameObject.activeInHierarchy, 200));
        // The sprite's position in FoodArt is the food type's value: a sprite at index 2 gives
        // type 2.
        var wanted = (JumbleGameController.FoodType)Array.IndexOf(p.FoodArt, p.Thought.sprite);
        if (whileSwapping != null)
        {
            // Four seconds after the thought shows, the callback runs while the covers are still
            // moving.
            EngineHost.RunSeconds(4);
            whileSwapping();
        }
        Assert.True(EngineHost.StepUntil(() => p.Game.isEnableInput, 2000));
        Assert.All(p.Foods(), f => Assert.Equal(1, f.transform.FindChild("dome").GetComponent<SpriteRenderer>().color.a));
        // Single fails unless exactly one shown food has the wanted type.
        return p.Foods().Single(f => f.foodType == wanted);
    }

    [Fact]
    public void FiveRightPicksWinAndEachRoundHasOneMoreFood()
    {
        PuppyScene p = Open();
        for (int round = 0; round < 5; round++)
        {
            FoodObject right = Watch(p);
            // Each round shows one more food: round 0 shows 2 foods and round 4 shows 6.
            Assert.Equal(round + 2, p.Foods().Length);
            p.Tap(right);
            // 1.1 s lets the pick settle before the score is read.
            EngineHost.RunSeconds(1.1f);
            Assert.Equal(round + 1, p.Game.Score);
        }
        Assert.True(EngineHost.StepUntil(() => p.Shell.Scene.state == MiniGameScene.MiniGameState.postGame, 100));
        Assert.Equal("5", p.Shell.Rank.text);
        Assert.Equal(5, p.Shell.ShownStars());
        Assert.True(p.Shell.Win.activeSelf);
        Assert.Equal(50, Shell.Player.pendingCoinsToAdd);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TapsWhileSwappingAreIgnoredAndAWrongPickEndsTheGame()
    {
        PuppyScene p = Open();
        FoodObject right = Watch(p, () =>
        {
            p.Tap(p.Foods()[0]);
            EngineHost.RunSeconds(1.1f);
            // A dome still at local y 0 means the tap during the swap did not lift it.
            Assert.Equal(0, p.Foods()[0].transform.FindChild("dome").localPosition.y);
        });
        // Any food other than the wanted one counts as a wrong pick.
        p.Tap(p.Foods().First(f => f != right));
        Assert.True(EngineHost.StepUntil(() => p.Shell.Scene.state == MiniGameScene.MiniGameState.postGame, 100));
        Assert.Equal(0, p.Game.Score);
        Assert.Equal(0, p.Shell.ShownStars());
        Assert.True(p.Shell.Lose.activeSelf);
        Assert.Equal(0, Shell.Player.pendingCoinsToAdd);
    }
}
