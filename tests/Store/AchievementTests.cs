/*
 * Opens the store scene from a profile prepared in the edit callback and checks which achievements
 * it awards. It also checks that they are saved to disk and not announced again on a reload, and
 * that the achievements popup lists every type with earned or locked art. Announced sorts the
 * popups currently in the scene by achievement type, so each comparison follows enum order, not
 * the order the popups were created in.
 */
using System;
using System.Linq;
using System.Reflection;
using JalmeDex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Job 13, achievements: earned once at the days and pet counts the scene checks, saved, announced; the
    /// achievements popup.</summary>
    public class AchievementTests : EngineTest
    {
        static AchievementUnlockedPopup[] Announced() => Object.FindObjectsOfType<AchievementUnlockedPopup>().OrderBy(p => p.type).ToArray();

        [Fact]
        public void AWeekWithThePetEarnsTheDayAndWeekOnceSavedAndShown()
        {
            // The adoption time is a private field, so reflection sets it on the mouse's PetData.
            // 7.01 days keeps it past a full week even though the check runs a little later.
            StoreHandles s = StoreScene.Start(p =>
            {
                // A pet adopted a week ago (the saved profile's adoption time).
                typeof(PetData).GetField("_adoptionTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(p.GetPet(PetType.MOUSE), DateTime.Now.AddDays(-7.01));
                p.IsAchievementTutorialDone = true;
            });
            var earned = new[] { AchievementType.PetHappyDay, AchievementType.PetHappyWeek, AchievementType.FirstTimeAdopter };
            Assert.Equal(earned, Announced().Select(p => p.type));
            // Index 1 is the week achievement only because Announced sorts by type, and the earned
            // list above is already in that order.
            AchievementUnlockedPopup week = Announced()[1];
            Assert.Equal("What a Good Owner!", week.titleText.text);
            Assert.Equal("Keep your pet happy for a week.", week.descriptionText.text);
            Assert.Equal("happy_silver", week.icon.sprite.name);
            // Closing starts the popup's hide; 0.2 s later the popup is destroyed.
            Assert.True(EngineHost.Click(week.transform.FindChild("Close").GetComponent<Button>()));
            EngineHost.RunSeconds(0.2f);
            Assert.True(week == null);

            // Saved: the profile loaded again knows them, and the scene again announces none.
            s.Care.AppMain.LoadProfileNumber(s.Data.profileNumber);
            // Both lists are sorted before comparing, so only the set of earned types is checked,
            // not the stored order.
            Assert.Equal(earned.OrderBy(a => a), AchievementManager.GetInstance().gainedAchievements.OrderBy(a => a));
            EngineHost.LoadScene("PetCareScene");
            EngineHost.Step(2);
            Assert.Empty(Announced());

            // The achievements popup: earned ones with their icon, the rest locked; one opened shows its data.
            s = StoreScene.Build(PetCareHandles.Find());
            Assert.True(EngineHost.Click(s.AchievementsButton));
            EngineHost.Step();
            Achievement[] buttons = s.Achievements.achievementContainer.GetComponentsInChildren<Achievement>();
            // The test indexes buttons by the enum value cast to int, so it expects one button per
            // type, created in enum order starting at zero.
            Assert.Equal(Enum.GetValues(typeof(AchievementType)).Length, buttons.Length);
            Assert.Equal("happy_bronze", buttons[(int)AchievementType.PetHappyDay].GetComponent<Image>().sprite.name);
            Assert.Equal("locked", buttons[(int)AchievementType.PetHappyMonth].GetComponent<Image>().sprite.name);
            Assert.False(s.Achievements.detailWindow.activeSelf);
            // The cheese achievement was not earned, so its detail view is expected to show the
            // locked sprite.
            Assert.True(EngineHost.Click(buttons[(int)AchievementType.Maze25Cheese].button));
            Assert.True(s.Achievements.detailWindow.activeSelf);
            Assert.Equal("The Cheddar Bandit", s.Achievements.detailTitle.text);
            Assert.Equal("Get a total of 25 cheeses.", s.Achievements.detailDescription.text);
            Assert.Equal("locked", s.Achievements.detailIcon.sprite.name);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void OneOfEachPetEarnsTheUltimateAnimalLover()
        {
            StoreScene.Start(p =>
            {
                // Skip(1) leaves out the enum's first value. Every other type gets a new pet,
                // except the mouse, whose existing data is set back unchanged.
                foreach (PetType t in Enum.GetValues(typeof(PetType)).Cast<PetType>().Skip(1))
                {
                    p.SetPet(t == PetType.MOUSE ? p.GetPet(t) : new PetData("Pet", t));
                }
            });
            Assert.Equal("Ultimate Animal Lover!", Announced().Last().titleText.text);
            // The raw gainedAchievements string is read back from the profile on disk, which
            // proves the scene saved it.
            Assert.Equal("24;25;", ProfileSaverLoader.LoadProfileData(AppMain.GetAppMainInstance().player.GetProfileData().profileNumber).gainedAchievements);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
