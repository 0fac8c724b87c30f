/*
 * Builds the AR keet scene in code and gives tests the host's hands on it. Open saves and loads a
 * profile, registers Build as the ARScene builder, loads it, reports the marker found and runs 1.6
 * s. Build creates each object as an inactive root or as a child, fills in the fields, then
 * activates the roots so components wake with their references set. While the scene runs, Frame is
 * the unit of time: it steps the engine, settles seeds that reached the floor and moves the keet's
 * animator on through Animate. Animate keeps the current state in state and logs it in States.
 * Run, Until, Tap, Drag and Cover are each built from Frame.
 */
using System.Collections.Generic;
using System.Linq;
using Examples;
using JalmeDex;
using MiniGameApp.AR;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

namespace Tests
{
    /// <summary>
    /// The AR keet scene as its scene file holds it, built from the project's classes, and the host's part while it
    /// runs: the marker, taps and hands on the virtual buttons, the keet's animator controller (states and their
    /// callbacks) and seeds coming to rest.
    /// </summary>
    public sealed class ARScene
    {
        /// <summary>
        /// References for the tests; Build and BuildKeet fill them in.
        /// </summary>
        public Camera ArCamera, GyroCamera;
        public ImageTargetBehaviour Marker;
        public ARDetectionHandler Detection;
        public GameContainer Container;
        public KeetController Keet;
        public GameObject Hint, GyroHint, Shadow, NoHat, Hat1, Hat2, Necklace1, Necklace2, Speakers, Lights, Stage;
        public ClothingStand[] Stands;
        public ARButton FeedButton, DressButton, DanceButton, SimonButton;
        public ARButton[] Pads;
        public VirtualButton TryAgain;
        public ARSimonSays Simon;
        public TextMesh ScoreText, CoinsText;
        public Text CoinText;
        public Button CloseTutorial, Back;
        public DataSet ImageSet, ObjectSet;
        /// <summary>
        /// Each animator state entered, in order, so tests can count and order them.
        /// </summary>
        public readonly List<string> States = new List<string>();
        readonly List<GameObject> roots = new List<GameObject>();
        /// <summary>
        /// The state Animate reasons from; it starts as Idle to match the state BuildKeet sets on
        /// the animator.
        /// </summary>
        string state = "Idle";

        /// <summary>
        /// The live profile held by AppMain, as opposed to what is in storage.
        /// </summary>
        public ProfileData Profile => AppMain.GetAppMainInstance().player.GetProfileData();

        /// <summary>The app root with a saved profile (100 coins) loaded, then the AR scene; the marker is found after
        /// the first frame (the hint tagged "Tutorial" is up until then) and 1.6 s run for the data sets to load.</summary>
        public static ARScene Open(System.Action<ProfileData> saved = null)
        {
            // The flight test looks up the Pet layer by name, so both layer names must be set
            // before the scene is built.
            EngineHost.SetLayerName(8, "PetCareInteractables");
            EngineHost.SetLayerName(9, "Pet");
            // The app's first scene is built and stepped once before the profile is made, so
            // AppMain is there for LoadProfileNumber below.
            StartScenes.RegisterLoadingScreen();
            StartScenes.BuildFirstScene();
            EngineHost.Step();
            // One bird pet and empty item and equipment lists; the profile takes the next free
            // profile number.
            var profile = new ProfileData(ProfileSaverLoader.GetAvailableProfileNum(), "Ann",
                new List<PetData> { new PetData("Kiwi", PetType.BIRD) }, new ItemData[0], new ItemData[0], new ItemData[0],
                new EquipData[0], new EquipData[0]);
            profile.coins = 100;
            // The callback edits the profile before it is saved, so a test can start with past
            // feed or dance times already set.
            saved?.Invoke(profile);
            ProfileSaverLoader.SaveProfileData(profile);
            AppMain.GetAppMainInstance().LoadProfileNumber(profile.profileNumber);

            var scene = new ARScene();
            // Build runs when the engine loads ARScene; one Step later the marker exists and can
            // be reported found.
            EngineHost.RegisterScene("ARScene", scene.Build);
            EngineHost.LoadScene("ARScene");
            EngineHost.Step();
            scene.Track(true);
            scene.Run(1.6f);
            return scene;
        }

        public void Track(bool found) => VuforiaHost.SetStatus(Marker, found ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);

