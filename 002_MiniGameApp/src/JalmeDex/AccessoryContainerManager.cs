/*
 * Lists the owned accessories of one accessory type that the current pet's level has unlocked,
 * five per page, and lets the player page through them or remove the worn one. Each enable
 * rebuilds the list from profile data through UpdateItemDisplay. That method sets the page count
 * and navigation, then hands the current page to UpdateAccessoryItems. NextPage and PreviousPage
 * only move the page index and redraw. The filtered array, page count and page index are shared
 * between these methods, so UpdateItemDisplay has to run before any paging.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex { 
    public class AccessoryContainerManager : MonoBehaviour
    {
        public AccessoryType type;
        public List<AccessoryDisplay> childItems;
        public PageIndicator pageIndicator;
        public Button prevButton;
        public Button nextButton;

        AccessoryEquip[] accessoryItems;
        int numPages;
        int page;

        /// <summary>
        /// Must not exceed childItems.Count, since UpdateAccessoryItems indexes one child slot per
        /// position on a page.
        /// </summary>
        int numPerPage = 5;

        void OnEnable()
        {
            UpdateItemDisplay();
        }

        public void IncreaseItemIndex()
        {

        }

        public void DecreaseItemIndex()
        {

        }

        /// <summary>
        /// Removes the worn accessory of this container's type through the InventoryPopup above
        /// this object, then flags that popup as changed.
        /// </summary>
        public void Unequip()
        {
            InventoryPopup inventoryPopup = this.GetComponentInAncestors<InventoryPopup>();
            inventoryPopup.UnequipAccessory(type);
            inventoryPopup.OnChangesMade();
        }

        public void UpdateItemDisplay()
        {
            ProfileData profileData = AppMain.GetAppMainInstance().player.GetProfileData();
            PetData petData = Pet.GetInstance().petData;
            EquipData[] equippedAccessories = profileData.accessories;

            List<AccessoryEquip> matchingAccessories = new List<AccessoryEquip>();

            for (int i = 0; i < equippedAccessories.Length; ++i)
            {
                AccessoryEquip equip = (AccessoryEquip)equippedAccessories[i].ConvertToEquippableItem();
                // Accessories of other slot types, and those above the pet's level, are left out
                // of the list rather than shown locked.
                if (equip.accessoryType == type) {
                    if (petData.petLVL >= equip.unlockLevel) {
                        matchingAccessories.Add(equip);
                    }
                }
            }

            accessoryItems = matchingAccessories.ToArray();
            // For example, 12 matching accessories give ceil(12 / 5.0) = 3 pages, and none give 0
            // pages.
            numPages = Mathf.CeilToInt((float)accessoryItems.Length / numPerPage);
            // A shrunk list keeps the page in range, on its last page.
            page = Mathf.Min(page, Mathf.Max(numPages - 1, 0));

            // The navigation shows with more than one page only; it comes back once the count grows.
            nextButton.gameObject.SetActive(numPages > 1);
            prevButton.gameObject.SetActive(numPages > 1);
            pageIndicator.gameObject.SetActive(numPages > 1);

            pageIndicator.SetupPageIndicator(numPages, 200, 25, false);
            UpdateAccessoryItems();
        }

        public void NextPage()
        {
            page = Mathf.Clamp(page + 1, 0, numPages - 1);
            UpdateAccessoryItems();
        }

        public void PreviousPage()
        {
            page = Mathf.Clamp(page - 1, 0, numPages - 1);
            UpdateAccessoryItems();
        }

        void UpdateAccessoryItems()
        {
            pageIndicator.SetCurrentPage(page);

            // With 12 items, page 2 starts at index 10: it fills slots 0 and 1 and hides slots 2
            // to 4.
            int firstItemInPage = numPerPage * page;
            for (int i = 0; i < numPerPage; ++i)
            {
                int accessoryItemIdx = firstItemInPage + i;
                if (accessoryItemIdx < accessoryItems.Length)
                {
                    childItems[i].gameObject.SetActive(true);
                    childItems[i].SetAccessory(accessoryItems[accessoryItemIdx]);
                }
                else
                {
                    childItems[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
