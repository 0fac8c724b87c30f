/*
 * Opens each popup type on top of the store scene and checks what it shows. It also checks that a
 * second popup of the same kind is refused while one is open, and that callbacks run only after
 * the hide delay. Child finds a named button, including inactive ones. AtLevel4Counting raises the
 * mouse one level per EXP step, then passes extra EXP through the player before the scene loads
 * with the counting flag. The scene then runs the level-ups and queues their unlock popups.
 */
using System.Linq;
using JalmeDex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Job 15, popups: information, confirmation, rename, profile, updates, item and minigame unlock.</summary>
    public class PopupTests : EngineTest
    {
        static Button Child(Component popup, string name) => popup.GetComponentsInChildren<Button>(true).First(b => b.name == name);

        [Fact]
        public void TheInformationPopupShowsItsMessageAloneAndCallsBackOnClose()
        {
            StoreScene.Start();
            int closed = 0;
            // With false as the third argument, the popup's background is expected to be clear. A
            // second ShowPopup returns null while this one is open.
            InformationPopup popup = InformationPopup.ShowPopup("Hello there", () => closed++, false);
            EngineHost.Step();
            Assert.Equal("Hello there", popup.text.text);
            Assert.Equal(Color.clear, popup.background.color);
            Assert.Null(InformationPopup.ShowPopup("Another"));

            Assert.True(EngineHost.Click(Child(popup, "OkButton")));
            // The close callback has not run at the click; it runs only after the 0.2 s hide, once
            // the popup is destroyed. Only then can another popup open.
            Assert.Equal(0, closed);
            EngineHost.RunSeconds(0.2f);
            Assert.Equal(1, closed);
            Assert.True(popup == null);
            Assert.NotNull(InformationPopup.ShowPopup("Next"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheConfirmationPopupShowsTheMessageSetOnIt()
        {
            StoreScene.Start();
            ConfirmationPopUp.ShowPopUp("Delete Rex?", null);
            EngineHost.Step();
            // The popup is opened with a null callback, and SetMessage afterwards replaces the
            // shown text.
            ConfirmationPopUpController.instance.SetMessage("Delete Tom?");
            Assert.Equal("Delete Tom?", ConfirmationPopUpController.instance.GetComponentInChildren<Text>().text);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheRenamePopupReturnsTheEnteredTextOrCallsBackOnCancel()
        {
            StoreScene.Start();
            string entered = null;
            int cancelled = 0;
            RenamePopup popup = RenamePopup.ShowPopup("Save file as", "Sound 1", () => cancelled++, t => entered = t, false);
            EngineHost.Step();
            Assert.Equal("Save file as", popup.titleText.text);
            Assert.Equal("Sound 1", popup.inputField.text);
            // With false as the last argument, the popup's own Image is expected to be disabled. A
            // second rename popup is refused while one is open.
            Assert.False(popup.GetComponent<Image>().enabled);
            Assert.Null(RenamePopup.ShowPopup("Other", "", null, null));

            // The field is cleared first so that it holds only the typed text when Confirm sends
            // it on.
            popup.inputField.text = "";
            EngineHost.TypeText(popup.inputField, "Birdsong");
            Assert.True(EngineHost.Click(Child(popup, "Confirm")));
            EngineHost.RunSeconds(0.2f);
            Assert.Equal("Birdsong", entered);
            Assert.True(popup == null);

            // Cancel calls the cancel callback and leaves the previously entered text untouched.
            popup = RenamePopup.ShowPopup("Save file as", "Sound 2", () => cancelled++, t => entered = t);
            EngineHost.Step();
            EngineHost.Click(Child(popup, "Cancel"));
            EngineHost.RunSeconds(0.2f);
            Assert.Equal(1, cancelled);
            Assert.Equal("Birdsong", entered);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheProfilePopupPagesThroughThePets()
        {
            StoreHandles s = StoreScene.Start(p =>
            {
                // The kitten has needs 0.2, 0.4 and 0.6 and 150 EXP, so its page can be told apart
                // from the scene's mouse.
                var kitten = new PetData("Tom", PetType.KITTEN);
                kitten.SetNeeds(0.2f, 0.4f, 0.6f);
                kitten.AddPetEXP(150);
                p.SetPet(kitten);
            });
            Assert.True(EngineHost.Click(s.ProfileButton));
            EngineHost.Step(2);
            Assert.Equal("Ann", s.Profile.accountText.text);
            ProfilePetContainer[] pets = s.Profile.GetComponentsInChildren<ProfilePetContainer>(true);
            // The test expects two containers left, one per pet, with only the first showing and
            // no previous button.
            Assert.Equal(new[] { true, false }, pets.Select(p => p.gameObject.activeSelf));
            Assert.Equal("Rex", pets[0].petNameText.text);
            Assert.False(s.Profile.prevButton.gameObject.activeSelf);

            Assert.True(EngineHost.Click(s.Profile.nextButton));
            EngineHost.Step(2);
            Assert.Equal(new[] { false, true }, pets.Select(p => p.gameObject.activeSelf));
            // The second page shows the kitten's own data, not the scene's pet.
            Assert.Equal("Tom", pets[1].petNameText.text);
            // The first need indicator is hunger, expected at the kitten's 0.2; the happiness
            // slider is expected at 0.4, and its star level text at "2".
            Assert.Equal(0.2f, pets[1].GetComponentsInChildren<NeedIndicatorUI>()[0].fillImage.fillAmount, 3);
            Assert.Equal(0.4f, pets[1].GetComponentInChildren<Slider>().value, 3);
            Assert.Equal("2", pets[1].GetComponentInChildren<StarLevelUI>().levelTexts[0].text);
            Assert.False(s.Profile.nextButton.gameObject.activeSelf);
            Assert.True(s.Profile.prevButton.gameObject.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheUpdatesPopupShowsOncePerVersion()
        {
            // Application.version is changed later in the test; restoring it in finally keeps
            // other tests on the original value.
            string version = Application.version;
            try
            {
                // ShowUpdatesPopup is called as the scene's event calls it.
                PetCareScene.ToProfileSelection();
                UpdatesPopup updates = StoreScene.AddUpdatesPopup();
                updates.ShowUpdatesPopup();
                // With animSpeed 0.3, 0.4 s is enough for the show animation to reach full scale
                // and alpha. The popup is expected at the ProfileSelection panel's position, which
                // AddUpdatesPopup sets to (3, 2, 0).
                EngineHost.RunSeconds(0.4f);
                Assert.Equal(Vector3.one, updates.transform.localScale);
                Assert.Equal(1f, updates.GetComponent<CanvasGroup>().alpha);
                Assert.Equal(new Vector3(3, 2, 0), updates.transform.position);
                Assert.True(EngineHost.Click(Child(updates, "Close")));
                EngineHost.RunSeconds(0.4f);
                Assert.False(updates.gameObject.activeSelf);

                // With the same version in a freshly loaded scene, the popup stays hidden.
                EngineHost.LoadScene("ProfileSelectionScene");
                updates = StoreScene.AddUpdatesPopup();
                updates.ShowUpdatesPopup();
                Assert.False(updates.gameObject.activeSelf);

                // A new version makes the popup show again.
                Application.version = "1.1";
                EngineHost.LoadScene("ProfileSelectionScene");
                updates = StoreScene.AddUpdatesPopup();
                updates.ShowUpdatesPopup();
                EngineHost.RunSeconds(0.4f);
                Assert.Equal(1f, updates.GetComponent<CanvasGroup>().alpha);
                Assert.Empty(EngineHost.Exceptions);
            }
            finally
            {
                Application.version = version;
            }
        }

        /// <summary>A mouse at level 4 whose pet care counts in the given EXP as it opens.</summary>
        static StoreHandles AtLevel4Counting(int exp)
        {
            // The second callback gets the player before the scene loads; the true flag makes the
            // added EXP count up in the scene instead of applying at once.
            return StoreScene.Start(p =>
            {
                PetData pet = p.GetPet(PetType.MOUSE);
                foreach (int e in new[] { 100, 150, 200, 249 })
                {
                    pet.AddPetEXP(e);
                }
            }, player => player.AddPetEXP(exp, true));
        }

        [Fact]
        public void LevelUpsAnnounceTheMinigameThenTheItemEachClosing()
        {
            // 302 extra EXP is expected to reach level 6 within 1000 frames.
            StoreHandles s = AtLevel4Counting(302);
            // Levels 5 and 6 come with the counted-in EXP: the turtle game's popup shows, the crown's waits behind it.
            Assert.True(EngineHost.StepUntil(() => s.Care.Pet.petData.petLVL == 6, 1000));
            EngineHost.Step();
            MinigameUnlockedPopup minigame = Object.FindObjectOfType<MinigameUnlockedPopup>();
            Assert.Equal("Turtle Turbo", minigame.minigameNameText.text);
            UnlockedItemPopup item = s.Care.Canvas.GetComponentsInChildren<UnlockedItemPopup>(true).Single();
            // The item popup already exists but stays inactive while the minigame popup is
            // showing.
            Assert.False(item.gameObject.activeSelf);

            Assert.True(EngineHost.Click(Child(minigame, "Close")));
            EngineHost.RunSeconds(0.2f);
            Assert.True(minigame == null);
            Assert.True(item.gameObject.activeSelf);
            Assert.Equal("Crown", item.itemNameText.text);
            Assert.Equal("Crown icon", item.itemImage.sprite.name);
            Assert.True(EngineHost.Click(Child(item, "Close")));
            EngineHost.RunSeconds(0.2f);
            Assert.True(item == null);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void LevelUpsPastSeveralUnlocksShowEveryPopupInTurn()
        {
            StoreHandles s = AtLevel4Counting(1501);
            // Levels 5 to 10: the turtle game's popup shows, the crown, the bowtie and the maze game wait behind it.
            EngineHost.FrameDelta = 0.5f;
            Assert.True(EngineHost.StepUntil(() => s.Care.Pet.petData.petLVL == 10, 300));
            EngineHost.FrameDelta = 1f / 60f;
            EngineHost.Step();
            var shown = new System.Collections.Generic.List<string>();
            for (int i = 0; i < 4; i++)
            {
                // Achievement popups may also be on the canvas, so they are filtered out. Without
                // the include-inactive flag only the active popup is found, and exactly one must
                // be active each turn.
                UnlockPopup popup = s.Care.Canvas.GetComponentsInChildren<UnlockPopup>().Single(p => !(p is AchievementUnlockedPopup));
                shown.Add(popup is MinigameUnlockedPopup m ? m.minigameNameText.text : ((UnlockedItemPopup)popup).itemNameText.text);
                Assert.True(EngineHost.Click(Child(popup, "Close")));
                EngineHost.RunSeconds(0.2f);
            }
            Assert.Equal(new[] { "Turtle Turbo", "Crown", "Bowtie", "Cheese Quest" }, shown);
            // Including inactive ones, no unlock popup may remain after the four closes.
            Assert.Empty(s.Care.Canvas.GetComponentsInChildren<UnlockPopup>(true).Where(p => !(p is AchievementUnlockedPopup)));
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
