/*
 * Checks the results after race wins. A mouse first place must give coins, EXP, pet need levels, a
 * stat, an achievement and its popup, and a staged star and coin reveal. A frog first place must
 * count toward the mouse first-place stat without logging a FrogGame star event. A later mouse win
 * must still earn the first-mouse-win achievement.
 */
using System.Linq;
using JalmeDex;
using UnityEngine;
using Xunit;
using MT = MiniGameApp.MinigameType;

namespace Tests;

public class ResultsTests : EngineTest
{
    [Fact]
    public void FirstPlaceShowsFiveStarsAndGivesCoinsExpNeedsStatAndAchievement()
    {
        var race = new RaceScene(MT.Mouse);
        Player player = Shell.LoadPlayerAndScene(race.Name);
        PetData pet = player.currentPetData;
        race.Go();
        race.RunInto(race.Player, race.Finish, 39.5f);
        // Waits up to 300 frames for the post-game panel.
        Assert.True(EngineHost.StepUntil(() => race.Shell.Post.activeSelf, 300));
        Shell s = race.Shell;
        Assert.Equal(50, player.pendingCoinsToAdd);
        Assert.Equal(70, player.pendingExpToAdd);
        // The need levels are compared to three decimal places.
        Assert.Equal(0.85f, pet.funNeedPercentage, 3);
        Assert.Equal(0.70f, pet.hungerNeedPercentage, 3);
        Assert.Equal(0.70f, pet.hygieneNeedPercentage, 3);
        Assert.Equal(1, player.GetProfileData().statTracker.Get("mouseFirstPlace").intValue);
        Assert.True(Shell.Earned(AchievementType.MouseFirst1stPlace));
        Assert.Contains(EngineHost.Objects, o => o.name == "AchievementPopup(Clone)");
        Assert.Equal(5, Shell.LoggedStars("MouseGame"));
        Assert.True(s.Win.activeSelf && !s.Lose.activeSelf);
        Assert.True(s.Win.GetComponent<Animator>().GetBool("isWin"));
        // The reveal is timed. One star shows at 0.65 s, all five by 2.05 s, and the coin text
        // "50" by 3.15 s.
        EngineHost.RunSeconds(0.65f);
        Assert.Equal(1, s.Stars.Count(x => x.gameObject.activeSelf));
        EngineHost.RunSeconds(1.4f);
        Assert.Equal(5, s.Stars.Count(x => x.gameObject.activeSelf));
        EngineHost.RunSeconds(1.1f);
        Assert.Equal("50", s.Coin.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void FrogFirstPlaceCountsAsAMouseFirstPlaceWithoutAnEvent()
    {
        var race = new RaceScene(MT.Frog);
        Player player = Shell.LoadPlayerAndScene(race.Name);
        race.Go();
        race.RunInto(race.Player, race.Finish, 39.5f);
        Assert.Equal(5, race.Shell.ShownStars());
        Assert.Equal("1st", race.Shell.Rank.text);
        Assert.Equal(1, player.GetProfileData().statTracker.Get("mouseFirstPlace").intValue);
        // A null here means no star event was logged for the frog game.
        Assert.Null(Shell.LoggedStars("FrogGame"));
    }

    [Fact]
    public void AMouseWinAfterAFrogWinStillEarnsTheFirstMouseWin()
    {
        var frog = new RaceScene(MT.Frog);
        var mouse = new RaceScene(MT.Mouse);
        Shell.LoadPlayerAndScene(frog.Name);
        frog.Go();
        frog.RunInto(frog.Player, frog.Finish, 39.5f);
        Assert.Equal(5, frog.Shell.ShownStars());
        // The mouse race is loaded straight after the frog win. Two first places in total must
        // still earn MouseFirst1stPlace.
        EngineHost.LoadScene(mouse.Name);
        EngineHost.Step();
        mouse.Go();
        mouse.RunInto(mouse.Player, mouse.Finish, 39.5f);
        Assert.Equal(5, mouse.Shell.ShownStars());
        Assert.Equal(2, Shell.Player.GetProfileData().statTracker.Get("mouseFirstPlace").intValue);
        Assert.True(Shell.Earned(AchievementType.MouseFirst1stPlace));
    }
}
