/*
 * Drives the pet selection screen as a three-state flow: Select lets the player browse pets with
 * the camera, Confirm shows the chosen pet, and Rename checks a name and saves the pet. Tapped
 * tags call SelectPet, which stores the pet type and its animator and moves to Confirm. The back
 * button steps from Rename to Confirm to Select and then logs out. Each state shows either the
 * normal or the tutorial panels, depending on whether the profile has finished the selection
 * tutorial. A static instance lets tags reach the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Serialization;
using System.Text.RegularExpressions;
using SOLNONORAnalytics;
using System.Linq;

namespace JalmeDex{
	public class PetSelectionScene : MonoBehaviour {

		public enum SceneState{
			Select,
			Confirm,
			Rename
		}

		// Singleton
		private static PetSelectionScene _instance;

		/// <summary>
		/// Keeps values that were serialized under the old name AvailablePets. The array order is
		/// the paging order, and index 0 is where the camera first focuses.
		/// </summary>
		[FormerlySerializedAs("AvailablePets")]
		public GameObject[] availablePets;

		public Text petName_Textfield;
		public InputField petNameFinal_Textfield;

		public GameObject petSelectionUI;
		public GameObject petConfirmationUI;

		public Button renameButton;
		public GameObject petRenameUI;

		public GameObject petSelectionTutorialUI;
		public GameObject petConfirmationTutorialUI;
		public GameObject petRenameTutorialUI;

		public Text petRenameTutorialText;

		/// <summary>
		/// Index into availablePets that the camera is focused on, kept in the range 0..Length-1 by
		/// OnPetViewPageChange.
		/// </summary>
		public int curPetViewPage;

		// Signal for when focused pet has changed
		public Action OnSelectionChange = delegate () {};

		private SceneState _sceneState;

		/// <summary>
		/// Set by SelectPet and reset to NONE when backing out of Confirm. It is used to look up,
		/// create or rename the pet and to pick default names.
		/// </summary>
		private PetType _selectedPetType;
		private Animator _selectedPetAnimator;

		public static PetSelectionScene GetInstance()
		{
			return _instance;
		}

		void Awake()
		{
			// Only the first instance registers, so a second copy never replaces it.
			if (_instance == null)
			{
				_instance = this;
			}
		}

		void Start ()
		{
			// Every edit of the final name field runs the capitalization check.
			petNameFinal_Textfield.onValueChange.AddListener((string a) =>
			{
				ValueChangeCheck();
			});

			if (availablePets.Length <= 0)
			{
				Debug.LogError("Available Pet List cannot be empty");
			}

			Camera.main.GetComponent<PetSelectionCameraControl>().FocusAt(availablePets[0].transform.position.x);

			ChangeSceneState(SceneState.Select);
		}

		public void ValueChangeCheck()
		{
			var input = petNameFinal_Textfield.text;
			if (string.IsNullOrEmpty(input))
			{
				return;
			}
			// Example: "rex" becomes "Rex". A single character also works, because Substring(1)
			// then returns an empty string.
			petNameFinal_Textfield.text = char.ToUpper(input[0]) + input.Substring(1);
		}


		public void OnPetViewPageChange(int direction)
		{
			curPetViewPage = curPetViewPage + direction;
			// Wraps in both directions. With 4 pets, page 3 + 1 = 4 and 4 % 4 = 0; page 0 - 1 =
			// -1, which is reset to 3.
			if (curPetViewPage < 0)
			{
				curPetViewPage = availablePets.Length - 1;
			}

			curPetViewPage = curPetViewPage % availablePets.Length;

			Camera.main.GetComponent<PetSelectionCameraControl>().FocusAt(availablePets[curPetViewPage].transform.position.x);

			// Subscribers such as tags replay their animation on every page change.
			OnSelectionChange();
		}

		public void OnBackButton()
		{
			// Back from Select leaves the scene: it logs the profile out and clears the current
			// pet before loading the front scene.
			if (_sceneState == SceneState.Select)
			{
				// Logout of Profile
				AppMain.GetAppMainInstance().GetComponent<TimeManager>().OnProfileLogout();
				AppMain.GetAppMainInstance().player.SetCurrentPetType(PetType.NONE);
				SceneHelper.ChangeSceneTo("FrontScene");
			}
			else if (_sceneState == SceneState.Confirm)
			{
				// Back to Selection UI
                _selectedPetType = PetType.NONE;
                // Returns the tapped pet's animator to idle. That animator was stored by SelectPet
                // when the scene entered Confirm.
                _selectedPetAnimator.SetTrigger("idle");
				this.ChangeSceneState(SceneState.Select);
			}
			else if (_sceneState == SceneState.Rename)
			{
				// Back to Confirm UI
				this.ChangeSceneState(SceneState.Confirm);
			}
		}

		public void OnConfirmPet()
		{
			AppMain appInstance = AppMain.GetAppMainInstance();
			Player player = appInstance.player;

			// An owned pet skips renaming only once the selection tutorial is done; otherwise the
			// flow always goes through Rename.
			ProfileData data = player.GetProfileData();

			// If Player already has this pet, directly change to this
			if (data.GetPet(_selectedPetType) != null && data.IsSelectionTutorialDone)
			{
				data.IsSelectionTutorialDone = true;
				player.SetCurrentPetType(_selectedPetType);
				Debug.Log("[PetSelection] Setting Pet to : " + AppMain.GetAppMainInstance().player.currentPetData.petType);
				SceneHelper.ChangeSceneTo("PetCareScene");
			}
			else
			{
				// Else go to rename UI
				ChangeSceneState(SceneState.Rename);
			}
		}

		public void OnRenamePet()
		{
			ChangeSceneState(SceneState.Rename);
		}

		public void OnConfirmRename()
		{
            // Do a final check that the name is valid.
			var enteredPetName = this.petNameFinal_Textfield.text;
			// Spaces are trimmed before every check, so a name of only spaces counts as empty.
			enteredPetName = enteredPetName.Trim();

            if (string.IsNullOrEmpty(enteredPetName))
            {
                InformationPopup.ShowPopup("Please enter your pet's name");
                return;
            }

            var trimmedLowerCase = enteredPetName.ToLower();
            // For PUPPY the profanity check below is called with false; every other type passes
            // true.
            var dogException = _selectedPetType == PetType.PUPPY;

            // Allows only ASCII letters, digits, spaces and apostrophes. For example, "Max O'Neil"
            // passes and "Zoë" fails.
            Regex regex = new Regex(@"^[a-zA-Z0-9 ']*$");

			// The profanity check sees the lowercased name, while the regex checks the trimmed
			// name in its original casing.
			var isCleaned = !trimmedLowerCase.ContainsProfanity(!dogException);
            var validCharacters = regex.IsMatch(enteredPetName);

			// Profanity Filter ALPHA
			if (!isCleaned || !validCharacters)
			{
                InformationPopup.ShowPopup("Invalid Name. Please choose another name.");
				return;
			}

			
			AppMain mainInstance = AppMain.GetAppMainInstance();
			ProfileData data = mainInstance.player.GetProfileData();

			bool isNewPet;

			// GetPet returns null when the profile has no pet of this type, and that decides
			// between creating a pet and renaming one.
			var petData = data.GetPet(this._selectedPetType);
			if (petData == null)
			{
				// New Pet, create it and set its name
				isNewPet = true;
				petData = new PetData(enteredPetName, this._selectedPetType);
			}
			else
			{
				// Existing Pet, rename it
				isNewPet = false;
				petData.SetPetName(enteredPetName);
			}

			// Order: mark the tutorial done, make this the current pet, store it in the profile
			// (SetPet returns the id used below), then save once.
			data.IsSelectionTutorialDone = true;
			mainInstance.player.SetCurrentPetData(petData);
			var petId = mainInstance.player.GetProfileData().SetPet(petData);

			mainInstance.SaveData();

            // Log the choice of pet here.
			if(isNewPet == true)
			{
				// Only newly created pets are logged to analytics, together with the id that
				// SetPet returned.
				SOLNONORAnalyticsClass.GetInstance().LogPetChoice(petData.petType.ToString(), petId);
			}

			SceneHelper.ChangeSceneTo("PetCareScene");
		}

		/// <summary>
		/// Fills both name fields. An owned pet shows its stored name and enables the rename
		/// button. Otherwise the default name of _selectedPetType is shown, which SelectPet sets
		/// before calling this.
		/// </summary>
		public void UpdateFocusUI(PetType type)
		{
			string petName;
			var petData = AppMain.GetAppMainInstance().player.GetProfileData().GetPet(type);
			// If a pet exists, show its name
			if (petData != null)
			{
				petName = petData.petName;
				renameButton.gameObject.SetActive(true);
			}
			// Else get the default name of its assigned pet type
			else
			{
				petName = this._selectedPetType.GetDefaultName();
				renameButton.gameObject.SetActive(false);
			}

			// Display name on text field.
			petName_Textfield.text = petName;
			petNameFinal_Textfield.text = petName;
		}

		/// <summary>
		/// Called by a tapped tag. It stores the type and animator first, so that the UI update and
		/// later back navigation use them.
		/// </summary>
		public void SelectPet(PetType petType, Animator petAnimator)
		{
			this._selectedPetType = petType;
            this._selectedPetAnimator = petAnimator;

			UpdateFocusUI(petType);
			ChangeSceneState(SceneState.Confirm);
		}

		/// <summary>
		/// Records the state and sets the panels. Once the tutorial is done, only the state's
		/// normal panel is shown. Before that, Select and Confirm show only their tutorial panel,
		/// while Rename shows both the normal and the tutorial rename panels.
		/// </summary>
		public void ChangeSceneState(SceneState sceneState)
		{
			if (sceneState == SceneState.Select)
			{
				this._sceneState = SceneState.Select;
				if (AppMain.GetAppMainInstance().player.GetProfileData().IsSelectionTutorialDone)
				{
					petSelectionUI.SetActive(true);
					petConfirmationUI.SetActive(false);
					petRenameUI.SetActive(false);

					petSelectionTutorialUI.SetActive(false);
					petConfirmationTutorialUI.SetActive(false);
					petRenameTutorialUI.SetActive(false);
				}
				else
				{
					petSelectionUI.SetActive(false);
					petConfirmationUI.SetActive(false);
					petRenameUI.SetActive(false);

					petSelectionTutorialUI.SetActive(true);
					petConfirmationTutorialUI.SetActive(false);
					petRenameTutorialUI.SetActive(false);
				}
			}
			else if (sceneState == SceneState.Confirm)
			{
				this._sceneState = SceneState.Confirm;
				if (AppMain.GetAppMainInstance().player.GetProfileData().IsSelectionTutorialDone)
				{
					petSelectionUI.SetActive(false);
					petConfirmationUI.SetActive(true);
					petRenameUI.SetActive(false);

					petSelectionTutorialUI.SetActive(false);
					petConfirmationTutorialUI.SetActive(false);
					petRenameTutorialUI.SetActive(false);
				}
				else
				{
					petSelectionUI.SetActive(false);
					petConfirmationUI.SetActive(false);
					petRenameUI.SetActive(false);

					petSelectionTutorialUI.SetActive(false);
					petConfirmationTutorialUI.SetActive(true);
					petRenameTutorialUI.SetActive(false);
				}
			}
			else if (sceneState == SceneState.Rename)
			{
				this._sceneState = SceneState.Rename;
				if (AppMain.GetAppMainInstance().player.GetProfileData().IsSelectionTutorialDone)
				{
					petSelectionUI.SetActive(false);
					petConfirmationUI.SetActive(false);
					petRenameUI.SetActive(true);

					petSelectionTutorialUI.SetActive(false);
					petConfirmationTutorialUI.SetActive(false);
					petRenameTutorialUI.SetActive(false);
				}
				else
				{
					// The prompt uses the default name of the selected type, not a name the player
					// has typed.
					petRenameTutorialText.text = "You selected " + _selectedPetType.GetDefaultName() + ".\nWould you like to rename your pet?";
					petSelectionUI.SetActive(false);
					petConfirmationUI.SetActive(false);
					petRenameUI.SetActive(true);

					petSelectionTutorialUI.SetActive(false);
					petConfirmationTutorialUI.SetActive(false);
					petRenameTutorialUI.SetActive(true);
				}
			}
		}
	}

	
}
