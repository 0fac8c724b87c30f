/*
 * Tests the start of the pet-care scene: the avatar's type and parent, the loaded need values, the
 * background, the FirstTimeAdopter achievement and its popup, pending coins and EXP counted in
 * behind a cover and then saved, the level star, and which tutorial page the profile calls for.
 */
using System.Linq;
using JalmeDex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The pet-care scene's start: avatar, needs, pending rewards, FirstTimeAdopter, tutorial variant.</summary>
    public class PetCareTests : EngineTest
    {
        [Fact]
        public void SceneStartLoadsTheAvatarAndNeedsAndCountsThePendingRewardsIn()
        {
            // The player edit queues 30 coins and 20 EXP as pending rewards, which the scene
            // counts in after it starts.
            PetCareHandles h = PetCareScene.Start(PetType.KITTEN,
                p => { PetData pet = p.GetPet(PetType.KITTEN); pet.hungerNeedPercentage = 0.6f; pet.hygieneNeedPercentage = 0.5f; pet.funNeedPercentage = 0.4f; },
                player => { player.AddCoins(30, true); player.AddPetEXP(20, true); });

            Assert.IsType<KittenAvatar>(h.Avatar);
            Assert.Same(h.PetObject.transform, h.Avatar.transform.parent);
            Assert.Equal(0.6f, h.Pet.hungerNeed.percentage, 3);
            Assert.Equal(0.5f, h.Pet.hygieneNeed.percentage, 3);
            Assert.Equal(0.4f, h.Pet.funNeed.percentage, 3);
            Assert.NotNull(h.Manager.background.GetComponent<BackgroundEquip>());
            Assert.Contains(AchievementType.FirstTimeAdopter, AchievementManager.GetInstance().gainedAchievements);
            Assert.Equal("First Time Adopter!", Object.FindObjectOfType<AchievementUnlockedPopup>().titleText.text);
            // No food in the profile: the second tutorial variant.
            Assert.True(h.Tutorial.activeSelf);
            Assert.True(h.Tutorial.transform.FindChild("SecondTutorialPage").gameObject.activeSelf);

            // After 30 frames the cover is up while the coins count in; once pendingCoinsToAdd
            // reaches zero it is gone, and the save holds 100 + 30 = 130 coins and the 20 EXP.
            EngineHost.Step(30);
            Assert.True(h.Cover.activeSelf);
            Assert.True(EngineHost.StepUntil(() => h.Player.pendingCoinsToAdd == 0, 300));
            Assert.False(h.Cover.activeSelf);
            ProfileData saved = ProfileSaverLoader.LoadProfileData(h.Profile.profileNumber);
            Assert.Equal(130, saved.coins);
            Assert.Equal(20, saved.GetPet(PetType.KITTEN).petEXP);
            // One more frame lets the star show the 20 EXP as a 0.2 fill at level 1.
            EngineHost.Step();
            Assert.Equal(0.2f, h.Star.starFillImage.fillAmount, 3);
            Assert.Equal("1", h.Star.levelTexts[0].text);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData(true, false, "FirstTutorialPage")]
        [InlineData(true, true, null)]
        public void TutorialVariantFollowsTheProfile(bool hasFood, bool tutorialDone, string page)
        {
            // With food in the profile and the tutorial not done, the first page shows; with the
            // tutorial done, no tutorial shows at all.
            PetCareHandles h = PetCareScene.Start(PetType.MOUSE, p =>
            {
                if (hasFood)
                {
                    p.AddItem(new ItemData("food_apple", 2, 10, 0, 0, 5), NeedType.HUNGER);
                }
                p.IsPetCareTutorialDone = tutorialDone;
            });

            Assert.Equal(page != null, h.Tutorial.activeSelf);
            if (page != null)
            {
                Assert.True(h.Tutorial.transform.FindChild(page).gameObject.activeSelf);
            }
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
