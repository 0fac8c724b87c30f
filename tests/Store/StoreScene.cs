using System;
using System.Linq;
using Examples;
using JalmeDex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>The pet-care scene's store, inventory, habitats, achievements, profile and help UI, with what they read.</summary>
    public sealed class StoreHandles
    {
        public PetCareHandles Care;
        public StoreUIController Store;
        public StorePopup FoodStore;
        public HabitatsStorePopup HabitatStore;
        public Button StoreButton, HabitatStoreButton;
        public ShopTutorial ShopTutorial;
        public InventoryPopup Inventory;
        public Button InventoryButton;
        public AccessoryContainerManager Heads, Necks;
        public ShelvedPetCarePopup Habitats;
        public Button HabitatsButton;
        public BackgroundContainerManager Backgrounds;
        public AchievementsPopup Achievements;
        public Button AchievementsButton;
        public ProfilePopup Profile;
        public Button ProfileButton;
        public Button HelpButton;

        public ProfileData Data
        {
            get { return Care.Player.GetProfileData(); }
        }

        /// <summary>The profile as it is saved on disk now.</summary>
        public ProfileData Saved
        {
            get { return ProfileSaverLoader.LoadProfileData(Data.profileNumber); }
        }
    }

    /// <summary>
    /// What the asset files and the pet-care scene hold for the store, accessories, habitats, achievements, tutorials and
    /// popups, added to the scene that <see cref="PetCareScene"/> brings up: item prefabs and their store assets, the popup
    /// prefabs, and the UI under the main canvas with its inspector references and button wiring.
    /// </summary>
    public static class StoreScene
    {
        public const string Apple = "food_apple", Cake = "food_cake", TopHat = "head_tophat", Crown = "head_crown", Bowtie = "neck_bowtie";
        public const string Meadow = "bg_mouse_0", Attic = "bg_mouse_1";

        /// <summary>Item assets and popup prefabs registered, the pet-care scene up (mouse pet), the UI added, one frame run.</summary>
        public static StoreHandles Start(Action<ProfileData> edit = null, Action<Player> beforeLoad = null, PetType type = PetType.MOUSE)
        {
            RegisterAssets();
            return Build(PetCareScene.Start(type, edit, player => { CloseButtons(player); beforeLoad?.Invoke(player); }));
        }

        /// <summary>Close buttons on the player's unlock popup prefabs and the achievement popup prefab.</summary>
        public static void CloseButtons(Player player)
        {
            foreach (MonoBehaviour popup in new MonoBehaviour[] { player.unlockedItemPopupPrefab, player.unlockedSpecialItemPopupPrefab,
                player.unlockedMinigamePopupPrefab, player.GetComponent<AchievementManager>().achievementPrefab })
            {
                Wire(Ui(popup.gameObject, "Close").AddComponent<Button>(), popup, "Close");
            }
        }

        /// <summary>The items (apple and cake, top hat, crown and bowtie, two mouse backgrounds with the starting one's
        /// asset) and the information, confirmation and rename popup prefabs.</summary>
        public static void RegisterAssets()
        {
            Food(Apple, "Apple", 10, 1);
            Food(Cake, "Cake", 15, 2);
            Accessory(TopHat, "Top Hat", AccessoryType.Head, 30, 1);
            Accessory(Crown, "Crown", AccessoryType.Head, 50, 6);
            Accessory(Bowtie, "Bowtie", AccessoryType.Neck, 20, 1);
            Background(Meadow, PetType.MOUSE, 40, 1);
            Background(Attic, PetType.MOUSE, 60, 3);
            foreach (PetType t in Enum.GetValues(typeof(PetType)).Cast<PetType>().Where(t => t != PetType.NONE))
            {
                BackgroundAsset(PetCareScene.BackgroundId(t), t, 0, 1);
            }
            PopupPrefabs();
        }

        public static string ItemPath(string id)
        {
            return "App/Prefabs/PetObjects/" + id.Split('_')[0] + "/" + id;
        }

        public static string EquipPath(string id, string suffix = "")
        {
            return "App/Prefabs/PetObjects/Equippable/" + id.Split('_')[0] + suffix + "/" + id;
        }

        static void Food(string id, string name, int price, int level)
        {
            GameObject go = UiRoot(name);
            go.AddComponent<Image>().sprite = Art(name);
            var item = go.AddComponent<UsableItem>();
            item.itemID = id;
            item.itemName = name;
            item.needType = NeedType.HUNGER;
            item.itemAmount = 1;
            item.itemPrice = price;
            item.hungerModifier = 10;
            item.unlockLevel = level;
            EngineHost.RegisterAsset(ItemPath(id), go);
        }

        public static void Accessory(string id, string name, AccessoryType type, int price, int level)
        {
            GameObject go = UiRoot(name);
            go.AddComponent<Image>();
            var equip = go.AddComponent<AccessoryEquip>();
            equip.itemID = id;
            equip.itemName = name;
            equip.itemPrice = price;
            equip.unlockLevel = level;
            equip.accessoryType = type;
            equip.selectionIcon = Art(name + " icon");
            equip.mouseSprite = Art(name + " mouse");
            equip.kittenSprite = Art(name + " kitten");
            EngineHost.RegisterAsset(EquipPath(id), go);

            var asset = ScriptableObject.CreateInstance<AccessoryItemAsset>();
            asset.itemID = id;
            asset.itemName = name;
            asset.itemPrice = price;
            asset.unlockLevel = level;
            asset.equipType = EquipType.Accessory;
            asset.accessoryType = type;
            asset.selectionIcon = equip.selectionIcon;
            EngineHost.RegisterAsset(EquipPath(id, "data"), asset);
        }

        static void Background(string id, PetType type, int price, int level)
        {
            GameObject go = EngineHost.NewPrefab(EquipPath(id));
            var equip = go.AddComponent<BackgroundEquip>();
            equip.itemID = id;
            equip.itemName = id;
            equip.petType = type;
            var ground = new GameObject("Ground");
            ground.transform.SetParent(go.transform, false);
            ground.AddComponent<SpriteRenderer>();
            BackgroundAsset(id, type, price, level);
        }

        static void BackgroundAsset(string id, PetType type, int price, int level)
        {
            var asset = ScriptableObject.CreateInstance<BackgroundItemAsset>();
            asset.itemID = id;
            asset.itemName = id;
            asset.itemPrice = price;
            asset.unlockLevel = level;
            asset.equipType = EquipType.Background;
            asset.petType = type;
            asset.displaySprite = Art(id);
            EngineHost.RegisterAsset(EquipPath(id, "data"), asset);
        }

        /// <summary>InformationPopup (message text, background, close button), the two ConfirmationPopUps (message,
        /// confirm and close buttons) and RenamePopup (title, input field, confirm and cancel buttons).</summary>
        public static void PopupPrefabs()
        {
            GameObject info = UiRoot("InformationPopup");
            var infoPopup = info.AddComponent<InformationPopup>();
            infoPopup.background = info.AddComponent<Image>();
            Ui(info, "Message").AddComponent<Text>();
            Wire(Ui(info, "Close").AddComponent<Button>(), infoPopup, "Close");
            EngineHost.RegisterAsset("App/Prefabs/UI/InformationPopup", info);

            foreach (string name in new[] { "ConfirmationPopUp", "ConfirmationPopUpWithBackground" })
            {
                GameObject confirm = UiRoot(name);
                EngineHost.RegisterAsset("App/Prefabs/UI/" + name, confirm);
                Ui(confirm, "Message").AddComponent<Text>();
                var controller = confirm.AddComponent<ConfirmationPopUpController>();
                Wire(Ui(confirm, "Confirm").AddComponent<Button>(), controller, "Confirm");
                Wire(Ui(confirm, "Close").AddComponent<Button>(), controller, "Close");
            }

            GameObject rename = UiRoot("RenamePopup");
            rename.AddComponent<Image>();
            var renamePopup = rename.AddComponent<RenamePopup>();
            renamePopup.popupTransform = Ui(rename, "Window").GetComponent<RectTransform>();
            renamePopup.titleText = Ui(renamePopup.popupTransform.gameObject, "Title").AddComponent<Text>();
            renamePopup.inputField = Ui(renamePopup.popupTransform.gameObject, "Input").AddComponent<InputField>();
            Wire(Ui(renamePopup.popupTransform.gameObject, "Confirm").AddComponent<Button>(), renamePopup, "Confirm");
            Wire(Ui(renamePopup.popupTransform.gameObject, "Cancel").AddComponent<Button>(), renamePopup, "Cancel");
            EngineHost.RegisterAsset("App/Prefabs/UI/RenamePopup", rename);
        }

        /// <summary>The UI added under the scene's main canvas and the camera's windowed view set; one frame run.</summary>
        public static StoreHandles Build(PetCareHandles care)
        {
            var s = new StoreHandles { Care = care };
            GameObject canvas = care.Canvas.gameObject;
            GameObject dropdown = care.UI.dropdownUIGroup;
            care.UI.windowedCameraPosition = new Vector3(1, 0, -10);
            care.UI.windowedCameraSize = 4;

            // Store: the food store's three pages and its tutorial, the habitat store's two slots.
            GameObject storeUi = Ui(canvas, "StoreUI");
            s.Store = storeUi.AddComponent<StoreUIController>();
            s.FoodStore = Store<StorePopup>(storeUi, "FoodStore", new[] { Apple, Cake }, new[] { TopHat, Crown }, new[] { Bowtie });
            s.ShopTutorial = Tutorial<ShopTutorial>(s.FoodStore.gameObject, "ShopTutorial", true);
            s.HabitatStore = Store<HabitatsStorePopup>(storeUi, "HabitatStore", new string[] { null, null });
            s.StoreButton = Ui(dropdown, "StoreButton").AddComponent<Button>();
            EngineHost.AddPersistentListener(s.StoreButton.onClick, s.Store, "OpenAndCloseAll", s.FoodStore);
            s.HabitatStoreButton = Ui(s.FoodStore.gameObject, "HabitatStoreButton").AddComponent<Button>();
            EngineHost.AddPersistentListener(s.HabitatStoreButton.onClick, s.Store, "OpenAndCloseAll", s.HabitatStore);

            // Inventory: head and neck shelves of five slots each, its tutorial.
            GameObject inventory = Inactive(canvas, "InventoryPopup");
            s.Inventory = inventory.AddComponent<InventoryPopup>();
            Shelf(s.Inventory);
            s.Heads = Accessories(s.Inventory.shelfRect.gameObject, AccessoryType.Head);
            s.Necks = Accessories(s.Inventory.shelfRect.gameObject, AccessoryType.Neck);
            s.Inventory.tutorialObject = Tutorial<InventoryTutorial>(inventory, "InventoryTutorial", false).gameObject;
            s.InventoryButton = Opener(dropdown, "InventoryButton", s.Inventory);

            // Habitats: three slots.
            GameObject habitats = Inactive(canvas, "HabitatsPopup");
            s.Habitats = habitats.AddComponent<ShelvedPetCarePopup>();
            Shelf(s.Habitats);
            GameObject list = Ui(s.Habitats.shelfRect.gameObject, "Backgrounds");
            s.Backgrounds = list.AddComponent<BackgroundContainerManager>();
            s.Backgrounds.childItems = Enumerable.Range(0, 3).Select(i =>
            {
                GameObject slot = Ui(list, "Slot" + i);
                var display = slot.AddComponent<BackgroundDisplay>();
                display.imageIcon = slot.AddComponent<Image>();
                Wire(slot.AddComponent<Button>(), display, "SpawnItem");
                return display;
            }).ToList();
            s.Backgrounds.pageIndicator = Indicator(list);
            s.Backgrounds.prevButton = Wire(Ui(list, "Prev").AddComponent<Button>(), s.Backgrounds, "PreviousPage");
            s.Backgrounds.nextButton = Wire(Ui(list, "Next").AddComponent<Button>(), s.Backgrounds, "NextPage");
            s.HabitatsButton = Opener(dropdown, "HabitatsButton", s.Habitats);

            // Achievements: the button prefab, the grid, the detail window, its tutorial.
            GameObject achievements = Inactive(canvas, "AchievementsPopup");
            s.Achievements = achievements.AddComponent<AchievementsPopup>();
            GameObject button = UiRoot("Achievement");
            button.AddComponent<Image>();
            button.AddComponent<Button>();
            s.Achievements.achievementPrefab = button.AddComponent<Achievement>();
            s.Achievements.achievementContainer = Ui(achievements, "Grid").transform;
            s.Achievements.lockedSprite = Art("locked");
            s.Achievements.detailWindow = Ui(achievements, "Detail");
            s.Achievements.detailIcon = Ui(s.Achievements.detailWindow, "Icon").AddComponent<Image>();
            s.Achievements.detailTitle = Ui(s.Achievements.detailWindow, "Title").AddComponent<Text>();
            s.Achievements.detailDescription = Ui(s.Achievements.detailWindow, "Description").AddComponent<Text>();
            Wire(Ui(s.Achievements.detailWindow, "Close").AddComponent<Button>(), s.Achievements, "CloseAchievement");
            Wire(Ui(achievements, "Back").AddComponent<Button>(), s.Achievements, "ClosePopup");
            s.Achievements.tutorialObject = Tutorial<AchievementTutorial>(achievements, "AchievementTutorial", false).gameObject;
            s.AchievementsButton = Opener(dropdown, "AchievementsButton", s.Achievements);

            // Profile: one pet container per pet type (the popup drops the unused ones).
            GameObject profile = Inactive(canvas, "ProfilePopup");
            s.Profile = profile.AddComponent<ProfilePopup>();
            s.Profile.accountText = Ui(profile, "Account").AddComponent<Text>();
            s.Profile.nextButton = Wire(Ui(profile, "Next").AddComponent<Button>(), s.Profile, "NextPage");
            s.Profile.prevButton = Wire(Ui(profile, "Prev").AddComponent<Button>(), s.Profile, "PrevPage");
            s.Profile.pageIndicator = Indicator(profile);
            s.Profile.petContainers = Enumerable.Range(0, 7).Select(i => PetContainer(profile, i)).ToArray();
            Wire(Ui(profile, "Close").AddComponent<Button>(), s.Profile, "ClosePopup");
            s.ProfileButton = Opener(dropdown, "ProfileButton", s.Profile);

            GameObject help = Ui(dropdown, "HelpButton");
            s.HelpButton = help.AddComponent<Button>();
            help.AddComponent<JalmeDex.HelpButton>();

            EngineHost.Step();
            return s;
        }

        /// <summary>A tutorial of three pages (a NewTutorial, as a scene holds one): each page's button goes on, the second
        /// page shows its arrow.</summary>
        public static NewTutorial NewTutorial(GameObject parent)
        {
            GameObject go = Ui(parent, "NewTutorial");
            var tutorial = go.AddComponent<NewTutorial>();
            for (int i = 0; i < 3; i++)
            {
                GameObject page = Ui(go, "Page" + i);
                var p = page.AddComponent<NewTutorialPage>();
                p.objectsToActivateOnActive = i == 1 ? new[] { Inactive(parent, "Arrow") } : new GameObject[0];
                p.objectsToDeactivateOnActive = new GameObject[0];
                if (i == 2)
                {
                    page.AddComponent<CanvasGroup>();
                }
                Ui(page, "Next").AddComponent<Button>();
            }
            return tutorial;
        }

        /// <summary>Registers the scene "HelpScene": a canvas with a help panel whose TutorialAppearanceLimiter (tracker
        /// key "help_views") presses its play button, which hides the panel.</summary>
        public static void RegisterHelpScene()
        {
            EngineHost.RegisterScene("HelpScene", () =>
            {
                var canvas = new GameObject("Canvas", typeof(RectTransform));
                canvas.AddComponent<Canvas>();
                GameObject panel = Ui(canvas, "Help");
                panel.SetActive(false);
                var limiter = panel.AddComponent<TutorialAppearanceLimiter>();
                limiter.trackerKey = "help_views";
                limiter.playButton = Ui(panel, "Play").AddComponent<Button>();
                EngineHost.AddPersistentListener(limiter.playButton.onClick, panel, "SetActive", false);
                panel.SetActive(true);
            });
        }

        /// <summary>What a test holds of the profile selection scene.</summary>
        public sealed class ProfileScene
        {
            public ProfileSelectionManager Manager;
            public Button DeleteButton;
            public UpdatesPopup Updates;
            public Button UpdatesClose;
        }

        /// <summary>The app root and the profile selection scene of the start (StartScenes) loaded, with what the game's
        /// scene holds besides (<see cref="ProfileSelectionExtras"/>).</summary>
        public static ProfileScene ProfileSelection()
        {
            PopupPrefabs();
            StartScenes.RegisterLoadingScreen();
            StartScenes.BuildFirstScene();
            StartScenes.RegisterProfileSelectionScene();
            EngineHost.Step();
            EngineHost.LoadScene("ProfileSelectionScene");
            return ProfileSelectionExtras();
        }

        /// <summary>The loaded profile selection scene's canvas tagged MainCanvas, a button on its clear (delete) button,
        /// the ProfileSelection panel and the updates popup (its curves, a close button); two frames run.</summary>
        public static ProfileScene ProfileSelectionExtras()
        {
            var s = new ProfileScene { Manager = ProfileSelectionManager.GetInstance() };
            GameObject canvas = GameObject.Find("Canvas");
            canvas.tag = "MainCanvas";
            s.DeleteButton = Wire(s.Manager.clearButton.AddComponent<Button>(), s.Manager, "OnDeleteProfileButtonClicked");
            Ui(canvas, "ProfileSelection").transform.position = new Vector3(3, 2, 0);
            GameObject updates = Ui(canvas, "UpdatesPopup");
            updates.AddComponent<CanvasGroup>();
            s.Updates = updates.AddComponent<UpdatesPopup>();
            s.Updates.showPopupScaleAnim = AnimationCurve.Linear(0, 0, 1, 1);
            s.Updates.hidePopupScaleAnim = AnimationCurve.Linear(0, 1, 1, 0);
            s.Updates.animSpeed = 0.3f;
            s.UpdatesClose = Wire(Ui(updates, "Close").AddComponent<Button>(), s.Updates, "CloseUpdatesPopup");
            EngineHost.Step(2);
            return s;
        }

        static T Store<T>(GameObject storeUi, string name, params string[][] pages) where T : StorePopup
        {
            GameObject go = Inactive(storeUi, name);
            var popup = go.AddComponent<T>();
            popup.pages = pages.Select((items, p) =>
            {
                GameObject page = Ui(go, "Page" + p);
                foreach (string id in items)
                {
                    Buyable(page, id);
                }
                return page;
            }).ToArray();
            popup.leftButton = Wire(Ui(go, "Left").AddComponent<Button>(), popup, "PreviousPage").gameObject;
            popup.rightButton = Wire(Ui(go, "Right").AddComponent<Button>(), popup, "NextPage").gameObject;
            Wire(Ui(go, "Close").AddComponent<Button>(), popup, "ClosePopup");
            Indicator(go);
            return popup;
        }

        /// <summary>A store slot: a food item's prefab or an equipment's store asset (none for a habitat slot).</summary>
        static BuyableItem Buyable(GameObject page, string id)
        {
            GameObject go = Ui(page, id ?? "Slot");
            var b = go.AddComponent<BuyableItem>();
            if (id != null && id.StartsWith("food"))
            {
                b.usableItem = Resources.Load<UsableItem>(ItemPath(id));
            }
            else if (id != null)
            {
                b.equippableItem = Resources.Load<EquippableItemAsset>(EquipPath(id, "data"));
            }
            b.icon = Ui(go, "Icon").AddComponent<Image>();
            b.otherIcons = new[] { Ui(go, "Shine").AddComponent<Image>() };
            b.titleText = Ui(go, "Title").AddComponent<Text>();
            b.countContianer = Ui(go, "Count");
            b.countText = b.countContianer.AddComponent<Text>();
            b.priceContainer = Ui(go, "Price");
            b.priceText = b.priceContainer.AddComponent<Text>();
            b.coinIcon = Ui(b.priceContainer, "Coin").AddComponent<Image>();
            b.buyButton = Wire(Ui(go, "Buy").AddComponent<Button>(), b, "Buy");
            b.shadowObject = Ui(go, "Shadow");
            b.shadowObject.SetActive(false);
            b.lockObject = Ui(go, "Lock");
            b.lockObject.SetActive(false);
            b.levelRequirementText = Ui(b.lockObject, "Level").AddComponent<Text>();
            return b;
        }

        static void Shelf(ShelvedPetCarePopup popup)
        {
            popup.shelfRect = Ui(popup.gameObject, "Shelf").GetComponent<RectTransform>();
            popup.backButtonRect = Ui(popup.gameObject, "Back").GetComponent<RectTransform>();
            Wire(popup.backButtonRect.gameObject.AddComponent<Button>(), popup, "ClosePopup");
        }

        /// <summary>A shelf of five slots in a row (each spawns its accessory on a press, through an EventTrigger wired to
        /// SpawnItem), page buttons, the page indicator and the unequip button.</summary>
        static AccessoryContainerManager Accessories(GameObject shelf, AccessoryType type)
        {
            GameObject go = Ui(shelf, type + "s");
            var manager = go.AddComponent<AccessoryContainerManager>();
            manager.type = type;
            manager.childItems = Enumerable.Range(0, 5).Select(i =>
            {
                GameObject slot = Ui(go, "Slot" + i);
                slot.GetComponent<RectTransform>().anchoredPosition = new Vector2(-250 + 110 * i, type == AccessoryType.Head ? -200 : -310);
                var display = slot.AddComponent<AccessoryDisplay>();
                display.icon = slot.AddComponent<Image>();
                display.lockObject = Ui(slot, "Lock");
                display.lockText = Ui(display.lockObject, "Level").AddComponent<Text>();
                var press = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
                EngineHost.AddPersistentListener(press.callback, display, "SpawnItem");
                slot.AddComponent<EventTrigger>().triggers.Add(press);
                return display;
            }).ToList();
            manager.pageIndicator = Indicator(go);
            manager.prevButton = Wire(Ui(go, "Prev").AddComponent<Button>(), manager, "PreviousPage");
            manager.nextButton = Wire(Ui(go, "Next").AddComponent<Button>(), manager, "NextPage");
            Wire(Ui(go, "Unequip").AddComponent<Button>(), manager, "Unequip");
            return manager;
        }

        /// <summary>A tutorial of two pages, each with its next button, and a skip button.</summary>
        static T Tutorial<T>(GameObject parent, string name, bool active) where T : TutorialController
        {
            GameObject go = Ui(parent, name);
            go.SetActive(active);
            var tutorial = go.AddComponent<T>();
            tutorial.skipButton = Ui(go, "Skip").AddComponent<Button>();
            for (int i = 0; i < 2; i++)
            {
                GameObject page = Ui(go, "Page" + i);
                page.SetActive(false);
                page.AddComponent<TutorialPage>();
                Ui(page, "Next").AddComponent<Button>();
            }
            return tutorial;
        }

        static ProfilePetContainer PetContainer(GameObject profile, int index)
        {
            GameObject go = Ui(profile, "Pet" + index);
            var container = go.AddComponent<ProfilePetContainer>();
            container.petNameText = Ui(go, "Name").AddComponent<Text>();
            foreach (NeedType need in new[] { NeedType.HUNGER, NeedType.HYGIENE, NeedType.FUN })
            {
                GameObject n = Ui(go, need.ToString());
                n.AddComponent<CanvasGroup>();
                var indicator = n.AddComponent<NeedIndicatorUI>();
                indicator.needType = need;
                indicator.fillImage = Ui(n, "Fill").AddComponent<Image>();
                indicator.text = Ui(n, "Text").AddComponent<Text>();
            }
            Ui(go, "Happiness").AddComponent<Slider>().gameObject.AddComponent<HappinessIndicatorUI>();
            GameObject star = Ui(go, "Star");
            var level = star.AddComponent<StarLevelUI>();
            level.starFillImage = Ui(star, "Fill").AddComponent<Image>();
            level.levelTexts = new[] { Ui(star, "Level").AddComponent<Text>() };
            return container;
        }

        static PageIndicator Indicator(GameObject parent)
        {
            var indicator = Ui(parent, "PageIndicator").AddComponent<PageIndicator>();
            GameObject dot = UiRoot("Dot");
            dot.GetComponent<RectTransform>().sizeDelta = new Vector2(20, 20);
            Ui(dot, "ActiveIndicator");
            indicator.activePagePrefab = dot;
            return indicator;
        }

        static Button Opener(GameObject parent, string name, Popup popup)
        {
            return Wire(Ui(parent, name).AddComponent<Button>(), popup, "OpenPopup");
        }

        static Button Wire(Button button, UnityEngine.Object target, string method)
        {
            EngineHost.AddPersistentListener(button.onClick, target, method);
            return button;
        }

        /// <summary>A prefab root outside the scene (scripts added to it get no messages until it is instantiated).</summary>
        static GameObject UiRoot(string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            EngineHost.MakePrefab(go);
            return go;
        }

        static GameObject Inactive(GameObject parent, string name)
        {
            GameObject go = Ui(parent, name);
            go.SetActive(false);
            return go;
        }

        public static GameObject Ui(GameObject parent, string name)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        public static Sprite Art(string name)
        {
            Sprite sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }
    }
}
