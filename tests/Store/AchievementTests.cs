using System;
using System.Linq;
using System.Reflection;
using JalmeDex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Job 13, achievements: earned once at the days and pet counts the scene checks, saved, announced; the
    /// achievements popup.</summary>
    public class AchievementTests : EngineTest
    {
        static void AdoptedDaysAgo(ProfileData p, int days)
        {
            typeof(PetData).GetField("_adoptionTime", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(p.GetPet(PetType.MOUSE), DateTime.Now.AddDays(-days).AddMinutes(-1));
        }

        static string[] Announced()
        {
            return UnityEngine.Object.FindObjectsOfType<AchievementUnlockedPopup>().Select(p => p.titleText.text).OrderBy(t => t).ToArray();
        }

        [Fact]
        public void AWeekWithThePetEarnsTheDayAndWeekOnceSavedAndShown()
        {
            StoreHandles s = StoreScene.Start(p => { AdoptedDaysAgo(p, 7); p.IsAchievementTutorialDone = true; });
            AchievementManager manager = AchievementManager.GetInstance();
            Assert.Equal(new[] { AchievementType.FirstTimeAdopter, AchievementType.PetHappyDay, AchievementType.PetHappyWeek }, manager.gainedAchievements);
            Assert.Equal(new[] { "Amazing First Timer!", "First Time Adopter!", "What a Good Owner!" }, Announced());
            AchievementUnlockedPopup week = UnityEngine.Object.FindObjectsOfType<AchievementUnlockedPopup>().First(p => p.type == AchievementType.PetHappyWeek);
            Assert.Equal("Keep your pet happy for a week.", week.descriptionText.text);
            Assert.Equal("happy_silver", week.icon.sprite.name);
            Assert.True(EngineHost.Click(week.transform.FindChild("Close").GetComponent<Button>()));
            EngineHost.RunSeconds(0.2f);
            Assert.True(week == null);

            // Saved: loading the profile again knows them; the scene again earns nothing new.
            s.Care.AppMain.LoadProfileNumber(s.Data.profileNumber);
            Assert.True(AchievementManager.GetInstance().HasEarnedAchievement(AchievementType.PetHappyWeek));
            EngineHost.LoadScene("PetCareScene");
            EngineHost.Step(2);
            Assert.Empty(Announced());
            Assert.Equal(3, AchievementManager.GetInstance().gainedAchievements.Length);

            // The achievements popup: earned ones with their icon, the rest locked; one opened shows its data.
            s = StoreScene.Build(PetCareHandles.Find());
            Assert.True(EngineHost.Click(s.AchievementsButton));
            EngineHost.Step();
            Achievement[] buttons = s.Achievements.achievementContainer.GetComponentsInChildren<Achievement>();
            Assert.Equal(Enum.GetValues(typeof(AchievementType)).Length, buttons.Length);
            Assert.Equal("happy_bronze", buttons[(int)AchievementType.PetHappyDay].GetComponent<Image>().sprite.name);
            Assert.Equal("locked", buttons[(int)AchievementType.PetHappyMonth].GetComponent<Image>().sprite.name);
            Assert.False(s.Achievements.detailWindow.activeSelf);
            Assert.True(EngineHost.Click(buttons[(int)AchievementType.Maze25Cheese].button));
            Assert.True(s.Achievements.detailWindow.activeSelf);
            Assert.Equal("The Cheddar Bandit", s.Achievements.detailTitle.text);
            Assert.Equal("Get a total of 25 cheeses.", s.Achievements.detailDescription.text);
            Assert.Equal("locked", s.Achievements.detailIcon.sprite.name);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
