using JalmeDex;
using UnityEngine;
using UnityEngine.UI;

namespace Examples
{
    /// <summary>
    /// What the first scene and the asset files hold, built by hand: the app root, the title screen,
    /// the loading screen prefab and the profile selection scene.
    /// </summary>
    public static class StartScenes
    {
        /// <summary>The app root as the first scene holds it, with the title screen beside it.</summary>
        public static FrontScene BuildFirstScene()
        {
            var root = new GameObject("AppMain");
            root.SetActive(false);
            var appMain = root.AddComponent<AppMain>();
            root.AddComponent<ItemLoader>();
            root.AddComponent<TimeManager>();
            root.AddComponent<NotificationManager>();
            var player = new GameObject("Player");
            player.transform.SetParent(root.transform);
            player.AddComponent<Player>();
            player.AddComponent<AchievementManager>();
            var audio = new GameObject("AudioManager");
            audio.transform.SetParent(root.transform);
            audio.AddComponent<AudioLoader>().bgms = new BGMClip[0];
            audio.GetComponent<AudioLoader>().common = new AudioClip[0];
            audio.AddComponent<AudioManager>().clips = new AudioClip[0];
            root.SetActive(true);
            return new GameObject("FrontScene").AddComponent<FrontScene>();
        }

        /// <summary>The loading screen prefab: its animators, and the logo child.</summary>
        public static void RegisterLoadingScreen()
        {
            GameObject screen = EngineHost.NewPrefab("App/Prefabs/UI/LoadingScreen");
            screen.AddComponent<Animator>();
            screen.AddComponent<LoadingScreen>();
            var logo = new GameObject("LoadingLogo");
            logo.transform.SetParent(screen.transform);
            logo.AddComponent<Animator>();
        }

        /// <summary>The profile selection scene with the manager's fields set as the scene sets them, its buttons wired to
        /// the manager, and the screen fader.</summary>
        public static void RegisterProfileSelectionScene()
        {
            EngineHost.RegisterScene("LoadingScene", () => { });
            EngineHost.RegisterScene("ProfileSelectionScene", () =>
            {
                var canvas = new GameObject("Canvas", typeof(RectTransform));
                canvas.tag = "MainCanvas";
                canvas.AddComponent<Canvas>();
                GameObject fader = Child(canvas, "ScreenFader");
                fader.AddComponent<Image>();
                fader.AddComponent<ScreenFader>();
                var manager = new GameObject("ProfileSelectionManager").AddComponent<ProfileSelectionManager>();
                manager.newProfilePopup = Child(canvas, "NewProfilePopup");
                manager.newProfilePopup.SetActive(false);
                manager.newProfileNameInput = Child(manager.newProfilePopup, "NameInput").AddComponent<InputField>();
                manager.invalidNamePopup = Child(canvas, "InvalidNamePopup");
                manager.invalidNamePopup.SetActive(false);
                manager.profileButtonsContainer = Child(canvas, "ProfileButtons");
                manager.ScrollArea = manager.profileButtonsContainer.AddComponent<ScrollAreaSizeAdapt>();
                manager.clearButton = Child(canvas, "ClearButton");
                EngineHost.AddPersistentListener(manager.clearButton.AddComponent<Button>().onClick, manager, "OnDeleteProfileButtonClicked");
                manager.playButton = Child(canvas, "PlayButton");
                EngineHost.AddPersistentListener(manager.playButton.AddComponent<Button>().onClick, manager, "OnContinueButtonClicked");
                EngineHost.AddPersistentListener(Child(manager.newProfilePopup, "OkButton").AddComponent<Button>().onClick, manager, "CreateNewProfileAndLoadNewScene");
                manager.profileButton = ProfileButtonPrefab();
                manager.startingFunItems = new UsableItem[0];
                manager.startingHygieneItems = new UsableItem[0];
                manager.startingFoodItems = new UsableItem[0];
                manager.startingBackgrounds = new EquippableItemAsset[0];
                manager.startingAccessories = new EquippableItemAsset[0];
            });
        }

        static GameObject ProfileButtonPrefab()
        {
            var button = new GameObject("ProfileButton", typeof(RectTransform));
            button.SetActive(false);
            button.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 80);
            button.AddComponent<Image>();
            button.AddComponent<Button>();
            button.AddComponent<ProfileSelectionButton>();
            Child(button, "inText").AddComponent<Image>();
            Child(button, "Label").AddComponent<Text>();
            EngineHost.MakePrefab(button);
            button.SetActive(true);
            return button;
        }

        /// <summary>A UI object (with a RectTransform) under the parent.</summary>
        public static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>Presses start on the title screen and plays the loading screen's animation events until
        /// the profile selection scene is loaded; false when it is not reached.</summary>
        public static bool StartToProfileSelection(FrontScene front)
        {
            front.OnStartGameButtonClicked();
            EngineHost.Step();
            var loading = Object.FindObjectOfType<LoadingScreen>();
            if (loading == null)
            {
                return false;
            }
            // The intro animation ends: its event opens the loading scene.
            loading.OpenLoadingScene();
            bool reached = EngineHost.StepUntil(() => Application.loadedLevelName == "ProfileSelectionScene", 600);
            // The "Exit" animations end: their event removes the loading screen.
            loading.DestroyLoadingScreen();
            EngineHost.RunSeconds(1.1f);
            return reached;
        }
    }
}
