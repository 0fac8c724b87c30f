/*
 * Tests feeding, cleaning, dirtifying and petting on the scene CareScene builds. Each test edits
 * the profile in the Start callback, opens a shelf, and picks an item with the pointer held down.
 * It then drags the item to the mouth or body in screen points, and waits or releases. Afterwards
 * it reads needs, stat counters, achievements, animator bools and the profile as loaded back from
 * its saved data. Stroke does the same for petting without an item. Timings depend on
 * CareScene.Move costing one frame per point.
 */
using System;
using System.Linq;
using JalmeDex;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Feeding from the food shelf, cleaning with the scrubbing and shower items, the dirtifier, petting.</summary>
    public class FeedCleanPetTests : EngineTest
    {
        /// <summary>
        /// The need under test is set to level, and the other of hunger and hygiene is set to 0.5.
        /// </summary>
        static CareHandles Start(string item, int amount, NeedType need, float level)
        {
            return CareScene.Start(p =>
            {
                p.AddItem(new ItemData(item, amount, 0, 0, 0, 5), need);
                PetData pet = p.GetPet(PetType.MOUSE);
                pet.hungerNeedPercentage = need == NeedType.HUNGER ? level : 0.5f;
                pet.hygieneNeedPercentage = need == NeedType.HYGIENE ? level : 0.5f;
            });
        }

        static int Stat(CareHandles h, string key)
        {
            Stat stat = h.Profile.statTracker.Get(key);
            // Returns -1 when the stat was never created, which is different from a stat stored as
            // 0.
            return stat != null ? stat.intValue : -1;
        }

        static ProfileData Saved(CareHandles h)
        {
            // This reads the profile back from its saved data, so asserts on it check what was
            // persisted, not the live object.
            return ProfileSaverLoader.LoadProfileData(h.Profile.profileNumber);
        }

        [Fact]
        public void FoodDraggedToTheMouthIsEatenCountedConsumedAndSaved()
        {
            // Starting at 0.4 hunger, one apple's 0.3 brings it to 0.7.
            CareHandles h = Start("food_apple", 2, NeedType.HUNGER, 0.4f);
            CareScene.Open(h.FoodButton);
            ItemContainerDisplay slot = h.FoodShelf.childItems[0];
            Assert.Equal("2", slot.amountDisplay.text);
            Assert.False(h.FoodShelf.nextButton.gameObject.activeSelf);

            var food = CareScene.Pick(slot);
            Assert.IsType<PetFood>(food);
            Assert.True(h.Avatar.animator.GetBool("eat prepare"));
            // The shelf count drops from 2 to 1 on the pick, before anything is eaten.
            Assert.Equal("1", slot.amountDisplay.text);
            CareScene.Move(new Vector2(900, 500), h.ScreenOf(h.Avatar.mouthTransform.position));
            Assert.True(h.Avatar.animator.GetBool("eating"));
            // Letting go once the pet bites does not cancel the meal.
            CareScene.Release();
            // The food is still there at 2.9 s and gone by 3.1 s, so the meal takes about three
            // seconds from reaching the mouth.
            EngineHost.RunSeconds(2.9f);
            Assert.True(food != null);
            EngineHost.RunSeconds(0.2f);

            Assert.True(food == null);
            Assert.Equal(0.7f, h.Pet.hungerNeed.percentage, 2);
            Assert.Equal(1, Stat(h, "numberOfTimesEat"));
            Assert.Equal(1, Stat(h, "fruitfoodcount_Apple"));
            Assert.Equal(0, Stat(h, "fruitfoodcount_Tomato"));
            Assert.True(AchievementManager.GetInstance().HasEarnedAchievement(AchievementType.PetFirstFeed));
            Assert.False(AchievementManager.GetInstance().HasEarnedAchievement(AchievementType.FruitSalad));
            // The saved profile keeps the one apple left of two.
            Assert.Equal(1, Saved(h).GetItemData("food_apple")._itemAmount);
            Assert.Equal(1, Saved(h).statTracker.Get("numberOfTimesEat").intValue);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData("Orange,Banana,Kiwi,Lemon", true)]
        [InlineData("Apple,Apple,Apple,Apple", false)]
        public void FruitSaladIsEarnedByTheFifthDifferentFruit(string eatenBefore, bool earned)
        {
            // The apple makes a fifth distinct fruit when the four stats name other fruits. Four
            // apples name only one fruit, so the achievement is not earned.
            CareHandles h = CareScene.Start(p =>
            {
                p.AddItem(new ItemData("food_apple", 1, 0, 0, 0, 5), NeedType.HUNGER);
                p.AddItem(new ItemData("food_melon", 3, 0, 0, 0, 5), NeedType.HUNGER);
                p.GetPet(PetType.MOUSE).hungerNeedPercentage = 0.2f;
                foreach (string fruit in eatenBefore.Split(','))
                {
                    p.statTracker.Add(PetFood.STAT_FOOD_PREFIX + fruit, 1);
                }
            });
            CareScene.Open(h.FoodButton);
            // Slot 0 holds the apple, the last one. Once it is eaten, melon moves up to slot 0 and
            // slot 1 goes inactive.
            CareScene.Pick(h.FoodShelf.childItems[0]);
            CareScene.Move(h.ScreenOf(h.Avatar.mouthTransform.position));
            EngineHost.RunSeconds(3.1f);

            Assert.Equal(earned, AchievementManager.GetInstance().HasEarnedAchievement(AchievementType.FruitSalad));
            // That was the last apple: it leaves the profile and the open shelf.
            Assert.Null(Saved(h).GetItemData("food_apple"));
            Assert.Equal("food_melon", h.FoodShelf.childItems[0].itemData._itemID);
            Assert.Equal("3", h.FoodShelf.childItems[0].amountDisplay.text);
            Assert.False(h.FoodShelf.childItems[1].gameObject.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData(0.4f, false, "eat prepare")]
        [InlineData(0.97f, true, "eat full")]
        public void FoodReleasedUneatenIsDestroyedAndThePetGoesBackToIdle(float hunger, bool heldAtMouth, string reaction)
        {
            // At 0.4 the pet is hungry and the food is released away from the mouth. At 0.97 it
            // shows "eat full" and ignores food held at the mouth for 3.5 s. In both cases the
            // item is destroyed on release.
            CareHandles h = Start("food_apple", 2, NeedType.HUNGER, hunger);
            CareScene.Open(h.FoodButton);
            var food = CareScene.Pick(h.FoodShelf.childItems[0]);
            Assert.True(h.Avatar.animator.GetBool(reaction));
            CareScene.Move(new Vector2(900, 500));
            if (heldAtMouth)
            {
                // A satisfied pet does not eat.
                CareScene.Move(h.ScreenOf(h.Avatar.mouthTransform.position));
                EngineHost.RunSeconds(3.5f);
                Assert.True(food != null);
            }
            CareScene.Release();

            Assert.True(food == null);
            Assert.Equal(hunger, h.Pet.hungerNeed.percentage, 2);
            Assert.Equal(-1, Stat(h, "numberOfTimesEat"));
            // The pick took the count to 1, and the uneaten food returns it to 2.
            Assert.Equal(2, h.Profile.GetItemData("food_apple")._itemAmount);
            Assert.True(h.Avatar.animator.GetBool("eat idle"));
            Assert.False(h.Avatar.animator.GetBool("eat preanimation"));
            Assert.Null(PetCareManager.GetInstance().currentPetCareObject);
            // The scene's cover must be hidden again once the item is gone.
            Assert.False(h.Scene.Cover.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ShelfListsTheUnlockedFoodInPagesOfFive()
        {
            CareHandles h = CareScene.Start(p =>
            {
                for (int i = 0; i < CareScene.Fruits.Length; i++)
                {
                    // The counts are i+1, so apple has 1 and lemon 5, which the fifth slot shows,
                    // and melon has 6.
                    p.AddItem(new ItemData("food_" + CareScene.Fruits[i].ToLower(), i + 1, 0, 0, 0, 5), NeedType.HUNGER);
                }
                // Cake unlocks at level 2: a level 1 pet's shelf leaves it out.
                p.AddItem(new ItemData("food_cake", 1, 0, 0, 0, 5), NeedType.HUNGER);
            });
            CareScene.Open(h.FoodButton);
            ItemContainerManager shelf = h.FoodShelf;
            Assert.Equal(new[] { "food_apple", "food_orange", "food_banana", "food_kiwi", "food_lemon" }, shelf.childItems.Select(s => s.usableItem.itemID));
            Assert.Equal("5", shelf.childItems[4].amountDisplay.text);
            // The slot icon uses the very sprite of the registered food prefab's Image.
            Assert.Same(ItemLoader.GetInstance().GetItem("food_kiwi").GetComponent<UnityEngine.UI.Image>().sprite, shelf.childItems[3].imageIcon.sprite);
            // Six unlocked foods in pages of five make two pages, so there are two dots.
            Assert.Equal(2, shelf.pageIndicator.transform.childCount);

            Assert.True(EngineHost.Click(shelf.nextButton));
            Assert.Equal("food_melon", shelf.childItems[0].usableItem.itemID);
            Assert.Equal(new[] { true, false, false, false, false }, shelf.childItems.Select(s => s.gameObject.activeSelf));
            Assert.True(shelf.pageIndicator.transform.GetChild(1).FindChild("ActiveIndicator").gameObject.activeSelf);
            // The last page is as far as it goes.
            EngineHost.Click(shelf.nextButton);
            Assert.Equal("food_melon", shelf.childItems[0].usableItem.itemID);
            EngineHost.Click(shelf.prevButton);
            Assert.Equal("food_apple", shelf.childItems[0].usableItem.itemID);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheShelfPagesAgainWhenALevelUpUnlocksFoodAndWhenItsLastPageIsEaten()
        {
            CareHandles h = CareScene.Start(p =>
            {
                for (int i = 0; i < 5; i++)
                {
                    p.AddItem(new ItemData("food_" + CareScene.Fruits[i].ToLower(), 2, 0, 0, 0, 5), NeedType.HUNGER);
                }
                p.AddItem(new ItemData("food_cake", 1, 0, 0, 0, 5), NeedType.HUNGER);
                PetData pet = p.GetPet(PetType.MOUSE);
                // The EXP is one short of the level 1 requirement, so the gain from eating the
                // apple reaches level 2. That unlocks the cake and makes six items, which needs a
                // second page.
                pet.AddPetEXP(PetData.ExpRequirementAtLevel(1) - 1);
                pet.hungerNeedPercentage = 0.4f;
            });
            CareScene.Open(h.FoodButton);
            ItemContainerManager shelf = h.FoodShelf;
            Assert.False(shelf.nextButton.gameObject.activeSelf);
            // The apple lifts hunger through 0.5: the EXP takes the pet to level 2, which unlocks the cake.
            CareScene.Pick(shelf.childItems[0]);
            CareScene.Move(h.ScreenOf(h.Avatar.mouthTransform.position));
            EngineHost.RunSeconds(3.1f);
            CareScene.Release();
            Assert.Equal(2, h.Pet.petData.petLVL);
            Assert.True(EngineHost.Click(shelf.nextButton));
            Assert.Equal("food_cake", shelf.childItems[0].usableItem.itemID);

            CareScene.Pick(shelf.childItems[0]);
            CareScene.Move(h.ScreenOf(h.Avatar.mouthTransform.position));
            EngineHost.RunSeconds(3.1f);
            CareScene.Release();
            // Eating the only cake leaves five foods. The shelf returns to page 1 with all slots
            // active and no next button.
            Assert.Null(h.Profile.GetItemData("food_cake"));
            Assert.Equal("food_apple", shelf.childItems[0].usableItem.itemID);
            Assert.All(shelf.childItems, c => Assert.True(c.gameObject.activeSelf));
            Assert.False(shelf.nextButton.gameObject.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AHygieneItemTakenFromTheShelfDoesNotMakeThePetReadyToEat()
        {
            CareHandles h = Start("hygiene_soap", 1, NeedType.HYGIENE, 0.2f);
            CareScene.Open(h.HygieneButton);
            Assert.IsType<ScrubbingItem>(CareScene.Pick(h.HygieneShelf.childItems[0]));
            Assert.False(h.Avatar.animator.GetBool("eat prepare"));
            Assert.False(h.Avatar.animator.GetBool("eat preanimation"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ScrubbingRaisesHygieneWithTheDistanceOverThePetAndTheShowerWithTime()
        {
            CareHandles h = Start("hygiene_soap", 1, NeedType.HYGIENE, 0.2f);
            // The shower is added to the live profile after start. The shelf lists it in slot 1
            // once opened.
            h.Profile.AddItem(new ItemData("hygiene_shower", 1, 0, 0, 0, 5), NeedType.HYGIENE);
            CareScene.Open(h.HygieneButton);
            var soap = CareScene.Pick(h.HygieneShelf.childItems[0]);
            Assert.IsType<ScrubbingItem>(soap);
            // A stroke from the shelf across the body, 20 pixels a frame: 11 frames end over the body.
            Vector2 body = h.ScreenOf(h.Avatar.bodyCollider.transform.position);
            // There are 16 points, from 210 to -90 pixels from the body centre in steps of 20.
            // Eleven of them are over the body: 0.2 + 11 × 20 × 0.001 = 0.42.
            CareScene.Move(Enumerable.Range(0, 16).Select(i => body + new Vector2(210 - 20 * i, 0)).ToArray());
            Assert.Equal(0.2f + 11 * 20 * 0.001f, h.Pet.hygieneNeed.percentage, 3);
            Assert.True(h.Avatar.animator.GetBool("wash body"));
            // Holding still scrubs nothing; a second stroke counts no second cleaning.
            CareScene.Move(Enumerable.Repeat(body + new Vector2(-90, 0), 10).ToArray());
            // Ten frames at the same point add nothing, and the next 20 pixels add 0.02, giving
            // 0.44.
            Assert.Equal(0.42f, h.Pet.hygieneNeed.percentage, 3);
            CareScene.Move(body + new Vector2(-70, 0));
            Assert.Equal(0.44f, h.Pet.hygieneNeed.percentage, 3);
            CareScene.Release();
            Assert.True(soap == null);
            Assert.Equal(1, Stat(h, "numberOfTimesCleaned"));
            Assert.True(AchievementManager.GetInstance().HasEarnedAchievement(AchievementType.PetFirstClean));

            var shower = CareScene.Pick(h.HygieneShelf.childItems[1]);
            Assert.IsType<ShowerHeadItem>(shower);
            // The nozzle sits 40 pixels under the finger.
            CareScene.Move(new Vector2(900, 500), body + new Vector2(0, 40));
            EngineHost.RunSeconds(1f);
            Assert.Equal(0.64f, h.Pet.hygieneNeed.percentage, 2);
            CareScene.Release();
            Assert.True(shower == null);
            Assert.Equal(2, Stat(h, "numberOfTimesCleaned"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void DirtifierPutsAScratchOnAPartOfThePet()
        {
            CareHandles h = CareScene.Start(p => p.GetPet(PetType.MOUSE).hygieneNeedPercentage = 0.1f);
            // Exactly one scratch is expected. It must sit on the head or body, draw one order
            // above that part, and lie inside the part's collider.
            Assert.True(EngineHost.Click(h.DirtButton));

            SpriteRenderer scratch = h.Avatar.GetComponentsInChildren<SpriteRenderer>().Single(r => r.name == "Scratch(Clone)");
            Transform part = scratch.transform.parent;
            Assert.Contains(part, new[] { h.Avatar.headCollider.transform, h.Avatar.bodyCollider.transform });
            Assert.Equal(part.GetComponent<SpriteRenderer>().sortingOrder + 1, scratch.sortingOrder);
            Assert.True(part.GetComponent<Collider2D>().OverlapPoint(scratch.transform.position));
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>Presses at a screen point and strokes over it, 20 pixels a frame, for the frames or until the
        /// condition holds (false when it never did); the pointer stays pressed.</summary>
        static bool Stroke(Vector2 at, int frames, Func<bool> until = null)
        {
            // After the first frame, the point swings between +10 and -10 around the press, so
            // each frame moves 20 pixels. With no condition, it returns true after all frames.
            EngineHost.MouseDown(0, at);
            for (int i = 0; i < frames; i++)
            {
                CareScene.Move(at + new Vector2(i % 2 == 0 ? 10 : -10, 0));
                if (until != null && until())
                {
                    return true;
                }
            }
            return until == null;
        }

        [Fact]
        public void PettingRaisesFunMoreOnTheFirstPettingOfTheDayAndLocksUntilTheCooldownDrains()
        {
            // Stroking stops as soon as lastPettingTime is set, which marks the cooldown as full.
            // The first petting of the day raised fun by between 0.099 and 0.12.
            CareHandles h = CareScene.Start(p => p.GetPet(PetType.MOUSE).funNeedPercentage = 0.2f);
            Vector2 head = h.ScreenOf(h.Avatar.headCollider.transform.position);
            Assert.True(Stroke(head, 60, () => h.Pet.petData.lastPettingTime != DateTime.MinValue));
            Assert.True(h.Avatar.animator.GetBool("petting idle"));
            Assert.True(h.Avatar.animator.GetBool("petting head"));
            // About three world units of stroking fill the cooldown, at the first-of-day rate.
            Assert.InRange(h.Pet.funNeed.percentage - 0.2f, 0.099f, 0.12f);
            Assert.Equal(DateTime.Now.Date, h.Pet.petData.lastPettingTime.Date);

            float locked = h.Pet.funNeed.percentage;
            // While the cooldown is locked, further strokes leave fun unchanged.
            CareScene.Move(head, head + new Vector2(40, 0), head, head + new Vector2(40, 0));
            Assert.Equal(locked, h.Pet.funNeed.percentage, 3);
            CareScene.Release();
            // After 10.1 s the cooldown has drained. The next petting is not the first of the day
            // and adds only 0.029 to 0.036.
            EngineHost.RunSeconds(10.1f);

            // Unlocked, and no longer the first petting of the day.
            DateTime stored = h.Pet.petData.lastPettingTime;
            Assert.True(Stroke(head, 60, () => h.Pet.petData.lastPettingTime != stored));
            Assert.InRange(h.Pet.funNeed.percentage - locked, 0.029f, 0.036f);
            CareScene.Release();
            // Leaving the scene saves the pet.
            EngineHost.LoadScene("LoadingScene");
            Assert.Equal(h.Pet.petData.lastPettingTime, Saved(h).GetPet(PetType.MOUSE).lastPettingTime);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData("bodyCollider", false, "petting body", true)]
        [InlineData("noseCollider", false, "petting nose", false)]
        [InlineData("headCollider", true, null, false)]
        public void EachPartPlaysItsPettingAnimationAndOnlyHeadAndBodyRaiseFun(string part, bool shelfOpen, string animation, bool funRises)
        {
            CareHandles h = CareScene.Start(p => p.GetPet(PetType.MOUSE).funNeedPercentage = 0.2f);
            // One-shot animations wait two seconds between plays, counted from the start.
            EngineHost.RunSeconds(2f);
            if (shelfOpen)
            {
                CareScene.Open(h.FunButton);
            }
            // The collider is read by field name through reflection, so each part string must name
            // a public field of MouseAvatar.
            var collider = (Collider2D)typeof(MouseAvatar).GetField(part).GetValue(h.Avatar);
            Stroke(h.ScreenOf(collider.transform.position), 40);
            CareScene.Release();

            foreach (string trigger in new[] { "petting head", "petting body", "petting nose" })
            {
                Assert.Equal(trigger == animation, h.Avatar.animator.GetBool(trigger));
            }
            // The head with the fun shelf open plays no petting animation. The nose animates but
            // adds no fun. Fun counts as raised only above 0.21.
            Assert.Equal(funRises, h.Pet.funNeed.percentage > 0.21f);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
