using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Examples;
using JalmeDex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>What a test holds after the pet-care scene came up.</summary>
    public sealed class PetCareHandles
    {
        public AppMain AppMain;
        public Player Player;
        public ProfileData Profile;
        public Pet Pet;
        public PetObject PetObject;
        public PetCareManager Manager;
        public JalmeDex.PetCareScene Scene;
        public MainUIManager UI;
        public Canvas Canvas;
        public Camera Camera;
        public GameObject Tutorial;
        public StarLevelUI Star;
        public LevelUpAnimation LevelUp;
        public GameObject Cover;
        public GameObject AvatarPrefab;

        public PetAvatar Avatar
        {
            get { return PetObject.activeAvatar; }
        }

        /// <summary>The handles of the pet-care scene that is loaded now.</summary>
        public static PetCareHandles Find()
        {
            AppMain appMain = AppMain.GetAppMainInstance();
            Pet pet = JalmeDex.Pet.GetInstance();
            MainUIManager ui = MainUIManager.GetInstance();
            return new PetCareHandles
            {
                AppMain = appMain,
                Player = appMain.player,
                Profile = appMain.player.GetProfileData(),
                Pet = pet,
                PetObject = pet.GetComponent<PetObject>(),
                Manager = PetCareManager.GetInstance(),
                Scene = PetCareManager.GetInstance().GetComponent<JalmeDex.PetCareScene>(),
                UI = ui,
                Canvas = ui.GetComponent<Canvas>(),
                Camera = Camera.main,
                Tutorial = PetCareManager.GetInstance().tutorialObject,
                Star = pet.starUI.GetComponent<StarLevelUI>(),
                LevelUp = pet.levelUpAnimation,
                Cover = ui.interactableCover,
                AvatarPrefab = Resources.Load<GameObject>(PetObject.PET_PREFAB_PATH + pet.petData.petType),
            };
        }
    }

    /// <summary>
    /// The pet-care scene as the game's scene and asset files hold it: the app root (with its popup prefabs), a saved
    /// profile with a pet, the pet's avatar and background prefabs, and the "PetCareScene" builder (cameras, canvas with
    /// the cover, the UI manager, the star and level-up UI, the tutorial, the pet with its needs, the manager).
    /// </summary>
    public static class PetCareScene
    {
        public const string PetName = "Rex";

        /// <summary>The whole way in: app root, profile saved and loaded through AppMain.LoadProfileNumber, assets and
        /// scene registered, "PetCareScene" loaded and its first frames run. The edit sees the profile before it is
        /// saved (items, needs, lastLoginTime, tutorial flags...); beforeLoad sees the player once the profile is loaded,
        /// before the scene loads (pending coins and EXP...).</summary>
        public static PetCareHandles Start(PetType type = PetType.MOUSE, Action<ProfileData> edit = null, Action<Player> beforeLoad = null)
        {
            AppMain appMain = BuildApp();
            int number = SaveProfile("Ann", type, edit);
            Register(type);
            appMain.LoadProfileNumber(number);
            beforeLoad?.Invoke(appMain.player);
            EngineHost.LoadScene("PetCareScene");
            EngineHost.Step(2);
            return PetCareHandles.Find();
        }

        /// <summary>The app root of the first scene (StartScenes), the loading screen prefab, and the popup prefabs
        /// that the root's Player and AchievementManager point at; one frame run.</summary>
        public static AppMain BuildApp()
        {
            StartScenes.RegisterLoadingScreen();
            StartScenes.BuildFirstScene();
            AppMain appMain = AppMain.GetAppMainInstance();
            Player player = appMain.player;

            GameObject achievement = Prefab("AchievementUnlockedPopup");
            var achievementPopup = achievement.AddComponent<AchievementUnlockedPopup>();
            achievementPopup.icon = StartScenes.Child(achievement, "Icon").AddComponent<Image>();
            achievementPopup.titleText = StartScenes.Child(achievement, "Title").AddComponent<Text>();
            achievementPopup.descriptionText = StartScenes.Child(achievement, "Description").AddComponent<Text>();
            player.GetComponent<AchievementManager>().achievementPrefab = achievementPopup;

            player.unlockedItemPopupPrefab = ItemPopup("UnlockedItemPopup");
            player.unlockedSpecialItemPopupPrefab = ItemPopup("UnlockedSpecialItemPopup");
            GameObject minigame = Prefab("MinigameUnlockedPopup");
            var minigamePopup = minigame.AddComponent<MinigameUnlockedPopup>();
            minigamePopup.minigameNameText = StartScenes.Child(minigame, "Name").AddComponent<Text>();
            player.unlockedMinigamePopupPrefab = minigamePopup;

            EngineHost.Step();
            return appMain;
        }

        static UnlockedItemPopup ItemPopup(string name)
        {
            GameObject go = Prefab(name);
            var popup = go.AddComponent<UnlockedItemPopup>();
            popup.itemImage = StartScenes.Child(go, "Image").AddComponent<Image>();
            popup.itemNameText = StartScenes.Child(go, "Name").AddComponent<Text>();
            return popup;
        }

        /// <summary>The id of the pet type's starting background (its name holds the type, as the profile matches it).</summary>
        public static string BackgroundId(PetType type)
        {
            return "background_" + type.ToString().ToLower() + "_1";
        }

        /// <summary>A profile holding a pet of the type (named Rex), its background equipped, no items, 100 coins, last seen
        /// now; the edit sees it (pets, needs...) before ProfileSaverLoader saves it. Returns its number.</summary>
        public static int SaveProfile(string name, PetType type, Action<ProfileData> edit = null)
        {
            var profile = new ProfileData(ProfileSaverLoader.GetAvailableProfileNum(), name,
                new List<PetData> { new PetData(PetName, type) }, new ItemData[0], new ItemData[0], new ItemData[0],
                new[] { new EquipData(BackgroundId(type), true) }, new EquipData[0]);
            profile.coins = 100;
            profile.lastLoginTime = DateTime.Now;
            edit?.Invoke(profile);
            ProfileSaverLoader.SaveProfileData(profile);
            return profile.profileNumber;
        }

        /// <summary>The popup prefabs the code loads from Resources, their buttons wired as the prefab files wire them:
        /// InformationPopup (Message, OkButton), ConfirmationPopUp and ConfirmationPopUpWithBackground (Message, YesButton,
        /// NoButton), RenamePopup (Panel, Title, Input, Confirm, Cancel).</summary>
        public static void RegisterPopups()
        {
            GameObject info = Popup("InformationPopup");
            var infoPopup = info.AddComponent<InformationPopup>();
            infoPopup.background = info.AddComponent<Image>();
            StartScenes.Child(info, "Message").AddComponent<Text>();
            PopupButton(info, "OkButton", infoPopup, "Close");

            foreach (string name in new[] { "ConfirmationPopUp", "ConfirmationPopUpWithBackground" })
            {
                GameObject confirm = Popup(name);
                var controller = confirm.AddComponent<ConfirmationPopUpController>();
                StartScenes.Child(confirm, "Message").AddComponent<Text>();
                PopupButton(confirm, "YesButton", controller, "Confirm");
                PopupButton(confirm, "NoButton", controller, "Close");
            }

            GameObject rename = Popup("RenamePopup");
            rename.AddComponent<Image>();
            var renamePopup = rename.AddComponent<RenamePopup>();
            renamePopup.popupTransform = StartScenes.Child(rename, "Panel").GetComponent<RectTransform>();
            renamePopup.titleText = StartScenes.Child(rename, "Title").AddComponent<Text>();
            renamePopup.inputField = StartScenes.Child(rename, "Input").AddComponent<InputField>();
            PopupButton(rename, "Confirm", renamePopup, "Confirm");
            PopupButton(rename, "Cancel", renamePopup, "Cancel");
        }

        static GameObject Popup(string name)
        {
            GameObject go = EngineHost.NewPrefab("App/Prefabs/UI/" + name);
            go.AddComponent<RectTransform>();
            return go;
        }

        static void PopupButton(GameObject popup, string name, UnityEngine.Object target, string method)
        {
            EngineHost.AddPersistentListener(StartScenes.Child(popup, name).AddComponent<Button>().onClick, target, method);
        }

        /// <summary>App root, popups, start pressed, on to the profile selection scene; PetCareScene (mouse) and an
        /// empty PetSelectionScene registered.</summary>
        public static ProfileSelectionManager ToProfileSelection()
        {
            BuildApp();
            RegisterPopups();
            StartScenes.RegisterProfileSelectionScene();
            Register(PetType.MOUSE);
            EngineHost.RegisterScene("PetSelectionScene", () => { });
            StartScenes.StartToProfileSelection(UnityEngine.Object.FindObjectOfType<FrontScene>());
            return ProfileSelectionManager.GetInstance();
        }

        /// <summary>Registers the avatar prefab App/Prefabs/PetObjects/pets/&lt;TYPE&gt;, the type's background prefab and
        /// the "PetCareScene" builder.</summary>
        public static void Register(PetType type)
        {
            RegisterAvatar(type);
            RegisterBackground(type);
            EngineHost.RegisterScene("LoadingScene", () => { });
            EngineHost.RegisterScene("PetCareScene", BuildScene);
        }

        /// <summary>The avatar prefab: the type's PetAvatar with its PetEmoter and Animator; every Collider2D field
        /// gets a child box collider named after it (head above the body), every Transform, SpriteRenderer,
        /// GameObject and ParticleSystem field a child of its own.</summary>
        public static GameObject RegisterAvatar(PetType type)
        {
            string typeName = type.ToString();
            Type avatarType = typeof(PetAvatar).Assembly.GetType("JalmeDex." + typeName[0] + typeName.Substring(1).ToLower() + "Avatar");
            GameObject root = EngineHost.NewPrefab(PetObject.PET_PREFAB_PATH + typeName);
            root.AddComponent<Animator>();
            var avatar = (PetAvatar)root.AddComponent(avatarType);
            PetEmoter emoter = root.GetComponent<PetEmoter>();
            emoter.thinkingCloudPrefab = ThinkingCloud();
            emoter.exclamationPrefab = SpritePrefab("Exclamation");
            emoter.sleepZPrefab = SpritePrefab("SleepZ");
            emoter.exclamationRotationcurve = AnimationCurve.Linear(0, 0, 1, 1);
            emoter.sleepAnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);
            emoter.sleepAlphaCurve = AnimationCurve.Linear(0, 1, 1, 0);

            float x = -2f;
            foreach (FieldInfo field in avatarType.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = field.FieldType;
                if (typeof(Collider2D).IsAssignableFrom(t))
                {
                    GameObject part = Child(root, field.Name);
                    var box = part.AddComponent<BoxCollider2D>();
                    if (field.Name == "headCollider")
                    {
                        part.transform.localPosition = new Vector3(0, 2f, 0);
                        box.size = new Vector2(2f, 2f);
                    }
                    else if (field.Name == "bodyCollider")
                    {
                        box.size = new Vector2(3f, 2f);
                    }
                    else
                    {
                        part.transform.localPosition = new Vector3(x, -1.5f, 0);
                        box.size = new Vector2(0.5f, 0.5f);
                        x += 0.6f;
                    }
                    field.SetValue(avatar, box);
                }
                else if (t == typeof(Transform))
                {
                    GameObject point = Child(root, field.Name);
                    point.transform.localPosition = field.Name == "mouthTransform" ? new Vector3(0, 1.5f, 0) : new Vector3(0, 2f, 0);
                    field.SetValue(avatar, point.transform);
                }
                else if (t == typeof(SpriteRenderer))
                {
                    field.SetValue(avatar, Child(root, field.Name).AddComponent<SpriteRenderer>());
                }
                else if (t == typeof(SpriteRenderer[]))
                {
                    field.SetValue(avatar, new[] { Child(root, field.Name + "0").AddComponent<SpriteRenderer>(), Child(root, field.Name + "1").AddComponent<SpriteRenderer>() });
                }
                else if (t == typeof(GameObject))
                {
                    field.SetValue(avatar, Child(root, field.Name));
                }
                else if (t == typeof(GameObject[]))
                {
                    field.SetValue(avatar, new[] { Child(root, field.Name + "0") });
                }
                else if (t == typeof(ParticleSystem))
                {
                    field.SetValue(avatar, Child(root, field.Name).AddComponent<ParticleSystem>());
                }
            }
            return root;
        }

        static GameObject ThinkingCloud()
        {
            GameObject cloud = Prefab("ThinkingCloud");
            for (int i = 1; i <= 3; i++)
            {
                Child(cloud, "Circle-" + i).AddComponent<SpriteRenderer>().sprite = Art("Circle");
            }
            GameObject body = Child(cloud, "Cloud");
            body.AddComponent<SpriteRenderer>().sprite = Art("Cloud");
            Child(body, "Need").AddComponent<SpriteRenderer>();
            return cloud;
        }

        static GameObject SpritePrefab(string name)
        {
            GameObject go = Prefab(name);
            go.AddComponent<SpriteRenderer>().sprite = Art(name);
            return go;
        }

        /// <summary>A sprite art file of that name: a blank 100 x 100 texture, one unit square.</summary>
        public static Sprite Art(string name)
        {
            Sprite sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>A clip art file at the rate (samples a second): a tone of that level and pitch (Hz), or that level
        /// throughout when the pitch is 0.</summary>
        public static AudioClip Tone(string name, float seconds, float level, float hz = 0, int rate = 8000)
        {
            AudioClip clip = AudioClip.Create(name, (int)(seconds * rate), 1, rate, false);
            clip.SetData(Enumerable.Range(0, clip.samples).Select(i => hz == 0 ? level : level * Mathf.Sin(2 * Mathf.PI * hz * i / rate)).ToArray(), 0);
            return clip;
        }

        /// <summary>The type's background prefab (BackgroundEquip with a sprite child) at its ItemLoader path.</summary>
        public static GameObject RegisterBackground(PetType type)
        {
            string id = BackgroundId(type);
            GameObject bg = EngineHost.NewPrefab("App/Prefabs/PetObjects/Equippable/" + id.Split('_')[0] + "/" + id);
            var equip = bg.AddComponent<BackgroundEquip>();
            equip.itemID = id;
            equip.itemName = "Home";
            equip.petType = type;
            Child(bg, "Ground").AddComponent<SpriteRenderer>();
            return bg;
        }

        /// <summary>The scene's objects in the order the game needs them awake.</summary>
        static void BuildScene()
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            Camera cam = camera.AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = 5;
            var particleCamera = new GameObject("ParticleCamera");
            particleCamera.tag = "ParticleCamera";
            particleCamera.transform.position = new Vector3(0, 0, -10);
            Camera pcam = particleCamera.AddComponent<Camera>();
            pcam.orthographic = true;
            pcam.orthographicSize = 5;
            new GameObject("EventSystem").AddComponent<EventSystem>();

            var canvasGo = new GameObject("Canvas", typeof(RectTransform));
            canvasGo.tag = "MainCanvas";
            canvasGo.SetActive(false);
            canvasGo.AddComponent<Canvas>();
            GameObject cover = StartScenes.Child(canvasGo, "InteractableCover");
            cover.AddComponent<Image>();
            cover.AddComponent<InteractableCover>();
            var ui = canvasGo.AddComponent<MainUIManager>();
            ui.interactableCover = cover;
            ui.dropdownUIGroup = StartScenes.Child(canvasGo, "DropdownUI");
            ui.profileUI = StartScenes.Child(canvasGo, "ProfileUI").GetComponent<RectTransform>();
            ui.needsUI = StartScenes.Child(canvasGo, "NeedsUI").GetComponent<RectTransform>();
            ui.needIndicators = new NeedIndicatorUI[0];

            GameObject star = StartScenes.Child(ui.profileUI.gameObject, "Star");
            var starLevel = star.AddComponent<StarLevelUI>();
            starLevel.starFillImage = StartScenes.Child(star, "Fill").AddComponent<Image>();
            starLevel.levelTexts = new[] { StartScenes.Child(star, "Level").AddComponent<Text>() };

            GameObject levelUp = StartScenes.Child(canvasGo, "LevelUp");
            levelUp.SetActive(false);
            var levelUpAnimation = levelUp.AddComponent<LevelUpAnimation>();
            levelUpAnimation.starTransform = StartScenes.Child(levelUp, "Star").GetComponent<RectTransform>();
            levelUpAnimation.letters = "LEVEL".Select((c, i) => StartScenes.Child(levelUp, "Letter" + i).GetComponent<RectTransform>()).ToArray();
            levelUpAnimation.entranceScale = AnimationCurve.Linear(0, 0, 1, 1);
            levelUpAnimation.particles = new GameObject("LevelUpParticles").AddComponent<ParticleSystem>();

            GameObject tutorial = StartScenes.Child(canvasGo, "PetCareTutorial");
            tutorial.SetActive(false);
            var tutorialController = tutorial.AddComponent<PetCareTutorial>();
            tutorialController.skipButton = StartScenes.Child(tutorial, "Skip").AddComponent<Button>();
            TutorialPage(tutorial, "FirstTutorialPage", global::TutorialPage.PageType.FirstTutorialOnly);
            TutorialPage(tutorial, "SecondTutorialPage", global::TutorialPage.PageType.SecondTutorialOnly);
            TutorialPage(tutorial, "LastPage", global::TutorialPage.PageType.AllTutorials);
            canvasGo.SetActive(true);

            var petGo = new GameObject("Pet");
            petGo.SetActive(false);
            var pet = petGo.AddComponent<Pet>();
            petGo.AddComponent<PetObject>();
            petGo.AddComponent<Parallaxer>();
            pet.hungerNeed = NeedOf(petGo, NeedType.HUNGER);
            pet.hygieneNeed = NeedOf(petGo, NeedType.HYGIENE);
            pet.funNeed = NeedOf(petGo, NeedType.FUN);
            pet.starUI = star;
            pet.levelUpAnimation = levelUpAnimation;
            pet.nameDisplay = StartScenes.Child(ui.profileUI.gameObject, "PetName").AddComponent<Text>();
            pet.expDisplay = StartScenes.Child(ui.profileUI.gameObject, "Exp").AddComponent<Text>();
            pet.coinDisplay = StartScenes.Child(ui.profileUI.gameObject, "Coins").AddComponent<Text>();
            petGo.SetActive(true);

            var managerGo = new GameObject("PetCareManager");
            managerGo.SetActive(false);
            managerGo.AddComponent<JalmeDex.PetCareScene>().petObject = petGo;
            managerGo.AddComponent<PetCareManager>().tutorialObject = tutorial;
            managerGo.SetActive(true);
        }

        static Need NeedOf(GameObject pet, NeedType type)
        {
            var need = pet.AddComponent<Need>();
            need.needType = type;
            return need;
        }

        static void TutorialPage(GameObject tutorial, string name, TutorialPage.PageType type)
        {
            GameObject page = StartScenes.Child(tutorial, name);
            page.SetActive(false);
            page.AddComponent<TutorialPage>().pageType = type;
            StartScenes.Child(page, "Next").AddComponent<Button>();
        }

        /// <summary>A UI prefab root, outside the scene.</summary>
        internal static GameObject Prefab(string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            EngineHost.MakePrefab(go);
            return go;
        }

        /// <summary>A scene object under the parent.</summary>
        internal static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

    }
}
