/*
 * Pages the profile's items of one need type onto a fixed set of slot displays. Each time the
 * object is enabled, UpdateItemDisplay picks the matching profile list, keeps only items the pet's
 * level has unlocked, counts pages, sets up the page indicator and buttons, and calls UpdateItems
 * to fill the slots for the current page. NextPage and PreviousPage move the page within range and
 * refill. Unknown need types get an empty list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
namespace JalmeDex
{
    public class ItemContainerManager : MonoBehaviour
    {
        public NeedType inventoryType;
        [UnityEngine.SerializeField]
        private int numPerPage = 5;
        public List<ItemContainerDisplay> childItems;
        public PageIndicator pageIndicator;
        public Button prevButton;
        public Button nextButton;

        /// <summary>
        /// usableItems and itemsData are parallel: the same index holds an item and its saved data.
        /// </summary>
        private UsableItem[] usableItems;
        private ItemData[] itemsData;

        private int numPages;
        private int page;

        void OnEnable()
        {
            UpdateItemDisplay();
        }
        public void UpdateItemDisplay()
        {
            ProfileData profile = AppMain.GetAppMainInstance().player.GetProfileData();
            PetData petData = Pet.GetInstance().petData;

            ItemData[] items;
            switch (inventoryType)
            {
                case NeedType.FUN:
                    items = profile.funItems;
                    break;
                case NeedType.HYGIENE:
                    items = profile.hygieneItems;
                    break;
                case NeedType.HUNGER:
                    items = profile.foodItems;
                    break;
                default:
                    items = new ItemData[0];
                    break;
            }

            List<UsableItem> availableUsables = new List<UsableItem>();
            List<ItemData> availableData = new List<ItemData>();
            for (int i = 0; i < items.Length; i++)
            {
                UsableItem usableItem = items[i].ConvertToUsableItem();
                // Locked items are left out entirely, so they take no slot and add no pages.
                if (petData.petLVL >= usableItem.unlockLevel)
                {
                    availableUsables.Add(usableItem);
                    availableData.Add(items[i]);
                }
            }

            usableItems = availableUsables.ToArray();
            itemsData = availableData.ToArray();

            // Rounds up: 12 items at 5 per page gives 2.4, so 3 pages; no items gives 0 pages.
            numPages = Mathf.CeilToInt((usableItems.Length / (float)numPerPage));
            // A shrunk list keeps the page in range, on its last page.
            page = Mathf.Min(page, Mathf.Max(numPages - 1, 0));
            // The buttons show with more than one page, so they come back after the count grows.
            nextButton.gameObject.SetActive(numPages > 1);
            prevButton.gameObject.SetActive(numPages > 1);
            pageIndicator.gameObject.SetActive(numPages > 1);
            pageIndicator.SetupPageIndicator(numPages);

            UpdateItems();
        }

        public void NextPage()
        {
            // Clamp stops at the last page, so pressing Next there redraws the same page.
            page = Mathf.Clamp(page + 1, 0, numPages - 1);
            UpdateItems();
        }

        public void PreviousPage()
        {
            page = Mathf.Clamp(page - 1, 0, numPages - 1);
            UpdateItems();
        }

        void UpdateItems()
        {
            pageIndicator.SetCurrentPage(page);
            // Page 1 at 5 per page shows items 5 to 9; childItems needs at least numPerPage
            // entries, and slots past the item count are hidden.
            int currentStartingIndex = numPerPage * page;
            for (int i = 0; i < numPerPage; i++)
            {
                int itemIndex = currentStartingIndex + i;
                if (itemIndex < usableItems.Length)
                {
                    childItems[i].gameObject.SetActive(true);
                    childItems[i].SetUsableItem(usableItems[itemIndex], itemsData[itemIndex]);
                }
                else
                {
                    childItems[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
