/*
 * Runs the profile selection screen: it rebuilds a column of buttons from the saved profile list,
 * with a create-new button first and one button per profile after it. It also tracks which profile
 * number is selected, with -1 meaning the create-new entry. Continue either opens the new-profile
 * popup or loads the chosen profile, adds any missing starting backgrounds, saves and fades to the
 * pet care or pet selection scene. Creating a profile validates the typed name, builds the
 * starting inventory, saves it, makes it current and changes to pet selection. Start must run
 * before any button callback, since it captures the play button position and builds buttonList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex
{
    public class ProfileSelectionManager : MonoBehaviour
	{
        private const float PROFILE_BUTTON_POSITION_MARGIN = 0;

        // UI PROPERTIES
        public GameObject newProfilePopup;
        /// <summary>
        /// Start subscribes to this field so each edit has its first letter upper-cased.
        /// </summary>
        public InputField newProfileNameInput;
        public GameObject invalidNamePopup;

        /// <summary>
        /// Each profile button is an instance of the profileButton prefab parented under this
        /// container; Start only logs an error when either is missing and then carries on.
        /// </summary>
        public GameObject profileButtonsContainer		= null;
		public GameObject profileButton					= null;
        /// <summary>
        /// Resized by AdaptArea after every rebuild so scrolling covers all buttons.
        /// </summary>
        public ScrollAreaSizeAdapt ScrollArea;

        /// <summary>
        /// Index 0 is always the create-new button, and the entries after it follow the order of
        /// ProfileSaverLoader.GetProfileList. GenerateButtons destroys and refills it, and
        /// HighlightSelectedProfile relies on this layout.
        /// </summary>
        private List<GameObject> buttonList             = new List<GameObject>();
        private ProfileSelectionButton[] _profileButtonsArray;
		private List<ProfileData> profileList 			= new List<ProfileData>();
		private ProfileData[] _profileArray             = null;
		/// <summary>
		/// Holds a profileNumber, not a list index; a negative value makes the continue button open
		/// the new-profile popup instead of loading.
		/// </summary>
		public int _selectedProfileNumber               = -1;
		private int _numberOfProfiles 					= 0;

        public GameObject clearButton					= null;
		public GameObject playButton					= null;
        /// <summary>
        /// Captured once in Start so SetButtonActive can put the play button back after centring
        /// it.
        /// </summary>
        private Vector3 startingPlayButtonPosition;

        /// <summary>
        /// Each starting asset array is converted into the inventory of every new profile; starting
        /// backgrounds are also added to existing profiles that lack them on continue.
        /// </summary>
        public UsableItem[] startingFunItems;
        public UsableItem[] startingHygieneItems;
        public UsableItem[] startingFoodItems;
        public EquippableItemAsset[] startingBackgrounds;
        public EquippableItemAsset[] startingAccessories;

        /// <summary>
        /// Awake overwrites this on every instance, so GetInstance returns the most recently
        /// awakened manager.
        /// </summary>
        private static ProfileSelectionManager __instance;
        public static ProfileSelectionManager GetInstance()
        {
            return __instance;
        }

        void Awake()
        {
            __instance = this;
        }

        // Use this for initialization
        void Start()
        {
            // The argument is ignored; ValueChangeCheck re-reads the field text itself.
            newProfileNameInput.onValueChange.AddListener((string a) =>
            {
                ValueChangeCheck();
            });

            if(profileButtonsContainer == null)
            {
                Debug.LogError("profileButtonsContainer should not be null!");
            }

            if(profileButton == null)
            {
                Debug.LogError("profileButton should not be null!");
            }
            // Read before any SetButtonActive call can shift it, so this is the layout position.
            startingPlayButtonPosition = playButton.GetComponent<RectTransform>().anchoredPosition3D;
            GenerateButtons();
        }

        public void ValueChangeCheck()
        {
            // Needed because input[0] would throw on an empty string.
            if(string.IsNullOrEmpty(newProfileNameInput.text))
            {
                return;
            }
            string input = newProfileNameInput.text;
            // For example "rex" becomes "Rex"; only the first character changes and the rest is
            // kept as typed.
            newProfileNameInput.text = char.ToUpper(input[0]) + input.Substring(1);
        }

		/// <summary>
		/// The parameterless overload stands for the create-new button: it clears the selection to
		/// -1 and highlights only that button.
		/// </summary>
		public void OnProfileButtonClicked()
		{
			setSelectedProfile(-1);
            HighlightCreateProfile();
        }

        /// <summary>
        /// profileNum is the profile's profileNumber, matched against each button's assigned data
        /// when highlighting.
        /// </summary>
        public void OnProfileButtonClicked(int profileNum)
        {
            setSelectedProfile(profileNum);
            HighlightSelectedProfile(profileNum);
        }

        public void OnContinueButtonClicked()
        {
            AppMain appMain = AppMain.GetAppMainInstance();
            if (_selectedProfileNumber < 0)
            {
                newProfilePopup.SetActive(true);
                return;
            }
            else
            {   
                // Requires the selected number to exist in the saved list, because the result of
                // Find is dereferenced directly.
                appMain.LoadProfileNumber(JalmeDex.ProfileSaverLoader.GetProfileList().Find(x => x.profileNumber == _selectedProfileNumber).profileNumber);

                //Add starting items that the current profile doesn't have.
                ProfileData savedProfile = appMain.player.GetProfileData();
                // Backgrounds are matched by itemID. For example, a profile holding A with
                // starting backgrounds A and B gets B appended, already equipped.
                EquipData[] backgrounds = savedProfile.backgrounds;
                List<EquipData> updatedBackgrounds = new List<EquipData>(backgrounds);

                //Search for starting backgrounds that the player doesn't have.
                for (int i = 0; i < startingBackgrounds.Length; i++)
                {
                    bool isSame = false;
                    for (int k = 0; k < backgrounds.Length; k++)
                    {
                        if (backgrounds[k].itemID == startingBackgrounds[i].itemID)
                        {
                            isSame = true;
                        }
                    }

                    if (!isSame)
                    {
                        EquipData newBg = startingBackgrounds[i].ConvertToEquipData();
                        newBg.isEquipped = true;
                        updatedBackgrounds.Add(newBg);
                    }
                }

                //Update player data and send it to SaveLoader to save the game.
                if(updatedBackgrounds.Count > backgrounds.Length){
                    savedProfile.backgrounds = updatedBackgrounds.ToArray();
                    ProfileSaverLoader.SaveProfileData(savedProfile);
                }
                // A profile that already has a pet goes straight to pet care; one without a pet
                // goes to pet selection first.
                if(savedProfile.HasPet())
                {
                    ScreenFader.GetInstance().FadeAndLoad("PetCareScene");
                }
                else
                {
                    ScreenFader.GetInstance().FadeAndLoad("PetSelectionScene");
                }
            }
        }

        public void OnDeleteProfileButtonClicked()
        {
            // The deletion runs only from the popup's confirm callback.
            ConfirmationPopUp.ShowPopUp("Are you sure you want to delete this profile?", DeleteProfile);
        }

        /// <summary>
        /// Deletes the selected profile, rebuilds the buttons from the saved list, then hides both
        /// action buttons, since no existing profile is highlighted any more.
        /// </summary>
        private void DeleteProfile() {
            ClearProfileAt(_selectedProfileNumber);
            GenerateButtons();
            SetButtonActive(false, false);
        }

        /// <summary>
        /// When only the play button is shown, its x is set to 0 and y is kept. Every other
        /// combination restores the position captured in Start, so hiding clear then showing both
        /// undoes the shift.
        /// </summary>
        public void SetButtonActive(bool clearButtonEnable, bool playButtonEnable){
            clearButton.SetActive(clearButtonEnable);
            playButton.SetActive(playButtonEnable);
            
            //Offset play button position if clear button is not enabled.
            RectTransform rect = playButton.GetComponent<RectTransform>();
            Vector3 newPosition;
            if(!clearButtonEnable && playButtonEnable){
                newPosition = rect.anchoredPosition3D;
                newPosition.x = 0;
            } else {
                newPosition = startingPlayButtonPosition;
            }
            rect.anchoredPosition3D = newPosition;
        }

        /// <summary>
        /// Rebuilds every button from the saved list. Each one steps down by its own height: with a
        /// height of 100 and two profiles, the create button sits at y 0 and the profiles at -100
        /// and -200.
        /// </summary>
        void GenerateButtons()
        {
            profileList = ProfileSaverLoader.GetProfileList();
            _numberOfProfiles = ProfileSaverLoader.GetProfileList().Count;

            // Old buttons are destroyed first so repeated rebuilds after a delete do not stack
            // duplicates.
            if(buttonList.Count > 0)
            {
                for(int i = 0; i < buttonList.Count; i++)
                {
                    Destroy(buttonList[i]);
                }
                buttonList.Clear();
            }

            int profileIndex = 0;
            // new account button
            GameObject newButtonObject = Instantiate(profileButton, Vector3.zero, Quaternion.identity) as GameObject;
            newButtonObject.name = "New Account Button";

            RectTransform rect = newButtonObject.GetComponent<RectTransform>();
            rect.SetParent(profileButtonsContainer.transform, false);
            rect.anchoredPosition = new Vector3(0, -rect.sizeDelta.y * (profileIndex), 0);
            // This flag is what HighlightCreateProfile checks to pick this button out.
            newButtonObject.GetComponent<ProfileSelectionButton>().isCreateNewProfileButton = true;
            buttonList.Add(newButtonObject);

            //profile asset label buttons
            while (profileIndex < _numberOfProfiles) {
                if (_numberOfProfiles > 0) {
                    GameObject newButtonObjectAsset = Instantiate(profileButton, Vector3.zero, Quaternion.identity) as GameObject;
                    newButtonObjectAsset.name = "slot_" + profileIndex;

                    RectTransform rectNew = newButtonObjectAsset.GetComponent<RectTransform>();
                    rectNew.SetParent(profileButtonsContainer.transform, false);
                    rectNew.anchoredPosition = new Vector3(0, -rectNew.sizeDelta.y * (profileIndex+1), 0);
                    ProfileSelectionButton selectionButton = newButtonObjectAsset.GetComponent<ProfileSelectionButton>();
                    // The profile is taken by the same index as the button, so button order
                    // matches list order.
                    selectionButton.setProfileData(ProfileSaverLoader.GetProfileList()[profileIndex]);
                    buttonList.Add(newButtonObjectAsset);
                    profileIndex++;
                }
            }
            ScrollArea.AdaptArea();
        }

        /// <summary>
        /// Converts each starting asset array into item data. Backgrounds are all marked equipped
        /// and accessories are not. The profile gets the next free number, an empty pet list and
        /// the starting coins, and is saved at once.
        /// </summary>
        void CreateNewProfile(string profileName) 
        {
            ItemData[] funItems = new ItemData[startingFunItems.Length];
            for (int i = 0; i < startingFunItems.Length; i++)
            {
                funItems[i] = startingFunItems[i].ConvertToItemData();
            }

            ItemData[] hygieneItems = new ItemData[startingHygieneItems.Length];
            for (int i = 0; i < startingHygieneItems.Length; i++)
            {
                hygieneItems[i] = startingHygieneItems[i].ConvertToItemData();
            }

            ItemData[] foodItems = new ItemData[startingFoodItems.Length];
            for(int i = 0; i < startingFoodItems.Length; i++)
            {
                foodItems[i] = startingFoodItems[i].ConvertToItemData();
            }

            EquipData[] backgrounds = new EquipData[startingBackgrounds.Length];
            for(int i = 0; i < startingBackgrounds.Length; i++)
            {
                backgrounds[i] = startingBackgrounds[i].ConvertToEquipData();
                backgrounds[i].isEquipped = true;
            }

            EquipData[] accessories = new EquipData[startingAccessories.Length];
            for(int i = 0; i < startingAccessories.Length; i++)
            {
                accessories[i] = startingAccessories[i].ConvertToEquipData();
            }

            ProfileData profile = new ProfileData(ProfileSaverLoader.GetAvailableProfileNum(),
                profileName, new List<PetData>(), foodItems, funItems, hygieneItems, backgrounds,
                accessories);
            profile.coins = Constants.STARTING_MONEY;

            ProfileSaverLoader.SaveProfileData(profile);
        }

        /// <summary>
        /// The name is trimmed, checked for emptiness, for profanity in lower case and against a
        /// pattern allowing only letters, digits, spaces and apostrophes. It is then compared
        /// without case against profileList as last loaded by GenerateButtons. For example, "  ann
        /// " becomes "ann" and is rejected if "Ann" exists.
        /// </summary>
        public void CreateNewProfileAndLoadNewScene() 
        {
            string accountName = newProfileNameInput.text;

			//trim white spaces
			accountName = accountName.Trim ();
                        
            if (string.IsNullOrEmpty(accountName)) 
            {
                InformationPopup.ShowPopup("Please enter your name.");
                return;
            }

			//local profanity check
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex("^[a-zA-Z0-9 ']*$");
            if (StringExtensions.ContainsProfanity(accountName.ToLower()) || !rx.IsMatch(accountName))
			{
                InformationPopup.ShowPopup("Invalid Name. Please choose another name.");
                return;
            }

			for ( int i =0; i < profileList.Count; i++) {
				if (profileList[i].profileName.ToLower() == accountName.ToLower()) {
                    InformationPopup.ShowPopup("Name already exists. Please choose another name.");
                    return;
                }
			}

            CreateNewProfile(accountName);

            //get the profile you created
            _selectedProfileNumber = JalmeDex.ProfileSaverLoader.GetProfileList()[JalmeDex.ProfileSaverLoader.GetProfileList().Count - 1].profileNumber;
            ProfileData profile = JalmeDex.ProfileSaverLoader.GetProfileList().Find(x => x.profileNumber == _selectedProfileNumber);

            //set the current profile
            AppMain.GetAppMainInstance().player.SetCurrentProfile(profile);

            // Changes scene through the loading screen rather than the fader used by continue.
            SceneHelper.ChangeSceneTo("PetSelectionScene");
		}

        void ClearProfileAt(int profileNumber) 
        {
            ProfileSaverLoader.ClearProfileAt(profileNumber);
        }

        void setSelectedProfile(int profileNum)
        {
			_selectedProfileNumber = profileNum;
        }

        /// <summary>
        /// Matches buttons by profileNumber. Index 0 is skipped because the create button never
        /// receives profile data, and it is unhighlighted separately at the end.
        /// </summary>
        private void HighlightSelectedProfile(int profileNum)
        {
            for(int i = 1; i < buttonList.Count; i++) //skip the create new button, it's not a ProfileSelectionButton
            {
                ProfileSelectionButton button = buttonList[i].GetComponent<ProfileSelectionButton>();
                if (button.AssignedProfileData.profileNumber == profileNum)
                {
                    button.HighlightButton(true);
                }
                else
                {
                    button.HighlightButton(false);
                }
            }

            buttonList[0].GetComponent<ProfileSelectionButton>().HighlightButton(false);
        }

        /// <summary>
        /// Highlights only the button flagged as create-new and clears every other highlight.
        /// </summary>
        private void HighlightCreateProfile()
        {
            for (int i = 0; i < buttonList.Count; i++)
            {
                ProfileSelectionButton button = buttonList[i].GetComponent<ProfileSelectionButton>();
                if (button.isCreateNewProfileButton)
                {
                    button.HighlightButton(true);
                }
                else
                {
                    button.HighlightButton(false);
                }
            }

        }
        
        /// <summary>
        /// Drops the references to the starting asset arrays when the screen object is destroyed.
        /// </summary>
        void OnDestroy()
        {
            Debug.Log("[ProfileSelectionManager] OnDestroy()");
            //Nullify references to free the memory.
            startingFunItems = null;
            startingHygieneItems = null;
            startingFoodItems = null;
            startingBackgrounds = null;
            startingAccessories = null;
        }
    }
}
