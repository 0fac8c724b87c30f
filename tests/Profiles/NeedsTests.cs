/*
 * Tests the pet's needs against simulated frames and time away: the per-second drain, the drain
 * charged for an absence, coin and EXP payouts when a need rises through 0.75, levelling up with
 * its unlocks, falling asleep when idle, and the thought bubble for an empty need. Each test
 * builds the pet-care scene through PetCareScene.Start, which can first edit the saved profile or
 * the player. It then drives EngineHost frames and reads the pet, the profile and the saved data.
 * Every test ends by asserting that EngineHost.Exceptions is empty.
 */
using System;
using Object = UnityEngine.Object;
using System.Linq;
using JalmeDex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Needs drain and pay, the pet levels up, sleeps and shows its needs.</summary>
    public class NeedsTests : EngineTest
    {
        [Fact]
        public void NeedsDrainAtTheirRatesAsFramesPass()
        {
            PetCareHandles h = PetCareScene.Start();
            float hunger = h.Pet.hungerNeed.percentage, hygiene = h.Pet.hygieneNeed.percentage, fun = h.Pet.funNeed.percentage;
            // The drain is checked against the measured Time.time span, not the requested 120
            // seconds, so each need must equal its start minus that span times its decrease rate,
            // to 4 decimals.
            float start = Time.time;
            EngineHost.FrameDelta = 1f;
            EngineHost.RunSeconds(120);
            float seconds = Time.time - start;

            Assert.Equal(hunger - seconds * NeedType.HUNGER.GetDecreaseRate(), h.Pet.hungerNeed.percentage, 4);
            Assert.Equal(hygiene - seconds * NeedType.HYGIENE.GetDecreaseRate(), h.Pet.hygieneNeed.percentage, 4);
            Assert.Equal(fun - seconds * NeedType.FUN.GetDecreaseRate(), h.Pet.funNeed.percentage, 4);
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// Two hours is 7200 seconds of drain from a start of 0.75 for hunger, hygiene and fun; 48
        /// hours drains every need to exactly 0, so the values stop at zero instead of going
        /// negative.
        /// </summary>
        [Theory]
        [InlineData(2, 0.75f - 7200 * 3.3670036e-05f, 0.75f - 7200 * 2.2222222e-05f, 0.75f - 7200 * 3.9682538e-05f)]
        [InlineData(48, 0f, 0f, 0f)]
        public void AnAbsenceDrainsTheNeedsByTheTimeAway(int hours, float hunger, float hygiene, float fun)
        {
            PetCareHandles h = PetCareScene.Start();
            // Losing focus records the login time, checked here as within 5 seconds of now;
            // backdating it by `hours` before focus returns makes the return charge that whole
            // absence.
            EngineHost.SendToAll("OnApplicationFocus", false);
            Assert.True((DateTime.Now - h.Profile.lastLoginTime).TotalSeconds < 5);
            h.Profile.lastLoginTime = DateTime.Now.AddHours(-hours);
            EngineHost.SendToAll("OnApplicationFocus", true);

            Assert.Equal(hunger, h.Pet.hungerNeed.percentage, 3);
            Assert.Equal(hygiene, h.Pet.hygieneNeed.percentage, 3);
            Assert.Equal(fun, h.Pet.funNeed.percentage, 3);
            // The fun value is also read back from the saved profile, so the charged absence must
            // be persisted, not only applied in memory.
            Assert.Equal(fun, ProfileSaverLoader.LoadProfileData(h.Profile.profileNumber).GetPet(PetType.MOUSE).funNeedPercentage, 3);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AnAbsenceChargedAtTheProfileLoadIsNotChargedAgainWhenFocusReturns()
        {
            // The profile is saved with a login two hours ago, so loading the scene charges the
            // absence; the focus event straight after must add no second drain, which leaves the
            // single two-hour figure.
            PetCareHandles h = PetCareScene.Start(PetType.MOUSE, p => p.lastLoginTime = DateTime.Now.AddHours(-2));
            EngineHost.SendToAll("OnApplicationFocus", true);

            Assert.Equal(0.75f - 7200 * 3.3670036e-05f, h.Pet.hungerNeed.percentage, 3);
            Assert.Equal(0.75f - 7200 * 3.9682538e-05f, ProfileSaverLoader.LoadProfileData(h.Profile.profileNumber).GetPet(PetType.MOUSE).funNeedPercentage, 3);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void RisingThroughAThresholdPaysCoinsAndExpFallingPaysNothing()
        {
            // All three needs start at 0.6, below the 0.75 threshold.
            PetCareHandles h = PetCareScene.Start(PetType.MOUSE, p =>
            {
                PetData pet = p.GetPet(PetType.MOUSE);
                pet.hungerNeedPercentage = pet.hygieneNeedPercentage = pet.funNeedPercentage = 0.6f;
            });

            // Each need lifted by 20%: 0.6 -> 0.8 crosses 0.75 (2 coins, 4 EXP each).
            Shift(h.Pet, .2f);
            // Two frames let the payout land: 100 coins plus 3 needs × 2 coins gives 106, and 3 ×
            // 4 gives 12 EXP.
            EngineHost.Step(2);
            Assert.Equal(106, h.Profile.coins);
            Assert.Equal(12, h.Pet.petData.petEXP);

            // Dropping back to 0.6 crosses the threshold downward, which must leave the coins and
            // EXP unchanged.
            Shift(h.Pet, -.2f);
            EngineHost.Step(2);
            Assert.True(h.Pet.hungerNeed.percentage < 0.75f);
            Assert.Equal(106, h.Profile.coins);
            Assert.Equal(12, h.Pet.petData.petEXP);
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// Moves fun, hunger and hygiene by the same amount through Need.SetPercentage.
        /// </summary>
        static void Shift(Pet pet, float by)
        {
            foreach (Need need in new[] { pet.funNeed, pet.hungerNeed, pet.hygieneNeed })
            {
                need.SetPercentage(need.percentage + by);
            }
        }

        [Theory]
        [InlineData(1, "Cake", null, 120)]
        [InlineData(4, null, "Turtle Turbo", 100)]
        public void ExpPastTheLevelLevelsUpWithItsUnlocksAndRewards(int level, string item, string minigame, int coins)
        {
            // A cake prefab with an Image and a UsableItem named "Cake" is made at this path, so
            // the level-1 row's unlock popup has an item to name.
            GameObject cake = EngineHost.NewPrefab("App/Prefabs/PetObjects/food/food_cake");
            cake.AddComponent<Image>();
            var usable = cake.AddComponent<UsableItem>();
            usable.itemID = "food_cake";
            usable.itemName = "Cake";
            // The player edit queues pending EXP equal to the requirement at `level`, minus the
            // current EXP, plus 5: enough for exactly one level with 5 to spare.
            PetCareHandles h = PetCareScene.Start(PetType.MOUSE, p =>
            {
                PetData pet = p.GetPet(PetType.MOUSE);
                // Starting at level 1, each pass tops petEXP up to that level's requirement, so
                // the loop leaves the pet at `level`; for level 1 it does not run.
                for (int l = 1; l < level; l++)
                {
                    pet.AddPetEXP(PetData.ExpRequirementAtLevel(l) - pet.petEXP);
                }
                // Needs start at 0.3, so the later check that all of them are above 0.74 shows
                // that the level-up raised them.
                pet.hungerNeedPercentage = pet.hygieneNeedPercentage = pet.funNeedPercentage = 0.3f;
            }, player => player.AddPetEXP(PetData.ExpRequirementAtLevel(level) - player.currentPetData.petEXP + 5, true));

            // Steps up to 600 frames until all pending EXP is counted in; the row then fixes the
            // unlock popup's item or minigame name (null when that popup is absent) and the saved
            // coins.
            Assert.True(EngineHost.StepUntil(() => h.Player.pendingExpToAdd == 0, 600));
            Assert.Equal(level + 1, h.Pet.petData.petLVL);
            Assert.Equal(item, Object.FindObjectOfType<UnlockedItemPopup>()?.itemNameText.text);
            Assert.Equal(minigame, Object.FindObjectOfType<MinigameUnlockedPopup>()?.minigameNameText.text);
            Assert.Equal(coins, ProfileSaverLoader.LoadProfileData(h.Profile.profileNumber).coins);
            Assert.True(h.Pet.hungerNeed.percentage > 0.74f && h.Pet.funNeed.percentage > 0.74f && h.Pet.hygieneNeed.percentage > 0.74f);
            Assert.True(h.LevelUp.gameObject.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AnIdlePetFallsAsleepWithItsZs()
        {
            // At half-second frames the pet is still awake after 25 seconds but asleep by 65, so
            // its idle limit lies between the two.
            PetCareHandles h = PetCareScene.Start();
            EngineHost.FrameDelta = 0.5f;
            EngineHost.RunSeconds(25);
            Assert.False(h.Avatar.animator.GetBool("sleeping"));
            EngineHost.RunSeconds(40);
            Assert.True(h.Avatar.animator.GetBool("sleeping"));

            // The animator controller follows the bool into its sleep state.
            EngineHost.SetAnimatorState(h.Avatar.animator, "sleep loop");
            EngineHost.Step(2);
            // Two frames in the sleep state are enough to spawn a SleepZ clone.
            Assert.Contains(EngineHost.Objects, o => o.name == "SleepZ(Clone)");
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ANeedAtZeroShowsItsThoughtBubble()
        {
            // Hunger at zero must bring up exactly one thought bubble, since Single fails on none
            // or several, and its Need sprite must be named "hunger".
            PetCareHandles h = PetCareScene.Start(PetType.MOUSE, p => p.GetPet(PetType.MOUSE).hungerNeedPercentage = 0f);
            EngineHost.Step(2);

            GameObject cloud = EngineHost.Objects.Single(o => o.name == "ThinkingCloud(Clone)");
            Assert.Equal("hunger", cloud.transform.FindChild("Cloud").FindChild("Need").GetComponent<SpriteRenderer>().sprite.name);
            EngineHost.RunSeconds(8);
            // Unity's overloaded == makes a destroyed object compare equal to null, so this checks
            // that the bubble was destroyed within 8 seconds.
            Assert.True(cloud == null);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
