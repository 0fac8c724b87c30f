/*
 * Drives the store scene's inventory, where owned accessories appear on head and neck shelves in
 * pages of five. Dragging from a slot onto the pet's colliders wears an item, the profile saves
 * it, and Unequip removes it. OpenInventory prepares the profile and opens the popup, Drag
 * simulates press, move and release, and OnScreen turns a collider's world position into the
 * screen point the pointer must reach. Worn reads the mouse's equipped ids from the profile saved
 * on disk, not from memory, so every wear check also proves a save.
 */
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
        /// <summary>
        /// Only a list of more than five owned ids also starts the mouse wearing the top hat and
        /// bowtie; the paging test is the only one that passes seven.
        /// </summary>
        static StoreHandles OpenInventory(params string[] owned)
        {
            StoreHandles s = StoreScene.Start(p =>
            {
                foreach (string id in owned)
                {
                    p.AddItem(new EquipData(id, false), EquipType.Accessory);
                }
                p.IsInventoryTutorialDone = true;
                if (owned.Length > 5)
                {
                    p.GetPet(PetType.MOUSE).equippedAccessories = new[] { new EquipData(StoreScene.TopHat, true), new EquipData(StoreScene.Bowtie, true) };
                }
            });
            Assert.True(EngineHost.Click(s.InventoryButton));
            // 0.6 s lets the popup finish opening before its slots are used.
            EngineHost.RunSeconds(0.6f);
            return s;
        }

        static Vector2 OnScreen(Component c) => Camera.main.WorldToScreenPoint(c.transform.position);

        static string[] Worn(StoreHandles s) => s.Saved.GetPet(PetType.MOUSE).equippedAccessories.Select(e => e.itemID).ToArray();

        /// <summary>The player presses on the slot, drags to a screen point and lets go; returns what followed the pointer.</summary>
        static AccessoryEquip Drag(AccessoryDisplay slot, Vector2 to)
        {
            // Pressing on the slot spawns the item. After two frames exactly one AccessoryEquip
            // exists, showing the slot's selection icon.
            EngineHost.MouseDown(0, slot.transform.position);
            EngineHost.Step(2);
            AccessoryEquip dragged = Object.FindObjectOfType<AccessoryEquip>();
            Assert.Same(slot.accessory.selectionIcon, dragged.GetComponent<Image>().sprite);
            EngineHost.SetMouse(to);
            EngineHost.Step();
            Assert.Equal(to, (Vector2)dragged.transform.position);
            EngineHost.MouseUp(0, to);
            EngineHost.Step(2);
            // After release the dragged object is destroyed wherever it landed, so the returned
            // reference already compares equal to null under Unity's equality.
            Assert.True(dragged == null);
            return dragged;
        }

        [Fact]
        public void AHatDraggedOntoThePetIsWornSavedAndTakenOff()
        {
            StoreHandles s = OpenInventory(StoreScene.TopHat, StoreScene.Crown, StoreScene.Bowtie);
            // The crown needs level 6: only the top hat is on the head shelf, the bowtie on the neck shelf.
            Assert.Equal(new[] { true, false, false, false, false }, s.Heads.childItems.Select(c => c.gameObject.activeSelf));
            Assert.Equal("Top Hat icon", s.Heads.childItems[0].icon.sprite.name);
            Assert.Equal(StoreScene.Bowtie, s.Necks.childItems[0].accessory.itemID);

            // Dropping on the head collider puts the mouse variant of the sprite on the avatar and
            // saves the top hat as worn.
            Drag(s.Heads.childItems[0], OnScreen(s.Care.Avatar.headCollider));
            Assert.Equal("Top Hat mouse", s.Care.Avatar.headAccessory.sprite.name);
            Assert.Equal(new[] { StoreScene.TopHat }, Worn(s));

            // Unequip clears the head sprite and the saved worn list.
            Assert.True(EngineHost.Click(s.Heads.transform.FindChild("Unequip").GetComponent<Button>()));
            Assert.Null(s.Care.Avatar.headAccessory.sprite);
            Assert.Empty(Worn(s));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void HeadItemsPageInFivesAndANewHatReplacesTheWornOne()
        {
            // Five level-1 caps plus the top hat make six head items: a full first page and one
            // item on the second. With seven ids owned, the top hat and bowtie also start out
            // worn.
            string[] caps = Enumerable.Range(0, 5).Select(i => "head_cap" + i).ToArray();
            foreach (string cap in caps)
            {
                StoreScene.Accessory(cap, cap, AccessoryType.Head, 10, 1);
            }
            StoreHandles s = OpenInventory(caps.Concat(new[] { StoreScene.TopHat, StoreScene.Bowtie }).ToArray());
            // What the pet wore is on the avatar when the scene comes up.
            Assert.Equal("Bowtie mouse", s.Care.Avatar.neckAccessory.sprite.name);
            Assert.Equal("Top Hat mouse", s.Care.Avatar.headAccessory.sprite.name);

            Assert.All(s.Heads.childItems, c => Assert.True(c.gameObject.activeSelf));
            Assert.False(s.Necks.nextButton.gameObject.activeSelf);
            // Next shows a page with one active slot. A second Next still leaves the top hat in
            // the first slot.
            Assert.True(EngineHost.Click(s.Heads.nextButton));
            Assert.Equal(new[] { true, false, false, false, false }, s.Heads.childItems.Select(c => c.gameObject.activeSelf));
            EngineHost.Click(s.Heads.nextButton);
            Assert.Equal(StoreScene.TopHat, s.Heads.childItems[0].accessory.itemID);

            // Back on page one, the fifth cap is dropped on the body collider rather than the
            // head, yet it is still worn on the head and replaces the top hat. The saved list then
            // holds the bowtie first.
            EngineHost.Click(s.Heads.prevButton);
            Drag(s.Heads.childItems[4], OnScreen(s.Care.Avatar.bodyCollider));
            Assert.Equal("head_cap4 mouse", s.Care.Avatar.headAccessory.sprite.name);
            Assert.Equal(new[] { StoreScene.Bowtie, "head_cap4" }, Worn(s));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AHatBoughtPastAFullPageIsOnTheNextPage()
        {
            // Exactly five caps fill a single page, so Next stays hidden until a sixth head item
            // is owned.
            string[] caps = Enumerable.Range(0, 5).Select(i => "head_cap" + i).ToArray();
            foreach (string cap in caps)
            {
                StoreScene.Accessory(cap, cap, AccessoryType.Head, 10, 1);
            }
            StoreHandles s = OpenInventory(caps);
            Assert.False(s.Heads.nextButton.gameObject.activeSelf);
            // The inventory is closed and 0.6 s allowed before the store is opened. The store
            // tutorial flag is set first.
            EngineHost.Click(s.Inventory.backButtonRect.GetComponent<Button>());
            EngineHost.RunSeconds(0.6f);

            s.Data.IsStoreTutorialDone = true;
            Assert.True(EngineHost.Click(s.StoreButton));
            EngineHost.Step();
            // The right arrow moves to the food store's second page, which holds the top hat and
            // crown.
            EngineHost.Click(s.FoodStore.rightButton.GetComponent<Button>());
            EngineHost.Step();
            Assert.True(EngineHost.Click(s.FoodStore.GetComponentsInChildren<BuyableItem>().First(b => b.name == StoreScene.TopHat).buyButton));
            EngineHost.Click(s.FoodStore.transform.FindChild("Close").GetComponent<Button>());
            Assert.True(EngineHost.Click(s.InventoryButton));
            EngineHost.RunSeconds(0.6f);
            // The bought hat is the sixth head item, so it appears first on the second page.
            Assert.True(EngineHost.Click(s.Heads.nextButton));
            Assert.Equal(StoreScene.TopHat, s.Heads.childItems[0].accessory.itemID);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AnAccessoryLetGoOffThePetIsNotWorn()
        {
            StoreHandles s = OpenInventory(StoreScene.Bowtie);
            // (20, 20) is a screen point away from the pet's colliders, so the release equips
            // nothing.
            Drag(s.Necks.childItems[0], new Vector2(20, 20));
            Assert.Null(s.Care.Avatar.neckAccessory.sprite);
            Assert.Empty(Worn(s));
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
