/*
 * Drives the tutorial and help flows through the running engine: pet-care pages and their saved
 * done flag, a need-driven page built by hand, the store, inventory and achievement tutorials
 * gated by profile flags, the help button that forces tutorials again across a scene reload, the
 * help-scene view limiter, and NewTutorial's pages. Tutorials are located by child names such as
 * "Page0" and "LastPage", and their "Next" buttons are clicked through the shared helpers. Each
 * test checks the visible state, the saved profile or analytics, and that no engine exceptions
 * occurred.
 */
using System.Linq;
using Examples;
using JalmeDex;
using SOLNONORAnalytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Job 14, tutorials and help: pages on and finish, done flags saved, done ones hidden, help forcing them again,
    /// the appearance limiter, NewTutorial.</summary>
    public class TutorialTests : EngineTest
    {
        /// <summary>
        /// Looks up the page child, then its "Next" child; a missing name makes FindChild return
        /// null and the call chain throw.
        /// </summary>
        static Button Next(Component tutorial, string page) => tutorial.transform.FindChild(page).FindChild("Next").GetComponent<Button>();

        /// <summary>
        /// Reads only the page's own active flag, not whether its parents are active.
        /// </summary>
        static bool Shows(Component tutorial, string page) => tutorial.transform.FindChild(page).gameObject.activeSelf;

        [Fact]
        public void ThePetCareTutorialPagesOnAndItsDoneFlagIsSaved()
        {
            PetCareHandles h = PetCareScene.Start();
            // With a default profile, the pet-care tutorial opens on SecondTutorialPage.
            Assert.True(Shows(h.Tutorial.transform, "SecondTutorialPage"));
            Assert.True(h.UI.isTutorialActive);
            Assert.True(EngineHost.Click(Next(h.Tutorial.transform, "SecondTutorialPage")));
            Assert.False(Shows(h.Tutorial.transform, "SecondTutorialPage"));
            Assert.True(Shows(h.Tutorial.transform, "LastPage"));
            Assert.True(EngineHost.Click(Next(h.Tutorial.transform, "LastPage")));

            Assert.False(h.Tutorial.activeSelf || h.UI.isTutorialActive);
            // The profile is reloaded by number, so this checks the flag was persisted and not
            // only set in memory.
            Assert.True(ProfileSaverLoader.LoadProfileData(h.Profile.profileNumber).IsPetCareTutorialDone);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ANeedPageMovesOnOnceAfterThePetIsFed()
        {
            PetCareHandles h = PetCareScene.Start(edit: p => p.IsPetCareTutorialDone = true);
            GameObject tutorial = StartScenes.Child(h.Canvas.gameObject, "FeedTutorial");
            // The object is deactivated before components are added, so Unity defers Awake and
            // OnEnable until the fields below are assigned.
            tutorial.SetActive(false);
            tutorial.AddComponent<TutorialController>();
            var feed = StartScenes.Child(tutorial, "Page0").AddComponent<NeedTutorialPage>();
            feed.needToListen = h.Pet.hungerNeed;
            feed.delayBeforeNextPage = 1f;
            feed.overlay = feed.gameObject.AddComponent<CanvasGroup>();
            feed.setButtonToNext = false;
            for (int i = 1; i < 3; i++)
            {
                StartScenes.Child(tutorial, "Page" + i).AddComponent<TutorialPage>().setButtonToNext = false;
            }
            // Activation happens only after all three pages have their components, so the
            // controller starts with the complete set.
            tutorial.SetActive(true);
            EngineHost.Step();

            h.Pet.hungerNeed.IncreaseBy(0.1f);
            // Two seconds covers the one-second delay; the pages show Page1, not Page2, so the
            // need change advances exactly one page.
            EngineHost.RunSeconds(2f);
            Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(i => Shows(tutorial.transform, "Page" + i)));
            Assert.True(tutorial.activeSelf);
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
                // The chained assignment sets all three flags to the same case value.
                p.IsStoreTutorialDone = p.IsInventoryTutorialDone = p.IsAchievementTutorialDone = done;
            });
            // The tutorial objects are captured before opening, so they can be checked after they
            // are hidden.
            GameObject inventory = s.Inventory.tutorialObject, achievements = s.Achievements.tutorialObject;
            Assert.True(EngineHost.Click(s.StoreButton));
            EngineHost.Step();
            Assert.Equal(!done, s.ShopTutorial.gameObject.activeSelf);
            if (!done)
            {
                Assert.True(EngineHost.Click(s.ShopTutorial.skipButton));
                Assert.False(s.ShopTutorial.gameObject.activeSelf);
            }
            // The food store is closed so the inventory button can be reached.
            EngineHost.Click(s.FoodStore.transform.FindChild("Close").GetComponent<Button>());

            Assert.True(EngineHost.Click(s.InventoryButton));
            EngineHost.Step();
            Assert.Equal(!done, inventory.activeSelf);
            if (!done)
            {
                Assert.True(EngineHost.Click(Next(inventory.transform, "Page0")));
                Assert.True(EngineHost.Click(Next(inventory.transform, "Page1")));
                Assert.False(inventory.activeSelf);
            }
            EngineHost.Click(s.Inventory.backButtonRect.GetComponent<Button>());
            // The 0.6 seconds give the inventory's timed close a chance to finish before the
            // achievements button is clicked.
            EngineHost.RunSeconds(0.6f);

            Assert.True(EngineHost.Click(s.AchievementsButton));
            EngineHost.Step();
            Assert.Equal(!done, achievements.activeSelf);
            if (!done)
            {
                Assert.True(EngineHost.Click(achievements.GetComponent<AchievementTutorial>().skipButton));
                Assert.False(achievements.activeSelf);
            }
            ProfileData saved = s.Saved;
            // In both cases all three flags end true: already set when done, and set by skipping
            // or finishing otherwise.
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
            // Help logs a TutorialOpened event whose tutorial parameter is PetCare.
            Assert.Equal("PetCare", SOLNONORAnalyticsClass.Events.Last(e => e.Name == "TutorialOpened")["tutorial"]);
            // The loading screen's animation events: the intro ends, later the exit.
            LoadingScreen loading = Object.FindObjectOfType<LoadingScreen>();
            // The loading screen's animation events are called by hand, because no animator drives
            // them here.
            loading.OpenLoadingScene();
            // The test waits up to 600 frames for a new PetCareManager instance, which shows the
            // scene has reloaded.
            Assert.True(EngineHost.StepUntil(() => PetCareManager.GetInstance() != null && !ReferenceEquals(PetCareManager.GetInstance(), s.Care.Manager), 600));
            loading.DestroyLoadingScreen();
            EngineHost.Step(2);

            // The old handles refer to the previous scene, so they are rebuilt from the new one.
            s = StoreScene.Build(PetCareHandles.Find());
            // Forced, the pet-care tutorial shows its later variant although the profile has food.
            Assert.True(Shows(s.Care.Tutorial.transform, "SecondTutorialPage"));
            EngineHost.Click(s.InventoryButton);
            // The inventory tutorial shows here even though its done flag was set.
            Assert.True(s.Inventory.tutorialObject.activeSelf);
            EngineHost.Click(s.Inventory.backButtonRect.GetComponent<Button>());
            EngineHost.RunSeconds(0.6f);
            Assert.True(EngineHost.Click(s.AchievementsButton));
            Assert.True(s.Achievements.tutorialObject.activeSelf);
            // The force flags are static, so all three must be cleared after use or they would
            // carry into later openings.
            Assert.False(PetCareTutorial.forceThisTutorial || InventoryTutorial.forceThisTutorial || AchievementTutorial.forceThisTutorial);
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
                // Each load is checked after three steps by looking for the "Help" object.
                shown[view] = GameObject.Find("Help") != null;
            }
            Assert.Equal(new[] { true, true, false, false }, shown);
            // After four loads, the stored view counter is expected to be 3.
            Assert.Equal(3, h.Profile.statTracker.Get("help_views").intValue);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ANewTutorialPagesOnAndEndsForGood()
        {
            PetCareHandles h = PetCareScene.Start(edit: p => p.IsPetCareTutorialDone = true);
            NewTutorial tutorial = StoreScene.NewTutorial(h.Canvas.gameObject);
            EngineHost.Step();
            bool[] Pages() => Enumerable.Range(0, 3).Select(i => Shows(tutorial, "Page" + i)).ToArray();
            Assert.Equal(new[] { true, false, false }, Pages());
            Assert.True(EngineHost.Click(Next(tutorial, "Page0")));
            EngineHost.Step();
            Assert.Equal(new[] { false, true, false }, Pages());
            // Page1 shows the "Arrow" object.
            Assert.True(GameObject.Find("Arrow").activeSelf);
            EngineHost.Click(Next(tutorial, "Page1"));
            EngineHost.Step();
            EngineHost.Click(Next(tutorial, "Page2"));
            Assert.False(tutorial.gameObject.activeSelf);

            // Shown again, it stays without pages.
            tutorial.gameObject.SetActive(true);
            tutorial.ResetTutorial();
            // After ResetTutorial on an ended tutorial, no page shows even though the tutorial
            // object is active again.
            Assert.Equal(new[] { false, false, false }, Pages());
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
