/*
 * Exercises the shop and habitat flows end to end through the running engine: each test builds a
 * profile with StoreScene, opens the store by clicking its button, then drives slots, page arrows
 * and background items with EngineHost clicks and steps. Results are checked in three places: the
 * UI text and active flags, the profile read back through Saved or Data, and the analytics events
 * logged by SOLNONORAnalyticsClass. Every test ends by asserting that the engine recorded no
 * exceptions.
 */
using System.Linq;
using JalmeDex;
using SOLNONORAnalytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Job 12, the store: pages, level locks, buying, the coin and 99-item checks; the habitat store.</summary>
    public class StoreTests : EngineTest
    {
        static StoreHandles OpenStore(System.Action<ProfileData> edit = null)
        {
            // The store tutorial flag is set before the caller's edit runs, so an edit can still
            // override it, and a null edit is skipped by the null-conditional call.
            StoreHandles s = StoreScene.Start(p => { p.IsStoreTutorialDone = true; edit?.Invoke(p); });
            // Click returns whether the click reached the button, so asserting it catches a hidden
            // or blocked store button early.
            Assert.True(EngineHost.Click(s.StoreButton));
            // One step after the click gives frame-driven setup a chance to run before callers
            // read slot state.
            EngineHost.Step();
            return s;
        }

        /// <summary>
        /// Passing true includes inactive objects, so slots on hidden pages are found too; First
        /// throws if no slot has that name.
        /// </summary>
        static BuyableItem Slot(StorePopup store, string id) => store.GetComponentsInChildren<BuyableItem>(true).First(b => b.name == id);

        /// <summary>
        /// One flag per page, in the order of store.pages, so {true, false, false} means only the
        /// first page is visible.
        /// </summary>
        static bool[] Shown(StorePopup store) => store.pages.Select(p => p.activeSelf).ToArray();

        [Fact]
        public void BuyingFoodAndAHatTakesTheCoinsAndSaves()
        {
            StoreHandles s = OpenStore();
            BuyableItem apple = Slot(s.FoodStore, StoreScene.Apple);
            Assert.Equal("OWNED: 0", apple.countText.text);
            Assert.True(EngineHost.Click(apple.buyButton));
            // Both purchases update the count at once, with no step between clicks.
            Assert.True(EngineHost.Click(apple.buyButton));
            Assert.Equal("OWNED: 2", apple.countText.text);

            // rightButton is a GameObject, so its Button component is fetched to click it.
            EngineHost.Click(s.FoodStore.rightButton.GetComponent<Button>());
            EngineHost.Step();
            BuyableItem hat = Slot(s.FoodStore, StoreScene.TopHat);
            Assert.True(EngineHost.Click(hat.buyButton));
            Assert.Equal("BOUGHT", hat.priceText.text);
            Assert.False(hat.buyButton.gameObject.activeSelf);

            ProfileData saved = s.Saved;
            // The expected balance is 100 starting coins, minus two apples at 10 each and the hat
            // at 30, which gives 50.
            Assert.Equal(100 - 10 - 10 - 30, saved.coins);
            Assert.Equal(2, saved.GetItemQuantity(StoreScene.Apple));
            Assert.NotNull(saved.GetEquipData(StoreScene.TopHat));
            // Each purchase logs one event: two apples plus one hat make three.
            Assert.Equal(3, SOLNONORAnalyticsClass.Events.Count(e => e.Name == "ItemPurchase"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void PagesWrapAndItemsAboveThePetsLevelAreLocked()
        {
            StoreHandles s = OpenStore();
            // Three pages, and the store opens on the first, so the left arrow is hidden there.
            Assert.Equal(new[] { true, false, false }, Shown(s.FoodStore));
            Assert.False(s.FoodStore.leftButton.activeSelf);
            // The cake needs level 2: locked, its level shown, no price, count or buy button.
            BuyableItem cake = Slot(s.FoodStore, StoreScene.Cake);
            Assert.True(cake.lockObject.activeSelf && cake.shadowObject.activeSelf);
            Assert.Equal("2", cake.levelRequirementText.text);
            // None of the three may show; the field name countContianer is used exactly as
            // declared.
            Assert.False(cake.buyButton.gameObject.activeSelf || cake.priceContainer.activeSelf || cake.countContianer.activeSelf);
            Assert.False(Slot(s.FoodStore, StoreScene.Apple).lockObject.activeSelf);

            EngineHost.Click(s.FoodStore.rightButton.GetComponent<Button>());
            EngineHost.Step();
            Assert.Equal("6", Slot(s.FoodStore, StoreScene.Crown).levelRequirementText.text);
            Assert.False(Slot(s.FoodStore, StoreScene.TopHat).lockObject.activeSelf);
            EngineHost.Click(s.FoodStore.rightButton.GetComponent<Button>());
            // No step follows this second click, so the page switch is checked as happening
            // synchronously.
            Assert.Equal(new[] { false, false, true }, Shown(s.FoodStore));
            Assert.False(s.FoodStore.rightButton.activeSelf);
            // The third indicator dot's first child is the active marker for the last page.
            Assert.True(s.FoodStore.GetComponentInChildren<PageIndicator>().transform.GetChild(2).GetChild(0).gameObject.activeSelf);

            // Past the ends the pages wrap (the end buttons are hidden; the handlers wrap).
            s.FoodStore.NextPage();
            Assert.Equal(new[] { true, false, false }, Shown(s.FoodStore));
            s.FoodStore.PreviousPage();
            Assert.Equal(new[] { false, false, true }, Shown(s.FoodStore));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData(9, 0, "You don't have enough coins to buy this.")]
        [InlineData(100, 99, "You cannot buy any more of that item.")]
        public void TooFewCoinsOr99OwnedShowTheInformationPopupAndChangeNothing(int coins, int owned, string message)
        {
            // The first case has 9 coins, below the apple's price of 10 seen in the other test;
            // the second starts with 99 apples already owned.
            StoreHandles s = OpenStore(p =>
            {
                p.coins = coins;
                // The item is added only when some are owned, so the coin case starts with an
                // empty stock.
                if (owned > 0)
                {
                    p.AddItem(new ItemData(StoreScene.Apple, owned, 10, 0, 0, 10), NeedType.HUNGER);
                }
            });
            BuyableItem apple = Slot(s.FoodStore, StoreScene.Apple);
            Assert.True(EngineHost.Click(apple.buyButton));
            EngineHost.Step();

            InformationPopup popup = Object.FindObjectOfType<InformationPopup>();
            Assert.Equal(message, popup.text.text);
            // The popup has to be parented to the pet-care canvas, not to the store.
            Assert.Same(s.Care.Canvas.transform, popup.transform.parent);
            Assert.Equal("OWNED: " + owned, apple.countText.text);
            // Data is the live profile, so this checks that nothing changed in memory, not only on
            // disk.
            Assert.Equal(coins, s.Data.coins);
            Assert.Equal(owned, s.Data.GetItemQuantity(StoreScene.Apple));
            Assert.DoesNotContain(SOLNONORAnalyticsClass.Events, e => e.Name == "ItemPurchase");
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheHabitatStoreOffersThePetsBackgrounds()
        {
            StoreHandles s = OpenStore();
            Assert.True(EngineHost.Click(s.HabitatStoreButton));
            EngineHost.Step();
            Assert.False(s.FoodStore.gameObject.activeSelf);

            BuyableItem[] slots = s.HabitatStore.GetComponentsInChildren<BuyableItem>();
            // Without the true flag only active slots are returned, in hierarchy order: meadow
            // first, then attic.
            Assert.Equal(new[] { StoreScene.Meadow, StoreScene.Attic }, slots.Select(b => b.equippableItem.itemID));
            Assert.Equal(StoreScene.Meadow, slots[0].icon.sprite.name);
            Assert.Equal("40", slots[0].priceText.text);
            // The attic needs the mouse at level 3.
            Assert.Equal("3", slots[1].levelRequirementText.text);

            Assert.True(EngineHost.Click(slots[0].buyButton));
            Assert.Equal("BOUGHT", slots[0].priceText.text);
            // 100 coins minus the meadow's price of 40 leaves 60.
            Assert.Equal(60, s.Saved.coins);
            // Buying a background owns it but does not equip it.
            Assert.False(s.Saved.GetEquipData(StoreScene.Meadow).isEquipped);
            Assert.Empty(EngineHost.Exceptions);
        }
    }

    /// <summary>Job 11, habitats: the pet type's owned backgrounds listed; one chosen is set, saved and shown.</summary>
    public class HabitatTests : EngineTest
    {
        [Fact]
        public void ChoosingAnOwnedBackgroundSetsItSavesAndShowsIt()
        {
            // home is the mouse's own background id, and kitten is the kitten's, used to check
            // filtering by pet type.
            string home = PetCareScene.BackgroundId(PetType.MOUSE), kitten = PetCareScene.BackgroundId(PetType.KITTEN);
            StoreHandles s = StoreScene.Start(p =>
            {
                // The meadow is owned but not equipped; the kitten's background is owned and
                // already equipped.
                p.AddItem(new EquipData(StoreScene.Meadow, false), EquipType.Background);
                p.AddItem(new EquipData(kitten, true), EquipType.Background);
            });
            Assert.True(EngineHost.Click(s.HabitatsButton));
            EngineHost.Step();
            // The kitten's background is not offered to the mouse.
            Assert.Equal(new[] { true, true, false }, s.Backgrounds.childItems.Select(c => c.gameObject.activeSelf));
            // The pet's home background comes first, then the owned meadow.
            Assert.Equal(new[] { home, StoreScene.Meadow }, s.Backgrounds.childItems.Take(2).Select(c => c.background.itemID));
            Assert.Equal(StoreScene.Meadow, s.Backgrounds.childItems[1].imageIcon.sprite.name);

            Assert.True(EngineHost.Click(s.Backgrounds.childItems[1].GetComponent<Button>()));
            EngineHost.Step();
            GameObject shown = s.Care.Manager.background;
            Assert.Equal(StoreScene.Meadow, shown.GetComponent<BackgroundEquip>().itemID);
            // Exactly one BackgroundEquip remains, so the old background object was replaced
            // rather than kept alongside.
            Assert.Single(Object.FindObjectsOfType<BackgroundEquip>());
            ProfileData saved = s.Saved;
            // Equipping the meadow leaves the kitten's flag untouched and clears only the mouse's
            // home.
            Assert.True(saved.GetEquipData(StoreScene.Meadow).isEquipped && saved.GetEquipData(kitten).isEquipped);
            Assert.False(saved.GetEquipData(home).isEquipped);
            // The latest analytics event carries the chosen background id as its first parameter.
            Assert.Equal(StoreScene.Meadow, SOLNONORAnalyticsClass.Events.Last().Parameters[0].Value);

            // The same one again: nothing changes, nothing is logged.
            int events = SOLNONORAnalyticsClass.Events.Count;
            EngineHost.Click(s.Backgrounds.childItems[1].GetComponent<Button>());
            EngineHost.Step();
            // The same GameObject instance is expected, so reselecting must not rebuild the
            // background.
            Assert.Same(shown, s.Care.Manager.background);
            Assert.Equal(events, SOLNONORAnalyticsClass.Events.Count);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
