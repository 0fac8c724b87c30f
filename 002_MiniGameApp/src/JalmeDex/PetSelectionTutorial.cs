/*
 * Shows one page of a list at a time and resets to the first page each time the object is enabled.
 * Advancing from the last page marks the pet care tutorial done on the profile, saves, and hides
 * the tutorial object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex
{
    public class PetSelectionTutorial : MonoBehaviour
    {
        public GameObject[] pages;
        public int currentPage;

        public void NextPage()
        {
            
        }

        public virtual void toPage(int pageIncrement)
        {
            // On the last page the tutorial finishes and hides itself instead of moving on.
            if (currentPage == pages.Length - 1)
            {
                AppMain appMain = AppMain.GetAppMainInstance();
                appMain.player.GetProfileData().IsPetCareTutorialDone = true;
                appMain.SaveData();
                this.gameObject.SetActive(false);
                return;
            }

            this.currentPage += 1;

            this.OnPageChange();
        }

        void OnEnable()
        {
            this.currentPage = 0;
            this.OnPageChange();
        }

        public void OnPageChange()
        {
            // Only the page at currentPage stays active; all the others are deactivated.
            for (int i = 0; i < pages.Length; i++)
            {
                if (i == currentPage)
                {
                    pages[i].SetActive(true);
                }
                else
                {

                    pages[i].SetActive(false);
                }
            }
        }

        public void OnCareExit()
        {
            this.toPage(1);
        }
    }
}
