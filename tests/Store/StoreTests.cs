using System.Linq;
using JalmeDex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Job 12, the store: pages, level locks, buying, the coin and 99-item checks; the habitat store.</summary>
    public class StoreTests : EngineTest
    {
        static BuyableItem Slot(StorePopup store, string id)
        {
            return store.GetComponentsInChildren<BuyableItem>(true).First(b => b.name == id);
        }

        [Fact]
        public void BuyingFoodAndAHatTakesTheCoinsAndSaves()
        {
            StoreHandles s = StoreScene.Start(p => p.IsStoreTutorialDone = true);
            Assert.True(EngineHost.Click(s.StoreButton));
            EngineHost.Step();

            BuyableItem apple = Slot(s.FoodStore, StoreScene.Apple);
            Assert.Equal("OWNED: 0", apple.countText.text);
            Assert.True(EngineHost.Click(apple.buyButton));
            Assert.True(EngineHost.Click(apple.buyButton));
            Assert.Equal("OWNED: 2", apple.countText.text);

            EngineHost.Click(s.FoodStore.rightButton.GetComponent<Button>());
            BuyableItem hat = Slot(s.FoodStore, StoreScene.TopHat);
            Assert.True(hat.gameObject.activeInHierarchy);
            EngineHost.Click(hat.buyButton);
            Assert.Equal("BOUGHT", hat.priceText.text);
            Assert.False(hat.buyButton.gameObject.activeSelf);

            ProfileData saved = s.Saved;
            Assert.Equal(100 - 10 - 10 - 30, saved.coins);
            Assert.Equal(2, saved.GetItemQuantity(StoreScene.Apple));
            Assert.NotNull(saved.GetEquipData(StoreScene.TopHat));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void PagesWrapAndItemsAboveThePetsLevelAreLocked()
        {
            StoreHandles s = StoreScene.Start(p => p.IsStoreTutorialDone = true);
            EngineHost.Click(s.StoreButton);
            EngineHost.Step();
            GameObject[] pages = s.FoodStore.pages;
            PageIndicator indicator = s.FoodStore.GetComponentInChildren<PageIndicator>();
            Assert.Equal(new[] { true, false, false }, pages.Select(p => p.activeSelf));
            Assert.False(s.FoodStore.leftButton.activeSelf);

            // The cake needs level 2: locked, its level shown, no price and no buy button.
            BuyableItem cake = Slot(s.FoodStore, StoreScene.Cake);
            Assert.True(cake.lockObject.activeSelf && cake.shadowObject.activeSelf);
            Assert.Equal("2", cake.levelRequirementText.text);
            Assert.False(cake.buyButton.gameObject.activeSelf || cake.priceContainer.activeSelf || cake.countContianer.activeSelf);
            Assert.False(Slot(s.FoodStore, StoreScene.Apple).lockObject.activeSelf);
            Assert.Equal("10", Slot(s.FoodStore, StoreScene.Apple).priceText.text);

            EngineHost.Click(s.FoodStore.rightButton.GetComponent<Button>());
            EngineHost.Step();
            Assert.Equal("6", Slot(s.FoodStore, StoreScene.Crown).levelRequirementText.text);
            Assert.False(Slot(s.FoodStore, StoreScene.TopHat).lockObject.activeSelf);
            Assert.False(Slot(s.FoodStore, StoreScene.TopHat).otherIcons[0].enabled);
            EngineHost.Click(s.FoodStore.rightButton.GetComponent<Button>());
            Assert.Equal(new[] { false, false, true }, pages.Select(p => p.activeSelf));
            Assert.False(s.FoodStore.rightButton.activeSelf);
            Assert.True(s.FoodStore.leftButton.activeSelf);
            Assert.True(indicator.transform.GetChild(2).FindChild("ActiveIndicator").gameObject.activeSelf);

            // Past the ends the pages wrap.
            s.FoodStore.NextPage();
            Assert.Equal(new[] { true, false, false }, pages.Select(p => p.activeSelf));
            s.FoodStore.PreviousPage();
            Assert.Equal(new[] { false, false, true }, pages.Select(p => p.activeSelf));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData(9, 0, "You don't have enough coins to buy this.")]
        [InlineData(100, 99, "You cannot buy any more of that item.")]
        public void TooFewCoinsOr99OwnedShowTheInformationPopupAndChangeNothing(int coins, int owned, string message)
        {
            StoreHandles s = StoreScene.Start(p =>
            {
                p.coins = coins;
                p.IsStoreTutorialDone = true;
                if (owned > 0)
                {
                    p.AddItem(new ItemData(StoreScene.Apple, owned, 10, 0, 0, 10), NeedType.HUNGER);
                }
            });
            EngineHost.Click(s.StoreButton);
            EngineHost.Step();
            BuyableItem apple = Slot(s.FoodStore, StoreScene.Apple);
            Assert.True(EngineHost.Click(apple.buyButton));
            EngineHost.Step();

            InformationPopup popup = Object.FindObjectOfType<InformationPopup>();
            Assert.Equal(message, popup.text.text);
            Assert.Same(s.Care.Canvas.transform, popup.transform.parent);
            Assert.Equal("OWNED: " + owned, apple.countText.text);
            Assert.Equal(coins, s.Data.coins);
            Assert.Equal(owned, s.Data.GetItemQuantity(StoreScene.Apple));
            Assert.Equal(coins, s.Saved.coins);
            Assert.DoesNotContain(SOLNONORAnalytics.SOLNONORAnalyticsClass.Events, e => e.Name == "ItemPurchase");
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheHabitatStoreOffersThePetsBackgrounds()
        {
            StoreHandles s = StoreScene.Start(p => p.IsStoreTutorialDone = true);
            EngineHost.Click(s.StoreButton);
            EngineHost.Step();
            Assert.True(EngineHost.Click(s.HabitatStoreButton));
            EngineHost.Step();
            Assert.False(s.FoodStore.gameObject.activeSelf);
            Assert.True(s.HabitatStore.isOpen);

            BuyableItem[] slots = s.HabitatStore.GetComponentsInChildren<BuyableItem>();
            Assert.Equal(new[] { StoreScene.Meadow, StoreScene.Attic }, slots.Select(b => b.equippableItem.itemID));
            Assert.Equal(StoreScene.Meadow, slots[0].icon.sprite.name);
            Assert.Equal("40", slots[0].priceText.text);
            // The attic needs the mouse at level 3.
            Assert.Equal("3", slots[1].levelRequirementText.text);
            Assert.False(slots[1].buyButton.gameObject.activeSelf);

            Assert.True(EngineHost.Click(slots[0].buyButton));
            Assert.Equal("BOUGHT", slots[0].priceText.text);
            ProfileData saved = s.Saved;
            Assert.Equal(60, saved.coins);
            Assert.False(saved.GetEquipData(StoreScene.Meadow).isEquipped);
            Assert.Equal(2, saved.backgrounds.Length);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
