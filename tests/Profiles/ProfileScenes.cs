using System.Collections.Generic;
using System.Linq;
using JalmeDex;
using UnityEngine;
using static Examples.StartScenes;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>The host's part for profiles and pet selection (the way to the profile selection scene is
    /// <see cref="PetCareScene.ToProfileSelection"/>): the loading screen's animation events, the starting items and the
    /// pet selection scene.</summary>
    public static class ProfileScenes
    {
        /// <summary>The app root and popups, a profile saved (Ann, a mouse's background, no pet unless the edit adds
        /// one), loaded through AppMain.LoadProfileNumber, then on to the pet selection scene (through the loading screen
        /// when the profile has no pet, else loaded by the host).</summary>
        public static PetSelectionScene ToPetSelection(System.Action<ProfileData> edit = null)
        {
            AppMain appMain = PetCareScene.BuildApp();
            PetCareScene.RegisterPopups();
            PetCareScene.Register(PetType.MOUSE);
            RegisterPetSelectionScene();
            int number = PetCareScene.SaveProfile("Ann", PetType.MOUSE, p => { p.petData.Clear(); edit?.Invoke(p); });
            appMain.LoadProfileNumber(number);
            if (FinishLoading() != "PetSelectionScene")
            {
                EngineHost.LoadScene("PetSelectionScene");
            }
            EngineHost.RunSeconds(0.5f);
            return PetSelectionScene.GetInstance();
        }

        /// <summary>A tap on a pet of the selection scene, where the camera shows it.</summary>
        public static void Tap(GameObject pet)
        {
            EngineHost.Click(Camera.main.WorldToScreenPoint(pet.transform.position));
            EngineHost.Step(3);
        }

        /// <summary>The first active button of that name in the scene.</summary>
        public static Button ActiveButton(string name)
        {
            return Object.FindObjectsOfType<Button>().First(b => b.name == name && b.gameObject.activeInHierarchy);
        }

        /// <summary>The loading screen's animation events: its intro ends (on to "LoadingScene"), the game loads the
        /// next scene, its exit ends. Returns the scene name then loaded.</summary>
        public static string FinishLoading()
        {
            EngineHost.Step(2);
            var loading = Object.FindObjectOfType<LoadingScreen>();
            if (loading == null)
            {
                return Application.loadedLevelName;
            }
            string from = Application.loadedLevelName;
            loading.OpenLoadingScene();
            EngineHost.StepUntil(() => Application.loadedLevelName != from && Application.loadedLevelName != "LoadingScene", 600);
            loading.DestroyLoadingScreen();
            EngineHost.RunSeconds(1.1f);
            return Application.loadedLevelName;
        }

        /// <summary>The message of the information popup on screen, or null.</summary>
        public static string InformationMessage()
        {
            return InformationPopup.activePopup == null ? null : InformationPopup.activePopup.GetComponent<InformationPopup>().text.text;
        }

        /// <summary>A usable item prefab (what the manager's starting item fields point at).</summary>
        public static UsableItem Item(string id, NeedType type, int amount)
        {
            var go = new GameObject(id);
            var item = go.AddComponent<UsableItem>();
            item.itemID = id;
            item.needType = type;
            item.itemAmount = amount;
            EngineHost.MakePrefab(go);
            return item;
        }

        public static BackgroundItemAsset Background(PetType type)
        {
            var asset = ScriptableObject.CreateInstance<BackgroundItemAsset>();
            asset.itemID = PetCareScene.BackgroundId(type);
            asset.petType = type;
            return asset;
        }

        public static Button ButtonIn(GameObject parent, string name)
        {
            return parent.GetComponentsInChildren<Button>(true).First(b => b.name == name);
        }

        /// <summary>The pet selection scene: the camera with its control, the pets (kitten, puppy, mouse at x 0, 10, 20)
        /// with their tags, animators and tap colliders, the selection, confirmation and rename UIs (and their tutorial
        /// forms) with their buttons wired to the scene.</summary>
        public static void RegisterPetSelectionScene()
        {
            EngineHost.RegisterScene("PetSelectionScene", () =>
            {
                var camera = new GameObject("Main Camera");
                camera.tag = "MainCamera";
                camera.AddComponent<Camera>().orthographic = true;
                var control = camera.AddComponent<PetSelectionCameraControl>();
                control.movementCurve = AnimationCurve.Linear(0, 0, 1, 1);
                control.scrollBar = camera.AddComponent<Scrollbar>();

                var canvas = new GameObject("Canvas", typeof(RectTransform));
                canvas.tag = "MainCanvas";
                canvas.AddComponent<Canvas>();
                var sceneGo = new GameObject("PetSelectionScene");
                sceneGo.SetActive(false);
                var scene = sceneGo.AddComponent<PetSelectionScene>();
                scene.availablePets = new[] { PetType.KITTEN, PetType.PUPPY, PetType.MOUSE }.Select((type, i) => SelectablePet(type, i * 10)).ToArray();
                scene.petSelectionUI = Panel(canvas, "SelectionUI", scene, "LeftButton", "RightButton", "BackButton");
                scene.petSelectionTutorialUI = Panel(canvas, "SelectionTutorialUI", scene, "LeftButton", "RightButton");
                scene.petName_Textfield = Child(scene.petSelectionUI, "PetName").AddComponent<Text>();
                scene.petConfirmationUI = Panel(canvas, "ConfirmationUI", scene, "ConfirmButton", "BackButton", "RenameButton");
                scene.petConfirmationTutorialUI = Panel(canvas, "ConfirmationTutorialUI", scene, "ConfirmButton", "BackButton");
                scene.renameButton = ButtonIn(scene.petConfirmationUI, "RenameButton");
                scene.petRenameUI = Panel(canvas, "RenameUI", scene, "OkButton", "BackButton");
                scene.petNameFinal_Textfield = Child(scene.petRenameUI, "NameInput").AddComponent<InputField>();
                scene.petRenameTutorialUI = Child(canvas, "RenameTutorialUI");
                scene.petRenameTutorialText = Child(scene.petRenameTutorialUI, "Text").AddComponent<Text>();
                sceneGo.SetActive(true);
            });
        }

        static GameObject SelectablePet(PetType type, float x)
        {
            var pet = new GameObject(type.ToString());
            pet.transform.position = new Vector3(x, 5, 0);
            pet.SetActive(false);
            pet.AddComponent<Animator>();
            pet.AddComponent<BoxCollider2D>().size = new Vector2(3, 3);
            var tag = pet.AddComponent<TagBehaviour>();
            tag.petType = type;
            tag.AdoptTag = Child(pet, "AdoptTag");
            tag.OwnedTag = Child(pet, "OwnedTag");
            pet.SetActive(true);
            return pet;
        }

        static readonly Dictionary<string, object[]> handlers = new Dictionary<string, object[]>
        {
            { "LeftButton", new object[] { "OnPetViewPageChange", -1 } }, { "RightButton", new object[] { "OnPetViewPageChange", 1 } },
            { "ConfirmButton", new object[] { "OnConfirmPet" } }, { "BackButton", new object[] { "OnBackButton" } },
            { "RenameButton", new object[] { "OnRenamePet" } }, { "OkButton", new object[] { "OnConfirmRename" } },
        };

        /// <summary>A UI panel with buttons wired (as the scene file wires them) to the scene's handlers.</summary>
        static GameObject Panel(GameObject canvas, string name, PetSelectionScene scene, params string[] buttons)
        {
            GameObject ui = Child(canvas, name);
            foreach (string button in buttons)
            {
                object[] h = handlers[button];
                Button b = Child(ui, button).AddComponent<Button>();
                if (h.Length > 1)
                {
                    EngineHost.AddPersistentListener(b.onClick, scene, (string)h[0], h[1]);
                }
                else
                {
                    EngineHost.AddPersistentListener(b.onClick, scene, (string)h[0]);
                }
            }
            return ui;
        }

    }
}
