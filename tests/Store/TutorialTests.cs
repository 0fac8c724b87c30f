using System.Linq;
using JalmeDex;
using SOLNONORAnalytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Job 14, tutorials and help: pages advance and finish, the done flags saved, done ones hidden, help forcing
    /// them again, the appearance limiter, NewTutorial.</summary>
    public class TutorialTests : EngineTest
    {
        static Button Next(Component tutorial, string page)
        {
            return tutorial.transform.FindChild(page).FindChild("Next").GetComponent<Button>();
        }

        [Fact]
        public void ThePetCareTutorialPagesOnAndItsDoneFlagIsSaved()
        {
            PetCareHandles h = PetCareScene.Start();
            Assert.True(h.Tutorial.transform.FindChild("SecondTutorialPage").gameObject.activeSelf);
            Assert.True(h.UI.isTutorialActive);

            Assert.True(EngineHost.Click(Next(h.Tutorial.transform, "SecondTutorialPage")));
            Assert.False(h.Tutorial.transform.FindChild("SecondTutorialPage").gameObject.activeSelf);
            Assert.True(h.Tutorial.transform.FindChild("LastPage").gameObject.activeSelf);
            Assert.True(EngineHost.Click(Next(h.Tutorial.transform, "LastPage")));

            Assert.False(h.Tutorial.activeSelf);
            Assert.False(h.UI.isTutorialActive);
            Assert.True(ProfileSaverLoader.LoadProfileData(h.Profile.profileNumber).IsPetCareTutorialDone);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheStoreInventoryAndAchievementTutorialsShowUntilDone(bool done)
        {
            StoreHandles s = StoreScene.Start(p =>
            {
                p.IsPetCareTutorialDone = true;
                p.IsStoreTutorialDone = p.IsInventoryTutorialDone = p.IsAchievementTutorialDone = done;
            });
            GameObject inventoryTutorial = s.Inventory.tutorialObject, achievementTutorial = s.Achievements.tutorialObject;

            Assert.True(EngineHost.Click(s.StoreButton));
            EngineHost.Step();
            Assert.Equal(!done, s.ShopTutorial.gameObject.activeSelf);
            if (!done)
            {
                Assert.True(EngineHost.Click(s.ShopTutorial.skipButton));
                Assert.False(s.ShopTutorial.gameObject.activeSelf);
            }
            EngineHost.Click(s.FoodStore.transform.FindChild("Close").GetComponent<Button>());

            Assert.True(EngineHost.Click(s.InventoryButton));
            EngineHost.Step();
            Assert.Equal(!done, inventoryTutorial.activeSelf);
            if (!done)
            {
                Assert.True(EngineHost.Click(Next(inventoryTutorial.transform, "Page0")));
                Assert.True(EngineHost.Click(Next(inventoryTutorial.transform, "Page1")));
                Assert.False(inventoryTutorial.activeSelf);
            }
            EngineHost.Click(s.Inventory.backButtonRect.GetComponent<Button>());
            EngineHost.RunSeconds(0.6f);

            Assert.True(EngineHost.Click(s.AchievementsButton));
            EngineHost.Step();
            Assert.Equal(!done, achievementTutorial.activeSelf);
            if (!done)
            {
                Assert.True(EngineHost.Click(achievementTutorial.GetComponent<AchievementTutorial>().skipButton));
                Assert.False(achievementTutorial.activeSelf);
            }

            ProfileData saved = s.Saved;
            Assert.True(saved.IsStoreTutorialDone && saved.IsInventoryTutorialDone && saved.IsAchievementTutorialDone);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void HelpShowsThePetCareInventoryAndAchievementTutorialsAgain()
        {
            StoreHandles s = StoreScene.Start(p =>
            {
                p.IsPetCareTutorialDone = p.IsInventoryTutorialDone = p.IsAchievementTutorialDone = true;
                p.AddItem(new ItemData(StoreScene.Apple, 1, 10, 0, 0, 10), NeedType.HUNGER);
            });
            Assert.False(s.Care.Tutorial.activeSelf);

            Assert.True(EngineHost.Click(s.HelpButton));
            EngineHost.Step();
            Assert.Equal("PetCare", SOLNONORAnalyticsClass.Events.Last(e => e.Name == "TutorialOpened")["tutorial"]);
            LoadingScreen loading = Object.FindObjectOfType<LoadingScreen>();
            loading.OpenLoadingScene();
            Assert.True(EngineHost.StepUntil(() => PetCareManager.GetInstance() != null && !ReferenceEquals(PetCareManager.GetInstance(), s.Care.Manager), 600));
            loading.DestroyLoadingScreen();
            EngineHost.Step(2);

            s = StoreScene.Build(PetCareHandles.Find());
            // Forced, the pet-care tutorial shows its later variant although the profile has food.
            Assert.True(s.Care.Tutorial.activeSelf);
            Assert.True(s.Care.Tutorial.transform.FindChild("SecondTutorialPage").gameObject.activeSelf);
            Assert.False(PetCareTutorial.forceThisTutorial);
            EngineHost.Click(s.InventoryButton);
            Assert.True(s.Inventory.tutorialObject.activeSelf);
            Assert.False(InventoryTutorial.forceThisTutorial);
            EngineHost.Click(s.Inventory.backButtonRect.GetComponent<Button>());
            EngineHost.RunSeconds(0.6f);
            Assert.True(EngineHost.Click(s.AchievementsButton));
            Assert.True(s.Achievements.tutorialObject.activeSelf);
            Assert.False(AchievementTutorial.forceThisTutorial);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheLimiterPressesPlayFromTheThirdView()
        {
            PetCareHandles h = PetCareScene.Start();
            StoreScene.RegisterHelpScene();
            var shown = new bool[4];
            for (int view = 0; view < 4; view++)
            {
                EngineHost.LoadScene("HelpScene");
                EngineHost.Step(3);
                shown[view] = GameObject.Find("Help") != null;
            }
            Assert.Equal(new[] { true, true, false, false }, shown);
            Assert.Equal(3, h.Profile.statTracker.Get("help_views").intValue);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ANewTutorialPagesOnAndEndsForGood()
        {
            PetCareHandles h = PetCareScene.Start(edit: p => p.IsPetCareTutorialDone = true);
            NewTutorial tutorial = StoreScene.NewTutorial(h.Canvas.gameObject);
            EngineHost.Step();
            Transform[] pages = Enumerable.Range(0, 3).Select(i => tutorial.transform.FindChild("Page" + i)).ToArray();
            Assert.Equal(new[] { true, false, false }, pages.Select(p => p.gameObject.activeSelf));

            Assert.True(EngineHost.Click(Next(tutorial, "Page0")));
            EngineHost.Step();
            Assert.Equal(new[] { false, true, false }, pages.Select(p => p.gameObject.activeSelf));
            Assert.True(GameObject.Find("Arrow").activeSelf);
            EngineHost.Click(Next(tutorial, "Page1"));
            EngineHost.RunSeconds(0.6f);
            Assert.Equal(1f, pages[2].GetComponent<CanvasGroup>().alpha, 3);
            EngineHost.Click(Next(tutorial, "Page2"));
            Assert.False(tutorial.gameObject.activeSelf);

            // Shown again, it stays without pages.
            tutorial.gameObject.SetActive(true);
            tutorial.ResetTutorial();
            Assert.All(pages, p => Assert.False(p.gameObject.activeSelf));
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
