/*
 * Shows the profile name and pages through the profile's pets, one container per page. SetupUI
 * runs on every OpenPopup. It binds each pet to a container, destroys the containers that are not
 * needed, and shrinks the container array to the pet count. UpdateUI then shows only the current
 * page's container and the navigation buttons that apply. NextPage and PrevPage change the page
 * and call UpdateUI.
 */
using UnityEngine;
using JalmeDex;
using UnityEngine.UI;

namespace JalmeDex
{
    public class ProfilePopup : FloatingPetCarePopup
    {
        #region Data Members
        public Text accountText;
        public UnityEngine.UI.Button nextButton;
        public UnityEngine.UI.Button prevButton;
        public PageIndicator pageIndicator;
        public ProfilePetContainer[] petContainers;

        private int currentPage = 0;
        #endregion

        #region Methods

        void SetupUI()
        {
            var appMain = AppMain.GetAppMainInstance();
            accountText.text = appMain.player.GetProfileData().profileName;

            var petDataList = appMain.player.GetProfileData().petData.ToArray();
            var petContainersArray = new ProfilePetContainer[petDataList.Length];
            // Containers beyond the pet count are destroyed at once, so they are gone before the
            // array is replaced. After the first open the array holds only as many containers as
            // there are pets, so later opens find no extras.
            for(int i=0; i<petContainers.Length; i++)
            {
                if(i < petDataList.Length)
                {
                    petContainers[i].SetPet(petDataList[i]);
                    petContainersArray[i] = petContainers[i];
                }
                else
                {
                    DestroyImmediate(petContainers[i].gameObject);
                }
            }
            petContainers = petContainersArray;
            Debug.Log("[Profile Popup] Setup Pet Count: " + petDataList.Length);

            pageIndicator.SetupPageIndicator(petDataList.Length);
            // Every open starts on the first pet.
            currentPage = 0;

            UpdateUI();
        }

        void UpdateUI()
        {
            //Set Active next and previous buttons
            prevButton.gameObject.SetActive(currentPage > 0 && petContainers.Length > 1);
            // With one pet both buttons stay hidden. With three pets, page 0 shows only next, page
            // 1 shows both, and page 2 shows only previous.
            nextButton.gameObject.SetActive(currentPage < petContainers.Length - 1 && petContainers.Length > 1);

            //show and hide current pet info
            pageIndicator.SetCurrentPage(currentPage);
            for(int i=0; i<petContainers.Length; i++)
            {
                if(i == currentPage)
                    petContainers[i].gameObject.SetActive(true);
                else
                    petContainers[i].gameObject.SetActive(false);
            }
        }

        public void NextPage()
        {
            currentPage = Mathf.Clamp(currentPage + 1, 0, petContainers.Length);
            UpdateUI();
        }

        public void PrevPage()
        {
            currentPage = Mathf.Clamp(currentPage - 1, 0, petContainers.Length);
            UpdateUI();
        }

        public override void OpenPopup()
        {
            base.OpenPopup();

            SetupUI();
        }

        #endregion
    }
}