        /// <summary>One frame, then what the seeds' landing and the keet's animator controller do after it.</summary>
        public void Frame()
        {
            EngineHost.Step();
            foreach (Rigidbody seed in Object.FindObjectsOfType<RigidbodySleepListener>().Select(s => s.GetComponent<Rigidbody>()))
            {
                Vector3 p = seed.transform.position;
                // A seed still awake at y 0 or below is put back on y 0 and put to sleep, so a
                // falling seed comes to rest there and stays.
                if (!seed.IsSleeping() && p.y <= 0f)
                {
                    seed.transform.position = new Vector3(p.x, 0f, p.z);
                    seed.Sleep();
                }
            }
            // Keet is compared with Unity's overloaded ==, so once the scene is unloaded and the
            // keet destroyed, the animator step is skipped.
            if (Keet != null)
            {
                // A state counts as ended once its normalized time reaches 1, one full play of its
                // length.
                Animate(Keet.animator, Keet.animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f);
            }
        }

        /// <summary>
        /// Frames for a span of simulated time, with a condition that never ends it early.
        /// </summary>
        public void Run(float seconds) => Until(() => false, seconds);

        /// <summary>
        /// Simulated time moves on by EngineHost.FrameDelta per frame, so about maxSeconds /
        /// FrameDelta frames run at most. The condition is checked before each frame, so one
        /// already true runs none. The result is the condition after the last frame, false on
        /// timeout.
        /// </summary>
        public bool Until(System.Func<bool> done, float maxSeconds)
        {
            for (float t = 0f; t < maxSeconds && !done(); t += EngineHost.FrameDelta)
            {
                Frame();
            }
            return done();
        }

        /// <summary>
        /// World to screen through the AR camera; the depth is dropped in the conversion to
        /// Vector2.
        /// </summary>
        public Vector2 ScreenOf(Component c) => ArCamera.WorldToScreenPoint(c.transform.position);

        /// <summary>
        /// A tap is a drag that ends where it began.
        /// </summary>
        public void Tap(Component c) => Drag(c, ScreenOf(c));

        /// <summary>A finger down on one object, moved to a screen point and lifted there.</summary>
        public void Drag(Component from, Vector2 to)
        {
            // Down, move and up each get their own frame, so the input code sees a press, a held
            // finger at the new point and a release, in that order.
            EngineHost.MouseDown(0, ScreenOf(from));
            Frame();
            EngineHost.SetMouse(to);
            Frame();
            EngineHost.MouseUp(0, to);
            Frame();
        }

        /// <summary>A hand covering a virtual button on the marker for the given time.</summary>
        public void Cover(ARButton button, float seconds)
        {
            // Press and release reach the button's handlers through VuforiaHost; the last frame
            // lets the release take effect before the caller checks.
            VuforiaHost.Press(button);
            Run(seconds);
            VuforiaHost.Release(button);
            Frame();
        }

        void Enter(string name)
        {
            // The local state, the log and the engine's animator are changed together so they
            // never disagree.
            state = name;
            States.Add(name);
            EngineHost.SetAnimatorState(Keet.animator, name);
        }

        static bool Trigger(Animator a, string name)
        {
            // The trigger is read as a bool and reset, so it is used up on every read; the result
            // says whether it was set.
            bool set = a.GetBool(name);
            a.ResetTrigger(name);
            return set;
        }

        /// <summary>The keet's animator controller: its states and the parameters that move between them.</summary>
        void Animate(Animator a, bool ended)
        {
            // The first matching branch wins, so at most one state change per frame. Flying
            // overrides everything: with Flying set outside a Fly state, the keet takes off from
            // wherever it is. When a Hop ends, a pending Feed trigger is checked before
            // MovingTarget, so Feed wins. When Feed ends, MovingTarget picks another Hop or Idle.
            // Sing leaves only on the StartDance trigger, not on its own end. Dance repeats while
            // IsDance stays set, then returns to Idle through DanceExit.
            bool flying = state.StartsWith("Fly");
            if (a.GetBool("Flying") && !flying) Enter("FlyTakeOff");
            else if (state == "FlyTakeOff" && ended) Enter("FlyFlapping");
            else if (flying && !a.GetBool("Flying")) Enter("Land");
            else if (state == "Idle" && a.GetBool("MovingTarget")) Enter("Hop");
            else if (state == "Idle" && a.GetBool("IsDance")) Enter("Sing");
            else if (state == "Sing" && Trigger(a, "StartDance")) Enter("DanceStart");
            else if (state == "Hop" && ended) Enter(Trigger(a, "Feed") ? "Feed" : a.GetBool("MovingTarget") ? "Hop" : "Idle");
            else if (state == "Feed" && ended) Enter(a.GetBool("MovingTarget") ? "Hop" : "Idle");
            else if (state.StartsWith("Dance") && state != "DanceExit" && ended) Enter(a.GetBool("IsDance") ? "Dance" : "DanceExit");
            else if ((state == "Land" || state == "DanceExit") && ended) Enter("Idle");
        }

