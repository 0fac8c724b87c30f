/*
 * Builds the fixtures the store tests share. It registers item prefabs and store assets under
 * resource paths, starts the pet-care scene, and then builds the store, inventory, habitats,
 * achievements, profile and help UI under the scene's canvas. Buttons are wired to methods by name
 * as persistent listeners. Order matters: assets must be registered before Build, because Buyable
 * loads them with Resources.Load from the same paths EquipPath produces. Popups are created
 * inactive so their fields are set before their startup runs. StoreHandles keeps references to
 * every built piece for the tests.
 */
using System;
using System.Linq;
using Examples;
using JalmeDex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>The store, inventory, habitats, achievements, profile and help UI added to the pet-care scene.</summary>
    public sealed class StoreHandles
    {
        public PetCareHandles Care;
        public StorePopup FoodStore;
        public HabitatsStorePopup HabitatStore;
        public ShopTutorial ShopTutorial;
        public InventoryPopup Inventory;
        public AccessoryContainerManager Heads, Necks;
        public BackgroundContainerManager Backgrounds;
        public AchievementsPopup Achievements;
        public ProfilePopup Profile;
        public Button StoreButton, HabitatStoreButton, InventoryButton, HabitatsButton, AchievementsButton, ProfileButton, HelpButton;

        /// <summary>
        /// Read through the player on every access, so it follows whatever profile the player
        /// currently holds; Saved rereads the file instead.
        /// </summary>
        public ProfileData Data => Care.Player.GetProfileData();

        /// <summary>The profile as saved on disk now.</summary>
        public ProfileData Saved => ProfileSaverLoader.LoadProfileData(Data.profileNumber);
    }

    /// <summary>What the asset files and the pet-care scene hold for jobs 10 to 15, on top of <see cref="PetCareScene"/>: item
    /// prefabs with their store assets, popup prefabs, and the UI under the main canvas with its references and wiring.</summary>
    public static class StoreScene
    {
        /// <summary>
        /// The part of each id before its first underscore picks the resource folder: food, head,
        /// neck or bg.
        /// </summary>
        public const string Apple = "food_apple", Cake = "food_cake", TopHat = "head_tophat", Crown = "head_crown", Bowtie = "neck_bowtie";
        public const string Meadow = "bg_mouse_0", Attic = "bg_mouse_1";

        /// <summary>Assets registered, the pet-care scene up (close buttons on the player's popup prefabs), the UI added.</summary>
        public static StoreHandles Start(Action<ProfileData> edit = null, Action<Player> beforeLoad = null)
        {
            RegisterAssets();
            return Build(PetCareScene.Start(PetType.MOUSE, edit, player =>
            {
                // Each popup prefab the player spawns gets a Close button wired to its Close
                // method before the scene loads. beforeLoad runs afterwards, so the caller's
                // changes see the wired prefabs.
                foreach (MonoBehaviour popup in new MonoBehaviour[] { player.unlockedItemPopupPrefab, player.unlockedSpecialItemPopupPrefab,
                    player.unlockedMinigamePopupPrefab, player.GetComponent<AchievementManager>().achievementPrefab })
                {
                    Wire(Add<Button>(popup.gameObject, "Close"), popup, "Close");
                }
                beforeLoad?.Invoke(player);
            }));
        }

        /// <summary>Apple and cake (level 2), top hat, crown (level 6) and bowtie, the meadow and attic (level 3) for the mouse,
        /// every type's starting background asset, the popup prefabs.</summary>
        public static void RegisterAssets()
        {
            Food(Apple, "Apple", 10, 1);
            Food(Cake, "Cake", 15, 2);
            Accessory(TopHat, "Top Hat", AccessoryType.Head, 30, 1);
            Accessory(Crown, "Crown", AccessoryType.Head, 50, 6);
            Accessory(Bowtie, "Bowtie", AccessoryType.Neck, 20, 1);
            Background(Meadow, 40, 1);
            Background(Attic, 60, 3);
            // Skip(1) leaves out the first PetType value. Every other type gets its starting
            // background at price 0, so only its store asset is made here.
            foreach (PetType t in Enum.GetValues(typeof(PetType)).Cast<PetType>().Skip(1))
            {
                Background(PetCareScene.BackgroundId(t), 0, 1, t);
            }
            PetCareScene.RegisterPopups();
        }

        /// <summary>
        /// For example, EquipPath("head_tophat") gives
        /// "App/Prefabs/PetObjects/Equippable/head/head_tophat", and with suffix "data" it gives
        /// ".../Equippable/headdata/head_tophat".
        /// </summary>
        static string EquipPath(string id, string suffix = "") => "App/Prefabs/PetObjects/Equippable/" + id.Split('_')[0] + suffix + "/" + id;

        /// <summary>
        /// Food prefabs go straight under the food folder rather than through EquipPath, which is
        /// also where Buyable looks first. Each one fills hunger by 1.
        /// </summary>
        static void Food(string id, string name, int price, int level)
        {
            GameObject go = PetCareScene.Prefab(name);
            go.AddComponent<Image>().sprite = PetCareScene.Art(name);
            var item = go.AddComponent<UsableItem>();
            item.itemID = id;
            item.itemName = name;
            item.needType = NeedType.HUNGER;
            item.itemAmount = 1;
            item.itemPrice = price;
            item.unlockLevel = level;
            EngineHost.RegisterAsset("App/Prefabs/PetObjects/food/" + id, go);
        }

        /// <summary>The accessory's prefab (AccessoryEquip, sprites "name icon/mouse/kitten") and its store asset.</summary>
        public static void Accessory(string id, string name, AccessoryType type, int price, int level)
        {
            GameObject go = PetCareScene.Prefab(name);
            go.AddComponent<Image>();
            var equip = go.AddComponent<AccessoryEquip>();
            equip.itemID = id;
            equip.itemName = name;
            equip.itemPrice = price;
            equip.unlockLevel = level;
            equip.accessoryType = type;
            // The three sprites are named by suffix so tests can tell which one is showing, for
            // example "Top Hat mouse". The store asset reuses the same icon.
            equip.selectionIcon = PetCareScene.Art(name + " icon");
            equip.mouseSprite = PetCareScene.Art(name + " mouse");
            equip.kittenSprite = PetCareScene.Art(name + " kitten");
            EngineHost.RegisterAsset(EquipPath(id), go);
            var asset = Asset<AccessoryItemAsset>(id, price, level, EquipType.Accessory);
            asset.accessoryType = type;
            asset.selectionIcon = equip.selectionIcon;
        }

        /// <summary>The background's store asset, and its prefab when it has a price (PetCareScene registers the starting ones').</summary>
        static void Background(string id, int price, int level, PetType type = PetType.MOUSE)
        {
            // Only priced backgrounds get a prefab; its itemID and itemName are both the id.
            if (price > 0)
            {
                var equip = EngineHost.NewPrefab(EquipPath(id)).AddComponent<BackgroundEquip>();
                equip.itemID = equip.itemName = id;
                equip.petType = type;
            }
            var asset = Asset<BackgroundItemAsset>(id, price, level, EquipType.Background);
            asset.petType = type;
            asset.displaySprite = PetCareScene.Art(id);
        }

        static T Asset<T>(string id, int price, int level, EquipType type) where T : EquippableItemAsset
        {
            var asset = ScriptableObject.CreateInstance<T>();
            // Name, id and item name are all the id. The asset is registered under the "data"
            // path, for example "bg_mouse_0" goes to ".../Equippable/bgdata/bg_mouse_0".
            asset.name = asset.itemID = asset.itemName = id;
            asset.itemPrice = price;
            asset.unlockLevel = level;
            asset.equipType = type;
            EngineHost.RegisterAsset(EquipPath(id, "data"), asset);
            return asset;
        }

        /// <summary>The UI added under the scene's main canvas (openers in the dropdown), the camera's windowed view set; a
        /// frame run.</summary>
        public static StoreHandles Build(PetCareHandles care)
        {
            var s = new StoreHandles { Care = care };
            GameObject canvas = care.Canvas.gameObject, dropdown = care.UI.dropdownUIGroup;
            care.UI.windowedCameraPosition = new Vector3(1, 0, -10);
            care.UI.windowedCameraSize = 4;

            GameObject storeUi = StartScenes.Child(canvas, "StoreUI");
            var store = storeUi.AddComponent<StoreUIController>();
            // The food store has three pages: food, head accessories and the neck accessory. Its
            // tutorial starts active.
            s.FoodStore = Store<StorePopup>(storeUi, "FoodStore", new[] { Apple, Cake }, new[] { TopHat, Crown }, new[] { Bowtie });
            s.ShopTutorial = Tutorial<ShopTutorial>(s.FoodStore.gameObject, true);
            // Two null ids give two empty "Slot" entries with no item behind them.
            s.HabitatStore = Store<HabitatsStorePopup>(storeUi, "HabitatStore", new string[] { null, null });
            s.StoreButton = Add<Button>(dropdown, "StoreButton");
            // OpenAndCloseAll is passed the popup to open as its argument.
            EngineHost.AddPersistentListener(s.StoreButton.onClick, store, "OpenAndCloseAll", s.FoodStore);
            s.HabitatStoreButton = Add<Button>(s.FoodStore.gameObject, "HabitatStoreButton");
            EngineHost.AddPersistentListener(s.HabitatStoreButton.onClick, store, "OpenAndCloseAll", s.HabitatStore);

            s.Inventory = Shelf<InventoryPopup>(canvas);
            // The head and neck managers share the inventory's one shelf.
            s.Heads = Accessories(s.Inventory.shelfRect.gameObject, AccessoryType.Head);
            s.Necks = Accessories(s.Inventory.shelfRect.gameObject, AccessoryType.Neck);
            s.Inventory.tutorialObject = Tutorial<InventoryTutorial>(s.Inventory.gameObject, false).gameObject;
            s.InventoryButton = Wire(Add<Button>(dropdown, "InventoryButton"), s.Inventory, "OpenPopup");

            var habitats = Shelf<ShelvedPetCarePopup>(canvas);
            GameObject list = StartScenes.Child(habitats.shelfRect.gameObject, "Backgrounds");
            s.Backgrounds = list.AddComponent<BackgroundContainerManager>();
            // Three background slots, each with a button that calls SpawnItem on its display.
            s.Backgrounds.childItems = Enumerable.Range(0, 3).Select(i =>
            {
                var display = Add<BackgroundDisplay>(list, "Slot" + i);
                display.imageIcon = display.gameObject.AddComponent<Image>();
                Wire(display.gameObject.AddComponent<Button>(), display, "SpawnItem");
                return display;
            }).ToList();
            s.Backgrounds.pageIndicator = Indicator(list);
            s.Backgrounds.prevButton = Wire(Add<Button>(list, "Prev"), s.Backgrounds, "PreviousPage");
            s.Backgrounds.nextButton = Wire(Add<Button>(list, "Next"), s.Backgrounds, "NextPage");
            s.HabitatsButton = Wire(Add<Button>(dropdown, "HabitatsButton"), habitats, "OpenPopup");

            GameObject achievements = Inactive(canvas, "AchievementsPopup");
            var a = s.Achievements = achievements.AddComponent<AchievementsPopup>();
            // The popup builds its per-type buttons from this prefab, which carries an Image, a
            // Button and an Achievement.
            GameObject button = PetCareScene.Prefab("Achievement");
            button.AddComponent<Image>();
            button.AddComponent<Button>();
            a.achievementPrefab = button.AddComponent<Achievement>();
            a.achievementContainer = StartScenes.Child(achievements, "Grid").transform;
            a.lockedSprite = PetCareScene.Art("locked");
            a.detailWindow = StartScenes.Child(achievements, "Detail");
            a.detailIcon = Add<Image>(a.detailWindow, "Icon");
            a.detailTitle = Add<Text>(a.detailWindow, "Title");
            a.detailDescription = Add<Text>(a.detailWindow, "Description");
            Wire(Add<Button>(achievements, "Back"), a, "ClosePopup");
            a.tutorialObject = Tutorial<AchievementTutorial>(achievements, false).gameObject;
            s.AchievementsButton = Wire(Add<Button>(dropdown, "AchievementsButton"), a, "OpenPopup");

            GameObject profile = Inactive(canvas, "ProfilePopup");
            var p = s.Profile = profile.AddComponent<ProfilePopup>();
            p.accountText = Add<Text>(profile, "Account");
            p.nextButton = Wire(Add<Button>(profile, "Next"), p, "NextPage");
            p.prevButton = Wire(Add<Button>(profile, "Prev"), p, "PrevPage");
            p.pageIndicator = Indicator(profile);
            // Seven pet containers are built, each with hunger, happiness and star displays.
            p.petContainers = Enumerable.Range(0, 7).Select(i => PetContainer(profile, i)).ToArray();
            s.ProfileButton = Wire(Add<Button>(dropdown, "ProfileButton"), p, "OpenPopup");

            s.HelpButton = Add<Button>(dropdown, "HelpButton");
            s.HelpButton.gameObject.AddComponent<JalmeDex.HelpButton>();
            // One frame lets every added component run its startup before the handles are
            // returned.
            EngineHost.Step();
            return s;
        }

        static T Store<T>(GameObject storeUi, string name, params string[][] pages) where T : StorePopup
        {
            GameObject go = Inactive(storeUi, name);
            var popup = go.AddComponent<T>();
            // Each id array becomes a Page{i} child holding one BuyableItem per id. The page
            // indicator is added without keeping a reference.
            popup.pages = pages.Select((items, i) =>
            {
                GameObject page = StartScenes.Child(go, "Page" + i);
                foreach (string id in items)
                {
                    Buyable(page, id);
                }
                return page;
            }).ToArray();
            popup.leftButton = Wire(Add<Button>(go, "Left"), popup, "PreviousPage").gameObject;
            popup.rightButton = Wire(Add<Button>(go, "Right"), popup, "NextPage").gameObject;
            Wire(Add<Button>(go, "Close"), popup, "ClosePopup");
            Indicator(go);
            return popup;
        }

        /// <summary>A store slot: a food's prefab or an equipment's store asset (none for a habitat slot).</summary>
        static void Buyable(GameObject page, string id)
        {
            var b = Add<BuyableItem>(page, id ?? "Slot");
            GameObject go = b.gameObject;
            if (id != null)
            {
                // The food path is tried first. Only if no UsableItem is found there is the
                // equipment asset loaded from its "data" path. A null id leaves both empty.
                b.usableItem = Resources.Load<UsableItem>("App/Prefabs/PetObjects/food/" + id);
                b.equippableItem = b.usableItem == null ? Resources.Load<EquippableItemAsset>(EquipPath(id, "data")) : null;
            }
            b.icon = Add<Image>(go, "Icon");
            b.otherIcons = new[] { Add<Image>(go, "Shine") };
            b.titleText = Add<Text>(go, "Title");
            b.countText = Add<Text>(go, "Count");
            b.countContianer = b.countText.gameObject;
            b.priceText = Add<Text>(go, "Price");
            b.priceContainer = b.priceText.gameObject;
            b.coinIcon = Add<Image>(b.priceContainer, "Coin");
            b.buyButton = Wire(Add<Button>(go, "Buy"), b, "Buy");
            b.shadowObject = Inactive(go, "Shadow");
            b.lockObject = Inactive(go, "Lock");
            b.levelRequirementText = Add<Text>(b.lockObject, "Level");
        }

        static T Shelf<T>(GameObject canvas) where T : ShelvedPetCarePopup
        {
            var popup = Inactive(canvas, typeof(T).Name).AddComponent<T>();
            popup.shelfRect = StartScenes.Child(popup.gameObject, "Shelf").GetComponent<RectTransform>();
            popup.backButtonRect = Wire(Add<Button>(popup.gameObject, "Back"), popup, "ClosePopup").GetComponent<RectTransform>();
            return popup;
        }

        /// <summary>Five slots in a row (a press spawns the accessory, through an EventTrigger wired to SpawnItem), page
        /// buttons, the page indicator and the unequip button.</summary>
        static AccessoryContainerManager Accessories(GameObject shelf, AccessoryType type)
        {
            // The manager is named after its type, giving "Heads" and "Necks".
            var manager = Add<AccessoryContainerManager>(shelf, type + "s");
            GameObject go = manager.gameObject;
            manager.type = type;
            manager.childItems = Enumerable.Range(0, 5).Select(i =>
            {
                var display = Add<AccessoryDisplay>(go, "Slot" + i);
                // x = -250 + 110 * i puts the five slots at -250, -140, -30, 80 and 190. Head
                // slots sit at y -200 and neck slots at -310.
                display.GetComponent<RectTransform>().anchoredPosition = new Vector2(-250 + 110 * i, type == AccessoryType.Head ? -200 : -310);
                display.icon = display.gameObject.AddComponent<Image>();
                display.lockObject = StartScenes.Child(display.gameObject, "Lock");
                display.lockText = Add<Text>(display.lockObject, "Level");
                // An EventTrigger on PointerDown, rather than a Button, makes the item spawn on
                // press, so a drag can follow in the same gesture.
                var press = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
                EngineHost.AddPersistentListener(press.callback, display, "SpawnItem");
                display.gameObject.AddComponent<EventTrigger>().triggers.Add(press);
                return display;
            }).ToList();
            manager.pageIndicator = Indicator(go);
            manager.prevButton = Wire(Add<Button>(go, "Prev"), manager, "PreviousPage");
            manager.nextButton = Wire(Add<Button>(go, "Next"), manager, "NextPage");
            Wire(Add<Button>(go, "Unequip"), manager, "Unequip");
            return manager;
        }

        /// <summary>A tutorial with a skip button and two pages (Page0, Page1), each with its Next button.</summary>
        static T Tutorial<T>(GameObject parent, bool active) where T : TutorialController
        {
            GameObject go = StartScenes.Child(parent, typeof(T).Name);
            // The active flag is set before the component is added, so an inactive tutorial does
            // not wake until its object is shown.
            go.SetActive(active);
            var tutorial = go.AddComponent<T>();
            tutorial.skipButton = Add<Button>(go, "Skip");
            for (int i = 0; i < 2; i++)
            {
                // Each page child is created inactive with a Next button, and TutorialPage goes on
                // the page itself, the button's parent.
                Add<Button>(Inactive(go, "Page" + i), "Next").transform.parent.gameObject.AddComponent<TutorialPage>();
            }
            return tutorial;
        }

        static ProfilePetContainer PetContainer(GameObject profile, int index)
        {
            var container = Add<ProfilePetContainer>(profile, "Pet" + index);
            GameObject go = container.gameObject;
            container.petNameText = Add<Text>(go, "Name");
            // Hunger uses a NeedIndicatorUI on a CanvasGroup object and happiness a Slider; the
            // profile test reads both.
            var hunger = Add<CanvasGroup>(go, "Hunger").gameObject.AddComponent<NeedIndicatorUI>();
            hunger.needType = NeedType.HUNGER;
            hunger.fillImage = Add<Image>(hunger.gameObject, "Fill");
            hunger.text = Add<Text>(hunger.gameObject, "Text");
            Add<Slider>(go, "Happiness").gameObject.AddComponent<HappinessIndicatorUI>();
            var star = Add<StarLevelUI>(go, "Star");
            star.starFillImage = Add<Image>(star.gameObject, "Fill");
            star.levelTexts = new[] { Add<Text>(star.gameObject, "Level") };
            return container;
        }

        static PageIndicator Indicator(GameObject parent)
        {
            var indicator = Add<PageIndicator>(parent, "PageIndicator");
            // The active-page dot is a 20 by 20 prefab with an ActiveIndicator child.
            indicator.activePagePrefab = PetCareScene.Prefab("Dot");
            indicator.activePagePrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(20, 20);
            StartScenes.Child(indicator.activePagePrefab, "ActiveIndicator");
            return indicator;
        }

        /// <summary>A three-page NewTutorial: each page's button goes on, the second page shows an arrow.</summary>
        public static NewTutorial NewTutorial(GameObject parent)
        {
            var tutorial = Add<NewTutorial>(parent, "NewTutorial");
            for (int i = 0; i < 3; i++)
            {
                var page = Add<NewTutorialPage>(tutorial.gameObject, "Page" + i);
                // Only the second page activates something: an Arrow created inactive under the
                // parent.
                page.objectsToActivateOnActive = i == 1 ? new[] { Inactive(parent, "Arrow") } : new GameObject[0];
                page.objectsToDeactivateOnActive = new GameObject[0];
                Add<Button>(page.gameObject, "Next");
            }
            return tutorial;
        }

        /// <summary>The scene "HelpScene": a help panel whose TutorialAppearanceLimiter ("help_views") presses its play button,
        /// which hides the panel.</summary>
        public static void RegisterHelpScene()
        {
            EngineHost.RegisterScene("HelpScene", () =>
            {
                var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
                // The panel stays inactive while the limiter's key and button are set, then is
                // activated so the limiter starts with them in place. The play button's persistent
                // listener calls SetActive(false) on the panel.
                GameObject panel = Inactive(canvas, "Help");
                var limiter = panel.AddComponent<TutorialAppearanceLimiter>();
                limiter.trackerKey = "help_views";
                limiter.playButton = Add<Button>(panel, "Play");
                EngineHost.AddPersistentListener(limiter.playButton.onClick, panel, "SetActive", false);
                panel.SetActive(true);
            });
        }

        /// <summary>What the game's profile selection scene (<see cref="PetCareScene.ToProfileSelection"/>) holds besides: the
        /// ProfileSelection panel, the updates popup with its curves and Close button; two frames run.</summary>
        public static UpdatesPopup AddUpdatesPopup()
        {
            // The canvas is found by name in the loaded scene. The ProfileSelection panel is
            // placed at (3, 2, 0), where the updates test expects the popup to end up.
            GameObject canvas = GameObject.Find("Canvas");
            StartScenes.Child(canvas, "ProfileSelection").transform.position = new Vector3(3, 2, 0);
            var u = Add<CanvasGroup>(canvas, "UpdatesPopup").gameObject.AddComponent<UpdatesPopup>();
            // The show curve rises linearly from 0 to 1 and the hide curve falls from 1 to 0.
            u.showPopupScaleAnim = AnimationCurve.Linear(0, 0, 1, 1);
            u.hidePopupScaleAnim = AnimationCurve.Linear(0, 1, 1, 0);
            u.animSpeed = 0.3f;
            Wire(Add<Button>(u.gameObject, "Close"), u, "CloseUpdatesPopup");
            EngineHost.Step(2);
            return u;
        }

        /// <summary>
        /// Returns the button so that wiring can sit inside a field assignment.
        /// </summary>
        static Button Wire(Button button, UnityEngine.Object target, string method)
        {
            EngineHost.AddPersistentListener(button.onClick, target, method);
            return button;
        }


        /// <summary>
        /// The child is created through StartScenes.Child and then switched off, so components
        /// added later do not start until it is shown.
        /// </summary>
        static GameObject Inactive(GameObject parent, string name)
        {
            GameObject go = StartScenes.Child(parent, name);
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Adds the component to a new named child from StartScenes.Child, never to the parent
        /// itself.
        /// </summary>
        static T Add<T>(GameObject parent, string name) where T : Component => StartScenes.Child(parent, name).AddComponent<T>();
    }
}
