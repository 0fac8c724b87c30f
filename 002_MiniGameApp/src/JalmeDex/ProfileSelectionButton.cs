/*
 * A profile-selection button that either stands for a stored profile or creates a new one. Start
 * caches the ProfileSelectionManager. setProfileData binds a profile and writes its name into the
 * first Text under the button. On click, a profile button passes its profile number to the
 * manager, while the create button calls the manager's parameterless overload. Each then calls
 * SetButtonActive, with true for a profile and false for creation. HighlightButton swaps the
 * sprites on the button's own Image and on its child named "inText".
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex
{
    public class ProfileSelectionButton : BaseButton
    {
        private ProfileSelectionManager profileManager;

        private ProfileData _assignedProfileData;

        public bool isCreateNewProfileButton = false;
        public Sprite HighlightedSprite;
        public Sprite inPanelHighlightSprite;
        public Sprite IdleSprite;
        public Sprite inPanelIdleSprite;

        protected override void Start()
        {
            base.Start();
            profileManager = ProfileSelectionManager.GetInstance();
        }

        public void setProfileData(ProfileData profileData)
        {
            _assignedProfileData = profileData;
            // The label is the first Text found on this object or its children.
            updateText(_assignedProfileData.profileName);
        }

        public ProfileData AssignedProfileData
        {
            get { return _assignedProfileData; }
        }

        protected override void OnClick()
        {
            base.OnClick();

            // Only non-create buttons read the assigned profile, so the create button needs no
            // profile data.
            if (!isCreateNewProfileButton) {
                profileManager.OnProfileButtonClicked (_assignedProfileData.profileNumber);
                profileManager.SetButtonActive (true, true);
            } else {
                profileManager.OnProfileButtonClicked ();
                profileManager.SetButtonActive (false, true);
            }
        }

        private void updateText(string name)
        {
            this.gameObject.GetComponentInChildren<Text>().text = name;
        }

        public void HighlightButton(bool isHighlight)
        {
            if (isHighlight) {
                GetComponent<Image> ().sprite = HighlightedSprite;
                transform.FindChild("inText").GetComponent<Image> ().sprite = inPanelHighlightSprite;
            } else {
                GetComponent<Image> ().sprite = IdleSprite;
                transform.FindChild("inText").GetComponent<Image> ().sprite = inPanelIdleSprite;
            }
        }
    }
}
