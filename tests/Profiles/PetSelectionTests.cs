/*
 * Drives the pet selection scene through EngineHost clicks, typed text and taps: adopting the
 * mouse in the tutorial flow, page wrapping and the back button, refused names, and an owned pet
 * that is confirmed or renamed. Each test starts from ProfileScenes.ToPetSelection, which saves a
 * profile and opens the scene. Results are checked in the scene's UIs, the information popup, the
 * saved profile and the Pet loaded in the pet-care scene.
 */
using JalmeDex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Adopting a pet or renaming an owned one in the pet selection scene.</summary>
    public class PetSelectionTests : EngineTest
    {
        /// <summary>
        /// Clears the rename field first so the typed text replaces any prefilled name, then
        /// presses the active OK button and steps once so the scene handles the press.
        /// </summary>
        static void Name(PetSelectionScene scene, string name)
        {
            scene.petNameFinal_Textfield.text = "";
            EngineHost.TypeText(scene.petNameFinal_Textfield, name);
            EngineHost.Click(ProfileScenes.ActiveButton("OkButton"));
            EngineHost.Step();
        }

        [Fact]
        public void AdoptingAPetNamesItSavesItAndGoesToPetCare()
        {
            PetSelectionScene scene = ProfileScenes.ToPetSelection();
            Assert.True(scene.petSelectionTutorialUI.activeSelf);
            // From page 0, Left wraps to page 2, where the mouse sits at x 20; half a second lets
            // the camera move there before the tap.
            EngineHost.Click(ProfileScenes.ActiveButton("LeftButton"));
            EngineHost.RunSeconds(0.5f);

            ProfileScenes.Tap(scene.availablePets[2]);
            Assert.True(scene.petConfirmationTutorialUI.activeSelf);
            // A pet not yet owned shows its type name.
            Assert.Equal("Mouse", scene.petName_Textfield.text);
            EngineHost.Click(ProfileScenes.ActiveButton("ConfirmButton"));
            Assert.True(scene.petRenameUI.activeSelf);
            Assert.Equal("You selected Mouse.\nWould you like to rename your pet?", scene.petRenameTutorialText.text);
            // Typed in lowercase, the name is saved and later shown as "Rex", and the selection
            // tutorial is marked done.
            Name(scene, "rex");

            ProfileData saved = ProfileSaverLoader.LoadProfileData(0);
            Assert.Equal("Rex", saved.GetPet(PetType.MOUSE).petName);
            Assert.True(saved.IsSelectionTutorialDone);
            // FinishLoading plays the loading screen through and returns the scene it ends on.
            Assert.Equal("PetCareScene", ProfileScenes.FinishLoading());
            Assert.Equal("Rex", Pet.GetInstance().petData.petName);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void PagingWrapsBothWaysAndBackLeavesTheChoice()
        {
            PetSelectionScene scene = ProfileScenes.ToPetSelection();
            EngineHost.Click(ProfileScenes.ActiveButton("LeftButton"));
            // Pages wrap both ways: Left from 0 lands on 2, and Right from 2 lands back on 0.
            Assert.Equal(2, scene.curPetViewPage);
            EngineHost.Click(ProfileScenes.ActiveButton("RightButton"));
            Assert.Equal(0, scene.curPetViewPage);
            EngineHost.Click(ProfileScenes.ActiveButton("LeftButton"));
            EngineHost.RunSeconds(0.5f);
            // After moving to page 2, the camera ends over the mouse at x 20.
            Assert.Equal(20f, Camera.main.transform.position.x, 3);

            ProfileScenes.Tap(scene.availablePets[2]);
            // Back from the confirmation returns to the selection tutorial panel and hides the
            // confirmation panel.
            EngineHost.Click(ProfileScenes.ActiveButton("BackButton"));
            Assert.True(scene.petSelectionTutorialUI.activeSelf);
            Assert.False(scene.petConfirmationTutorialUI.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// Whitespace-only input counts as no name at all, while a name containing "!" is rejected
        /// as invalid.
        /// </summary>
        [Theory]
        [InlineData("   ", "Please enter your pet's name")]
        [InlineData("Rex!", "Invalid Name. Please choose another name.")]
        public void ABadPetNameIsRefused(string name, string message)
        {
            PetSelectionScene scene = ProfileScenes.ToPetSelection();
            // The kitten at index 0 is on the starting page, so it can be tapped without paging.
            ProfileScenes.Tap(scene.availablePets[0]);
            EngineHost.Click(ProfileScenes.ActiveButton("ConfirmButton"));
            Name(scene, name);

            Assert.Equal(message, ProfileScenes.InformationMessage());
            // A refused name saves no pet and leaves the rename panel open for another try.
            Assert.False(ProfileSaverLoader.LoadProfileData(0).HasPet());
            Assert.True(scene.petRenameUI.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Theory]
        [InlineData(false, "Rex")]
        [InlineData(true, "Max")]
        public void AnOwnedPetGoesStraightToPetCareOrIsRenamed(bool rename, string petName)
        {
            // A profile that owns a mouse named Rex and has finished the selection tutorial opens
            // the non-tutorial panels, whose confirmation shows the saved name and a rename
            // button.
            PetSelectionScene scene = ProfileScenes.ToPetSelection(p =>
            {
                p.SetPet(new PetData("Rex", PetType.MOUSE));
                p.IsSelectionTutorialDone = true;
            });
            Assert.True(scene.petSelectionUI.activeSelf);
            EngineHost.Click(ProfileScenes.ActiveButton("LeftButton"));
            EngineHost.RunSeconds(0.5f);
            ProfileScenes.Tap(scene.availablePets[2]);
            Assert.True(scene.petConfirmationUI.activeSelf);
            Assert.Equal("Rex", scene.petName_Textfield.text);
            Assert.True(scene.renameButton.gameObject.activeSelf);

            // Confirming keeps "Rex", while renaming to "Max" must reach both the loaded Pet and
            // the save.
            if (rename)
            {
                EngineHost.Click(scene.renameButton);
                Name(scene, petName);
            }
            else
            {
                EngineHost.Click(ProfileScenes.ActiveButton("ConfirmButton"));
            }

            Assert.Equal("PetCareScene", ProfileScenes.FinishLoading());
            Assert.Equal(petName, Pet.GetInstance().petData.petName);
            Assert.Equal(petName, ProfileSaverLoader.LoadProfileData(0).GetPet(PetType.MOUSE).petName);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
