using System.Linq;
using JalmeDex;
using SOLNONORAnalytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Job 11, habitats: the pet type's owned backgrounds listed; one chosen is set, saved and shown.</summary>
    public class HabitatTests : EngineTest
    {
        [Fact]
        public void ChoosingAnOwnedBackgroundSetsItSavesAndShowsIt()
        {
            StoreHandles s = StoreScene.Start(p =>
            {
                p.AddItem(new EquipData(StoreScene.Meadow, false), EquipType.Background);
                p.AddItem(new EquipData(PetCareScene.BackgroundId(PetType.KITTEN), true), EquipType.Background);
            });
            string home = PetCareScene.BackgroundId(PetType.MOUSE);
            Assert.Equal(home, s.Care.Manager.background.GetComponent<BackgroundEquip>().itemID);
            Assert.True(EngineHost.Click(s.HabitatsButton));
            EngineHost.Step();

            // The kitten's background is not offered to the mouse.
            Assert.Equal(new[] { true, true, false }, s.Backgrounds.childItems.Select(c => c.gameObject.activeSelf));
            Assert.Equal(new[] { home, StoreScene.Meadow }, s.Backgrounds.childItems.Take(2).Select(c => c.background.itemID));
            Assert.Equal(StoreScene.Meadow, s.Backgrounds.childItems[1].imageIcon.sprite.name);
            Assert.False(s.Backgrounds.nextButton.gameObject.activeSelf);

            Assert.True(EngineHost.Click(s.Backgrounds.childItems[1].GetComponent<Button>()));
            EngineHost.Step();
            GameObject shown = s.Care.Manager.background;
            Assert.Equal(StoreScene.Meadow, shown.GetComponent<BackgroundEquip>().itemID);
            Assert.Single(Object.FindObjectsOfType<BackgroundEquip>());
            ProfileData saved = s.Saved;
            Assert.True(saved.GetEquipData(StoreScene.Meadow).isEquipped);
            Assert.False(saved.GetEquipData(home).isEquipped);
            Assert.True(saved.GetEquipData(PetCareScene.BackgroundId(PetType.KITTEN)).isEquipped);
            Assert.Equal(StoreScene.Meadow, SOLNONORAnalyticsClass.Events.Last(e => e.Name == "ItemUsage")["itemID"]);

            // The same one again changes nothing and logs nothing.
            int events = SOLNONORAnalyticsClass.Events.Count;
            EngineHost.Click(s.Backgrounds.childItems[1].GetComponent<Button>());
            EngineHost.Step();
            Assert.Same(shown, s.Care.Manager.background);
            Assert.Equal(events, SOLNONORAnalyticsClass.Events.Count);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