        /// <summary>A scene object: a root is built inactive and wakes with the scene; a child joins its parent.</summary>
        GameObject Make(string name, Transform parent, params System.Type[] types)
        {
            var go = new GameObject(name);
            // Unity holds back Awake and OnEnable on inactive objects, so listing roots here and
            // activating them at the end of Build lets every field be set first.
            if (parent == null)
            {
                go.SetActive(false);
                roots.Add(go);
            }
            else
            {
                // false keeps the child's local position, rotation and scale as given rather than
                // its world ones.
                go.transform.SetParent(parent, false);
            }
            foreach (System.Type t in types)
            {
                go.AddComponent(t);
            }
            return go;
        }

        GameObject At(string name, Transform parent, float x, float y, float z, params System.Type[] types)
        {
            GameObject go = Make(name, parent, types);
            // The position is local, relative to the parent when there is one.
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        static GameObject Ui(string name, Transform parent, bool active = true)
        {
            // UI objects get a RectTransform from the start and are parented before their active
            // flag is set.
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Sprites are loaded from Resources under AR/; a name with no asset gives null.
        /// </summary>
        static Sprite Art(string name) => Resources.Load<Sprite>("AR/" + name);

        static T Box<T>(GameObject go, float x, float y, float z) where T : Component
        {
            // x, y and z are the collider's full size in local units.
            go.AddComponent<BoxCollider>().size = new Vector3(x, y, z);
            return go.AddComponent<T>();
        }

        ARButton MarkerButton<T>(Transform marker, string name, float x, float z, GameObject timer) where T : Component
        {
            // Each marker button lies flat on the marker at height 0. ARButton must be a virtual
            // button, since Cover hands it to VuforiaHost.
            GameObject go = At(name, marker, x, 0f, z, typeof(MeshRenderer));
            var button = Box<ARButton>(go, 0.12f, 0.02f, 0.12f);
            button.targetRenderer = Make("Sprite", go.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            // The sprite names follow the button name: Feed gives Feed_base and Feed_pressed.
            button.baseSprite = Art(name + "_base");
            button.depressedSprite = Art(name + "_pressed");
            // Every marker button shares the hidden Timer UI object as its timer prefab.
            button.timerPrefab = timer;
            // The function component T goes beside the ARButton, and the tests reach it through
            // GetComponent.
            go.AddComponent<T>();
            return button;
        }

        void Build()
        {
            // The AR camera carries the DatabaseActivator, which the first test expects destroyed
            // once the marker's data sets are active.
            GameObject arCam = Make("ARCamera", null, typeof(Camera), typeof(ARCameraReference), typeof(DatabaseActivator));
            arCam.tag = "MainCamera";
            arCam.transform.position = new Vector3(0f, 1.2f, -1.2f);
            // Looking along minus its own position points the camera at the origin, where the
            // marker and the game container sit.
            arCam.transform.rotation = Quaternion.LookRotation(-arCam.transform.position);
            arCam.GetComponent<DatabaseActivator>().databasesToActivate = new[] { ARDetectionHandler.IMAGE_DATABASE_NAME, ARDetectionHandler.OBJECT_DATABASE_NAME };
            GameObject gyroCam = Make("GyroCamera", null, typeof(Camera), typeof(ARCameraPropertyCopier), typeof(GyroController));
            GyroCamera = gyroCam.GetComponent<Camera>();
            // The gyro camera stays off until the marker is lost during a flight, and then copies
            // the AR camera's field of view, position and rotation.
            GyroCamera.enabled = false;
            var copier = gyroCam.GetComponent<ARCameraPropertyCopier>();
            copier.copyFOV = copier.copyPosition = copier.copyRotation = true;
            Detection = arCam.AddComponent<ARDetectionHandler>();
            Detection.arCamera = ArCamera = arCam.GetComponent<Camera>();
            Detection.gyroCamera = GyroCamera;
            ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            (ImageSet = tracker.CreateDataSet()).Load("SOLNONOR_DB");
            (ObjectSet = tracker.CreateDataSet()).Load("SOLNONOR_DB_OT");
            tracker.CreateDataSet().Load("Other_DB");
            Simon = Make("ARSimonSays", null, typeof(SimonSaysColorManager), typeof(ARSimonSays)).GetComponent<ARSimonSays>();

            // The UI: panels switched by ARUIControl, the coins panel and the ring timer in the frame.
            GameObject canvas = Make("ARUI", null, typeof(RectTransform), typeof(Canvas), typeof(ARUIControl));
            // Game is shown from the start, while SimonSays with its Back button and
            // SimonSaysTutorial with its Play button start hidden.
            Ui("Game", canvas.transform);
            GameObject simonPanel = Ui("SimonSays", canvas.transform, false);
            GameObject back = Ui("Back", simonPanel.transform);
            Back = back.AddComponent<Button>();
            back.AddComponent<SimonSaysBackButton>();
            GameObject close = Ui("Play", Ui("SimonSaysTutorial", canvas.transform, false).transform);
            CloseTutorial = close.AddComponent<Button>();
            close.AddComponent<SimonSaysCloseTutorialButton>();
            GameObject frame = Ui("ARFrame", canvas.transform);
            var coins = Ui("CoinsPanel", frame.transform).AddComponent<ARCoinsPanel>();
            coins.panel = Ui("Panel", coins.transform);
            coins.coinIcon = Ui("Coin", coins.panel.transform).AddComponent<Image>();
            coins.coinText = CoinText = Ui("Count", coins.panel.transform).AddComponent<Text>();
            // The hidden Timer, with its Fill image, is the timer prefab for all marker buttons.
            GameObject timer = Ui("Timer", frame.transform, false);
            Ui("Fill", timer.transform).AddComponent<Image>();

            // The marker, with its virtual buttons.
            GameObject target = Make("ImageTarget", null, typeof(ImageTargetBehaviour), typeof(TrackableEventHandler), typeof(ARTarget), typeof(VirtualButtonController));
            Marker = target.GetComponent<ImageTargetBehaviour>();
            // The marker is 1 by 0.7, and its buttons sit at local positions within that.
            Marker.SetSize(new Vector2(1f, 0.7f));
            Detection.trackables = new TrackableBehaviour[] { Marker };
            target.GetComponent<ARTarget>().centerTransform = Make("Center", target.transform).transform;
            target.GetComponent<ARTarget>().feedSpawnTransform = At("FeedSpawn", target.transform, 0f, 0.05f, 0.1f).transform;
            // The four function buttons form a row at z -0.35, with x from -0.45 to 0.45 in steps
            // of 0.3.
            FeedButton = MarkerButton<FeedButton>(target.transform, "Feed", -0.45f, -0.35f, timer);
            DressButton = MarkerButton<DressUpButton>(target.transform, "DressUp", -0.15f, -0.35f, timer);
            DanceButton = MarkerButton<SingAndDanceButton>(target.transform, "SingAndDance", 0.15f, -0.35f, timer);
            SimonButton = MarkerButton<SimonSaysButton>(target.transform, "SimonSays", 0.45f, -0.35f, timer);
            // Only Feed and SingAndDance get a TimeLeft text mesh for their countdown.
            foreach (ARButton b in new[] { FeedButton, DanceButton })
            {
                b.GetComponent<ARButtonFunction>().timeLeftMesh = Make("TimeLeft", b.transform, typeof(TextMesh)).GetComponent<TextMesh>();
            }
            Pads = new ARButton[4];
            for (int i = 0; i < Pads.Length; i++)
            {
                // Pad i takes the i-th ColorType and sits in a second row at z 0.3: i = 2 gives x
                // = -0.45 + 0.6 = 0.15, under the dance button.
                var color = (ARSimonSays.ColorType)i;
                Pads[i] = MarkerButton<ColorButton>(target.transform, "Pad" + color, -0.45f + 0.3f * i, 0.3f, timer);
                var pad = Pads[i].GetComponent<ColorButton>();
                pad.color = color;
                pad.playerHighlight = Art("player_" + color);
                pad.keetHighlight = Art("keet_" + color);
                pad.highlightEffect = Make("Effect", pad.transform, typeof(SpriteRenderer)).transform;
                // Both highlight animations use a linear 0-to-1 curve.
                pad.highlightEffectMovement = pad.highlightEffectAlpha = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            }

            // The game container: the keet, the clothing stands, the dance props and the results.
            GameObject container = Make("GameContainer", null, typeof(GameContainer));
            Container = container.GetComponent<GameContainer>();
            BuildKeet(container.transform);
            // Stands 0 and 1 (the hats) sit at x 0.6, and stands 2 and 3 (the necklaces) at x
            // -0.6, with z alternating 0 and 0.2. Stand 3, for example, is at (-0.6, 0, 0.2). Each
            // stand starts hidden, and the tests open them with the dress-up button.
            Stands = new[] { Hat1, Hat2, Necklace1, Necklace2 }.Select((wear, i) =>
            {
                GameObject stand = At("Stand" + wear.name, container.transform, i < 2 ? 0.6f : -0.6f, 0f, i % 2 * 0.2f);
                var s = Box<ClothingStand>(stand, 0.1f, 0.1f, 0.1f);
                s.targetClothing = wear;
                s.model = At("Model", stand.transform, 0f, 0.1f, 0f, typeof(MeshRenderer));
                stand.SetActive(false);
                return s;
            }).ToArray();
            Speakers = Make("Speakers", container.transform, typeof(ARSpeakerController));
            Make("Speaker", Speakers.transform, typeof(Animator), typeof(SpeakerBehaviour));
            Make("Speaker", Speakers.transform, typeof(Animator), typeof(SpeakerBehaviour));
            Lights = Make("Lights", container.transform, typeof(DanceLightController));
            Lights.GetComponent<DanceLightController>().SpawnAnimation = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            Make("Light", Lights.transform, typeof(DanceLightBehaviour));
            Stage = Make("Stage", container.transform, typeof(ARStage));
            Make("StageMesh", Stage.transform, typeof(MeshFilter), typeof(MeshRenderer));
            // Two post-game panels on either side, at x -0.3 and 0.3; each call returns the text
            // mesh on its panel.
            ScoreText = PostGame(container.transform, PostGameUI.PanelType.Score, -0.3f);
            CoinsText = PostGame(container.transform, PostGameUI.PanelType.BestScore, 0.3f);
            GameObject again = At("TryAgain", container.transform, 0f, 0.3f, 0.4f);
            TryAgain = Box<VirtualButton>(again, 0.2f, 0.1f, 0.02f);
            TryAgain.targetRenderer = Make("Sprite", again.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            again.AddComponent<TryAgainButton>();

            var game = Make("ARGameController", null, typeof(ARGameController)).GetComponent<ARGameController>();
            game.gameContainer = container.transform;
            // The seed is made as a root but taken off the list, so it is never activated. It
            // stays inactive and is handed to the game controller as its only food prefab.
            GameObject seed = Make("Seed", null, typeof(Rigidbody), typeof(RigidbodySleepListener), typeof(SphereCollider), typeof(MeshRenderer));
            roots.Remove(seed);
            EngineHost.MakePrefab(seed);
            game.foodSpawnPrefabs = new[] { seed };
            Make("ClothingStandManager", null, typeof(ClothingStandManager)).GetComponent<ClothingStandManager>().hatStands = Stands.Select(s => s.gameObject).ToArray();
            Hint = Make("TrackingHint", null, typeof(TrackerDetectionEnabler));
            Hint.tag = "Tutorial";
            GyroHint = Make("GyroHint", null, typeof(OnGyroEnabler));
            // The roots wake in the order they were made, so the AR camera comes first and the
            // gyro hint last.
            foreach (GameObject root in roots)
            {
                root.SetActive(true);
            }
        }

        TextMesh PostGame(Transform parent, PostGameUI.PanelType type, float x)
        {
            // Each panel sits 0.3 up and 0.4 toward the camera, with a linear tween curve.
            var panel = At("PostGame" + type, parent, x, 0.3f, 0.4f, typeof(PostGameUI)).GetComponent<PostGameUI>();
            panel.panelType = type;
            panel.tweenCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            return Make("Text", panel.transform, typeof(TextMesh)).GetComponent<TextMesh>();
        }

        void BuildKeet(Transform container)
        {
            GameObject keet = Make("Keet", container, typeof(Animator));
            Animator animator = keet.GetComponent<Animator>();
            // Each state behaviour is attached under the state name that Animate enters.
            var hop = EngineHost.AttachStateBehaviour(animator, "Hop", ScriptableObject.CreateInstance<HopStateBehaviour>());
            hop.animationDuration = 0.4f;
            hop.jumpHeight = 0.05f;
            // The hop reaches full height at its midpoint and lands at the end.
            hop.yMovementCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
            EngineHost.AttachStateBehaviour(animator, "Feed", ScriptableObject.CreateInstance<FeedStateBehaviour>()).peckNormalizedTime = 0.5f;
            EngineHost.AttachStateBehaviour(animator, "FlyTakeOff", ScriptableObject.CreateInstance<FlyTakeOffStateBehaviour>());
            EngineHost.AttachStateBehaviour(animator, "FlyFlapping", ScriptableObject.CreateInstance<FlyFlappingStateBehaviour>());
            EngineHost.AttachStateBehaviour(animator, "DanceStart", ScriptableObject.CreateInstance<KeetDanceStartStateBehaviour>());
            EngineHost.AttachStateBehaviour(animator, "Dance", ScriptableObject.CreateInstance<KeetDanceStateBehaviour>());
            EngineHost.AttachStateBehaviour(animator, "DanceExit", ScriptableObject.CreateInstance<KeetDanceExitStateBehaviour>());
            // Hop lasts its own 0.4 s, and FlyTakeOff, Land and the three dance states last 0.5 s
            // each. No length is set here for Idle, Sing, Feed or FlyFlapping.
            EngineHost.SetAnimatorStateLength(animator, "Hop", hop.animationDuration);
            foreach (string s in new[] { "FlyTakeOff", "Land", "Dance", "DanceStart", "DanceExit" })
            {
                EngineHost.SetAnimatorStateLength(animator, s, 0.5f);
            }

            Keet = keet.AddComponent<KeetController>();
            Keet.rawMoveDistancePerHop = 0.5f; // the area under the hop curve
            // Mouth, head and neck points on the keet. The dress-up drags aim at the head and neck
            // colliders and also start from them.
            Keet.mouthTargetTransform = At("Mouth", keet.transform, 0f, 0.06f, 0.05f).transform;
            Keet.headCollider = At("Head", keet.transform, 0f, 0.1f, 0f, typeof(SphereCollider)).GetComponent<SphereCollider>();
            Keet.neckCollider = At("Neck", keet.transform, 0f, 0.05f, 0.01f, typeof(SphereCollider)).GetComponent<SphereCollider>();
            ((SphereCollider)Keet.headCollider).radius = 0.04f;
            ((SphereCollider)Keet.neckCollider).radius = 0.025f;
            // NoHat stays active while the four items start hidden, so the keet starts bare; NoHat
            // is entry 0 of the hats array.
            NoHat = Make("NoHat", Keet.headCollider.transform);
            Hat1 = Make("Hat1", Keet.headCollider.transform, typeof(MeshRenderer));
            Hat2 = Make("Hat2", Keet.headCollider.transform, typeof(MeshRenderer));
            Necklace1 = Make("Necklace1", Keet.neckCollider.transform, typeof(MeshRenderer));
            Necklace2 = Make("Necklace2", Keet.neckCollider.transform, typeof(MeshRenderer));
            foreach (GameObject wear in new[] { Hat1, Hat2, Necklace1, Necklace2 })
            {
                wear.SetActive(false);
            }
            Keet.hats = new[] { NoHat, Hat1, Hat2 };
            Keet.necklaces = new[] { Necklace1, Necklace2 };
            Keet.shadow = Shadow = Make("Shadow", keet.transform, typeof(MeshRenderer));
            // One component per behaviour; the tests find the running one through
            // Keet.activeBehaviour.
            keet.AddComponent<IdleBehaviour>();
            keet.AddComponent<FeedBehaviour>();
            keet.AddComponent<FlyBehaviour>().landingAnimationDuration = 0.5f;
            keet.AddComponent<SingAndDanceBehaviour>();
            keet.AddComponent<SimonSaysBehaviour>();
            // The animator starts in Idle, matching the initial value of the state field.
            EngineHost.SetAnimatorState(animator, "Idle");
        }
    }
}
