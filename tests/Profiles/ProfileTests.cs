/*
 * Drives the profile selection scene through clicks and typed text, then checks the save file, the
 * profile loaded into the player and the scene that follows. Tests seed profiles with
 * PetCareScene.SaveProfile before calling ToProfileSelection, so the scene lists them when it
 * opens. The shared Create helper opens the new-account popup, types a name and confirms it. Every
 * test ends by asserting that EngineHost recorded no exceptions. The last test writes the old
 * BinaryFormatter save file and checks that the scene reads it and rewrites it under the new name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using JalmeDex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Profiles: create, refuse, list, continue, delete, the old save file.</summary>
    public class ProfileTests : EngineTest
    {
        /// <summary>
        /// Path of the current save file under persistentDataPath; the tests check whether this
        /// file exists.
        /// </summary>
        static string SaveFile
        {
            get { return Path.Combine(Application.persistentDataPath, ProfileSaverLoader.SAVE_FILENAME); }
        }

        /// <summary>
        /// Looks up a direct child of the buttons container by name, either "New Account Button" or
        /// "slot_N" for profile index N. If no child has that name, the lookup gives null and the
        /// GetComponent call throws.
        /// </summary>
        static Button ProfileButton(string name)
        {
            return ProfileSelectionManager.GetInstance().profileButtonsContainer.transform.FindChild(name).GetComponent<Button>();
        }

        /// <summary>
        /// Selects the new-account entry, presses play to open the name popup, enters the name and
        /// presses OK.
        /// </summary>
        static void Create(ProfileSelectionManager manager, string name)
        {
            EngineHost.Click(ProfileButton("New Account Button"));
            EngineHost.Click(manager.playButton.GetComponent<Button>());
            // Clears the field so the typed name makes up the whole input, whatever an earlier
            // attempt left there.
            manager.newProfileNameInput.text = "";
            EngineHost.TypeText(manager.newProfileNameInput, name);
            EngineHost.Click(ProfileScenes.ButtonIn(manager.newProfilePopup, "OkButton"));
            EngineHost.Step();
        }

        [Fact]
        public void CreatingAProfileSavesItWithTheStartingItemsAndGoesToPetSelection()
        {
            // The starting item arrays are replaced after the scene opens but before Create, so
            // the new profile is built from them.
            ProfileSelectionManager manager = PetCareScene.ToProfileSelection();
            manager.startingFoodItems = new[] { ProfileScenes.Item("food_apple", NeedType.HUNGER, 3) };
            manager.startingHygieneItems = new[] { ProfileScenes.Item("hygiene_soap", NeedType.HYGIENE, 1) };
            manager.startingFunItems = new[] { ProfileScenes.Item("fun_ball", NeedType.FUN, 1) };
            manager.startingBackgrounds = new EquippableItemAsset[] { ProfileScenes.Background(PetType.MOUSE) };
            var hat = ScriptableObject.CreateInstance<AccessoryItemAsset>();
            hat.itemID = "head_tophat";
            manager.startingAccessories = new EquippableItemAsset[] { hat };

            Create(manager, "ann");

            ProfileData saved = ProfileSaverLoader.GetProfileList().Single();
            Assert.True(File.Exists(SaveFile));
            // The name was typed as "ann" and is saved as "Ann", so creation capitalises the first
            // letter.
            Assert.Equal("Ann", saved.profileName);
            Assert.Equal(100, saved.coins);
            Assert.Equal(3, saved.GetItemQuantity("food_apple"));
            Assert.Equal(1, saved.GetItemQuantity("hygiene_soap"));
            Assert.Equal(1, saved.GetItemQuantity("fun_ball"));
            // Of the starting equippables, the mouse background is saved as equipped and the top
            // hat as owned but not equipped.
            Assert.True(saved.GetEquipData(PetCareScene.BackgroundId(PetType.MOUSE)).isEquipped);
            Assert.False(saved.GetEquipData("head_tophat").isEquipped);
            Assert.False(saved.HasPet());
            Assert.Equal("Ann", AppMain.GetAppMainInstance().player.GetProfileData().profileName);
            // FinishLoading finishes the pending scene load and returns the name of the scene it
            // reached.
            Assert.Equal("PetSelectionScene", ProfileScenes.FinishLoading());
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData("ann", "Name already exists. Please choose another name.")]
        [InlineData("   ", "Please enter your name.")]
        [InlineData("Ann!", "Invalid Name. Please choose another name.")]
        public void ABadNameIsRefusedWithTheInformationPopup(string name, string message)
        {
            // The seeded "Ann" makes the lower-case "ann" clash, which shows the duplicate check
            // ignores case.
            PetCareScene.SaveProfile("Ann", PetType.MOUSE);
            ProfileSelectionManager manager = PetCareScene.ToProfileSelection();

            Create(manager, name);

            Assert.Equal(message, ProfileScenes.InformationMessage());
            // A refused name writes nothing, so only the seeded profile remains.
            Assert.Single(ProfileSaverLoader.GetProfileList());
            EngineHost.Click(ProfileScenes.ButtonIn(InformationPopup.activePopup, "OkButton"));
            // Half a second lets the popup close before the check that none is left.
            EngineHost.RunSeconds(0.5f);
            Assert.Null(Object.FindObjectOfType<InformationPopup>());
            Assert.Equal("ProfileSelectionScene", Application.loadedLevelName);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData(true, "PetCareScene")]
        [InlineData(false, "PetSelectionScene")]
        public void ContinueLoadsTheChosenProfileAndGoesOnByItsPet(bool hasPet, string scene)
        {
            PetCareScene.SaveProfile("Ann", PetType.KITTEN);
            // Bob's last login is two hours in the past; with hasPet false his pet list is
            // emptied, so continuing must lead to pet selection.
            PetCareScene.SaveProfile("Bob", PetType.MOUSE, p => { p.lastLoginTime = System.DateTime.Now.AddHours(-2); if (!hasPet) p.petData.Clear(); });
            ProfileSelectionManager manager = PetCareScene.ToProfileSelection();
            manager.startingBackgrounds = new EquippableItemAsset[] { ProfileScenes.Background(PetType.MOUSE), ProfileScenes.Background(PetType.KITTEN) };

            // The new-account entry comes first, then one slot per saved profile in save order.
            Assert.Equal(new[] { "New Account Button", "slot_0", "slot_1" },
                manager.profileButtonsContainer.transform.Cast<Transform>().Select(t => t.name));
            Assert.Equal("Bob", ProfileButton("slot_1").GetComponentInChildren<Text>().text);
            // The asserted values fit rows 80 units apart: new account at 0, slot_0 at -80, slot_1
            // at -160, and 3 rows × 80 = 240 for the container height.
            Assert.Equal(-160f, ProfileButton("slot_1").GetComponent<RectTransform>().anchoredPosition.y);
            Assert.Equal(240f, manager.profileButtonsContainer.GetComponent<RectTransform>().sizeDelta.y);

            EngineHost.Click(ProfileButton("slot_1"));
            EngineHost.Click(manager.playButton.GetComponent<Button>());

            Assert.Equal("Bob", AppMain.GetAppMainInstance().player.GetProfileData().profileName);
            ProfileData saved = ProfileSaverLoader.LoadProfileData(1);
            // After continuing, profile 1's saved data records the kitten background, which came
            // from the starting list, as equipped.
            Assert.True(saved.GetEquipData(PetCareScene.BackgroundId(PetType.KITTEN)).isEquipped);
            Assert.Equal(scene, ProfileScenes.FinishLoading());
            if (hasPet)
            {
                Assert.Equal(PetCareScene.PetName, Pet.GetInstance().petData.petName);
                // Leaving pet care logs Bob out (his time saved, so a continue drains nothing more); Ann opens her own pet.
                Object.FindObjectOfType<JalmeDex.PetCareScene>().ExitToFrontScene();
                Assert.Equal("FrontScene", ProfileScenes.FinishLoading());
                // Bob's saved login time is now within a minute, which shows the exit to the front
                // scene wrote it.
                Assert.True((System.DateTime.Now - ProfileSaverLoader.LoadProfileData(1).lastLoginTime).TotalMinutes < 1);
                AppMain.GetAppMainInstance().LoadProfileNumber(0);
                Assert.Equal(PetType.KITTEN, AppMain.GetAppMainInstance().player.currentPetData.petType);
            }
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DeleteRemovesTheProfileAfterConfirmation(bool confirm)
        {
            PetCareScene.SaveProfile("Ann", PetType.MOUSE);
            PetCareScene.SaveProfile("Bob", PetType.MOUSE);
            ProfileSelectionManager manager = PetCareScene.ToProfileSelection();

            // Selecting Ann's slot makes her the profile that the clear button deletes.
            EngineHost.Click(ProfileButton("slot_0"));
            EngineHost.Click(manager.clearButton.GetComponent<Button>());
            GameObject popup = GameObject.Find(ConfirmationPopUp.CONFIRMATION_POPUP_NAME);
            Assert.Equal("Are you sure you want to delete this profile?", popup.GetComponentInChildren<Text>().text);
            EngineHost.Click(ProfileScenes.ButtonIn(popup, confirm ? "YesButton" : "NoButton"));
            // Half a second lets the confirmation popup close after either answer.
            EngineHost.RunSeconds(0.5f);

            // Unity's overloaded equality makes a destroyed object compare equal to null, whereas
            // Assert.Null would see the live C# reference.
            Assert.True(popup == null);
            Assert.Equal(confirm ? new[] { "Bob" } : new[] { "Ann", "Bob" }, ProfileSaverLoader.GetProfileList().Select(p => p.profileName));
            // After a deletion the remaining profile is listed again as slot_0.
            Assert.Equal(confirm ? new[] { "New Account Button", "slot_0" } : new[] { "New Account Button", "slot_0", "slot_1" },
                manager.profileButtonsContainer.transform.Cast<Transform>().Select(t => t.name));
            // Play is hidden once the selected profile is deleted and stays visible when the
            // deletion is cancelled.
            Assert.Equal(!confirm, manager.playButton.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheOldSaveFileIsReadDeletedAndRewrittenAsTheNewOne()
        {
            // A bare profile with no pets, items or equipment, enough to test the file migration.
            var old = new ProfileData(0, "Ann", new List<PetData>(), new ItemData[0], new ItemData[0], new ItemData[0], new EquipData[0], new EquipData[0]);
            string oldFile = Path.Combine(Application.persistentDataPath, ProfileSaverLoader.OLD_SAVE_FILENAME);
            using (FileStream file = File.Create(oldFile))
            {
                // The old format is a BinaryFormatter-serialised list of profiles.
                new BinaryFormatter().Serialize(file, new List<ProfileData> { old });
            }

            // Opening the selection scene reads the old file.
            ProfileSelectionManager manager = PetCareScene.ToProfileSelection();

            Assert.Equal("Ann", ProfileButton("slot_0").GetComponentInChildren<Text>().text);
            Assert.False(File.Exists(oldFile));
            Assert.True(File.Exists(SaveFile));
            Assert.Equal("Ann", ProfileSaverLoader.GetProfileList().Single().profileName);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
