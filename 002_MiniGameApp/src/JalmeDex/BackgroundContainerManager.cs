/*
 * Lists the owned backgrounds made for the current pet's type, three per page, and pages through
 * them. Start runs SetupItemDisplay once. It looks up each owned background's ID in the item
 * loader, keeps those whose pet type matches, sets the page count and hides navigation when there
 * is at most one page. UpdateHabitats then fills the child slots for the current page, and
 * NextPage and PreviousPage call it again after moving the index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex { 
    public class BackgroundContainerManager : MonoBehaviour
    {
        public List<BackgroundDisplay> childItems;
        public PageIndicator pageIndicator;
        public Button prevButton;
        public Button nextButton;

        BackgroundItemAsset[] habitats;
        int numPages;
        int page;

        /// <summary>
        /// childItems needs at least this many entries, one per slot on a page.
        /// </summary>
        int numPerPage = 3;

        void Start()
        {
            SetupItemDisplay();
        }

        public void SetupItemDisplay()
        {
            PetType petType = AppMain.GetAppMainInstance().petObject.GetComponent<Pet>().petData.petType;

            ProfileData profileData = AppMain.GetAppMainInstance().player.GetProfileData();
            EquipData[] ownedHabitats = profileData.backgrounds;
            for (int i = 0; i < ownedHabitats.Length; ++i)
            {
                Debug.Log("EquipData: " + ownedHabitats[i].itemID);
            }

            List<BackgroundItemAsset> matchingBackgrounds = new List<BackgroundItemAsset>();

            for (int i = 0; i < ownedHabitats.Length; ++i)
            {
                // The cast requires every ID in profileData.backgrounds to resolve to a
                // BackgroundItemAsset.
                BackgroundItemAsset bg = (BackgroundItemAsset)ItemLoader.GetInstance().GetEquipAsset(ownedHabitats[i].itemID);
                if (bg.petType == petType)
                {
                    matchingBackgrounds.Add(bg);
                }
            }

            habitats = matchingBackgrounds.ToArray();
            // For example, 7 matching backgrounds make ceil(7 / 3.0) = 3 pages.
            numPages = Mathf.CeilToInt((float)habitats.Length / numPerPage);

            if (numPages <= 1)
            {
                nextButton.gameObject.SetActive(false);
                prevButton.gameObject.SetActive(false);
                pageIndicator.gameObject.SetActive(false);
            }

            pageIndicator.SetupPageIndicator(numPages, 200, 25, false);
            UpdateHabitats();
        }

        public void NextPage()
        {
            page = Mathf.Clamp(page + 1, 0, numPages - 1);
            UpdateHabitats();
        }

        public void PreviousPage()
        {
            page = Mathf.Clamp(page - 1, 0, numPages - 1);
            UpdateHabitats();
        }

        void UpdateHabitats()
        {
            pageIndicator.SetCurrentPage(page);

            // On page 2 of those 7, only index 6 shows, in slot 0; slots 1 and 2 are hidden.
            int firstItemInPage = numPerPage * page;
            for (int i = 0; i < numPerPage; ++i)
            {
                int habitatItemIdx = firstItemInPage + i;
                if (habitatItemIdx < habitats.Length)
                {
                    childItems[i].gameObject.SetActive(true);
                    childItems[i].SetBackgroundEquip(habitats[habitatItemIdx]);
                }
                else
                {
                    childItems[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
