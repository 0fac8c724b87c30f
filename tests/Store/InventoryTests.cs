using System.Linq;
using JalmeDex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Job 10, accessories: the owned head and neck items listed, dragged onto the pet, worn, saved, taken off.</summary>
    public class InventoryTests : EngineTest
    {
        static void Own(ProfileData p, params string[] ids)
        {
            foreach (string id in ids)
            {
                p.AddItem(new EquipData(id, false), EquipType.Accessory);
            }
            p.IsInventoryTutorialDone = true;
        }

        static Vector2 OnScreen(Vector3 world)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(world);
            return new Vector2(p.x, p.y);
        }

        /// <summary>The player presses on the slot, drags to a screen point and lets go there; returns the accessory that
        /// followed the pointer.</summary>
        static AccessoryEquip Drag(AccessoryDisplay slot, Vector2 to)
        {
            EngineHost.MouseDown(0, slot.transform.position);
            EngineHost.Step(2);
            AccessoryEquip dragged = Object.FindObjectOfType<AccessoryEquip>();
            Assert.Same(slot.accessory.selectionIcon, dragged.GetComponent<Image>().sprite);
            EngineHost.SetMouse(to);
            EngineHost.Step();
            Assert.Equal(to, (Vector2)dragged.transform.position);
            EngineHost.MouseUp(0, to);
            EngineHost.Step(2);
            return dragged;
        }

        [Fact]
        public void AHatDraggedOntoThePetIsWornSavedAndTakenOff()
        {
            StoreHandles s = StoreScene.Start(p => Own(p, StoreScene.TopHat, StoreScene.Crown, StoreScene.Bowtie));
            PetAvatar avatar = s.Care.Avatar;
            Assert.True(EngineHost.Click(s.InventoryButton));
            EngineHost.RunSeconds(0.6f);

            // The crown needs level 6: only the top hat is on the head shelf, the bowtie on the neck shelf.
            Assert.Equal(new[] { true, false, false, false, false }, s.Heads.childItems.Select(c => c.gameObject.activeSelf));
            Assert.Equal(StoreScene.TopHat, s.Heads.childItems[0].accessory.itemID);
            Assert.Equal("Top Hat icon", s.Heads.childItems[0].icon.sprite.name);
            Assert.Equal(StoreScene.Bowtie, s.Necks.childItems[0].accessory.itemID);

            Vector2 head = OnScreen(avatar.headCollider.transform.position);
            AccessoryEquip dragged = Drag(s.Heads.childItems[0], head);
            Assert.True(dragged == null);
            Assert.Equal("Top Hat mouse", avatar.headAccessory.sprite.name);
            Assert.Equal(new[] { StoreScene.TopHat }, s.Saved.GetPet(PetType.MOUSE).equippedAccessories.Select(e => e.itemID));

            Assert.True(EngineHost.Click(s.Heads.transform.FindChild("Unequip").GetComponent<Button>()));
            Assert.Null(avatar.headAccessory.sprite);
            Assert.Empty(s.Saved.GetPet(PetType.MOUSE).equippedAccessories);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void HeadItemsPageInFivesAndANewHatReplacesTheWornOne()
        {
            for (int i = 0; i < 5; i++)
            {
                StoreScene.Accessory("head_cap" + i, "Cap " + i, AccessoryType.Head, 10, 1);
            }
            StoreHandles s = StoreScene.Start(p =>
            {
                Own(p, StoreScene.TopHat, StoreScene.Bowtie, "head_cap0", "head_cap1", "head_cap2", "head_cap3", "head_cap4");
                p.GetPet(PetType.MOUSE).equippedAccessories = new[] { new EquipData(StoreScene.TopHat, true), new EquipData(StoreScene.Bowtie, true) };
            });
            PetAvatar avatar = s.Care.Avatar;
            Assert.Equal("Top Hat mouse", avatar.headAccessory.sprite.name);
            Assert.Equal("Bowtie mouse", avatar.neckAccessory.sprite.name);
            EngineHost.Click(s.InventoryButton);
            EngineHost.RunSeconds(0.6f);

            Assert.All(s.Heads.childItems, c => Assert.True(c.gameObject.activeSelf));
            Assert.True(s.Heads.nextButton.gameObject.activeSelf);
            Assert.False(s.Necks.nextButton.gameObject.activeSelf);
            Assert.True(EngineHost.Click(s.Heads.nextButton));
            Assert.Equal(new[] { true, false, false, false, false }, s.Heads.childItems.Select(c => c.gameObject.activeSelf));
            Assert.Equal("head_cap4", s.Heads.childItems[0].accessory.itemID);
            EngineHost.Click(s.Heads.nextButton);
            Assert.Equal("head_cap4", s.Heads.childItems[0].accessory.itemID);

            Drag(s.Heads.childItems[0], OnScreen(avatar.bodyCollider.transform.position));
            Assert.Equal("Cap 4 mouse", avatar.headAccessory.sprite.name);
            Assert.Equal(new[] { StoreScene.Bowtie, "head_cap4" }, s.Saved.GetPet(PetType.MOUSE).equippedAccessories.Select(e => e.itemID));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AnAccessoryLetGoOffThePetIsNotWorn()
        {
            StoreHandles s = StoreScene.Start(p => Own(p, StoreScene.Bowtie));
            EngineHost.Click(s.InventoryButton);
            EngineHost.RunSeconds(0.6f);

            AccessoryEquip dragged = Drag(s.Necks.childItems[0], new Vector2(20, 20));
            Assert.True(dragged == null);
            Assert.Null(s.Care.Avatar.neckAccessory.sprite);
            Assert.Empty(s.Saved.GetPet(PetType.MOUSE).equippedAccessories);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
