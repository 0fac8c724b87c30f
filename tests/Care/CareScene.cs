/*
 * Builds a pet-care test scene on PetCareScene.Start and hands tests a CareHandles bag with the
 * objects they touch. Assets are prepared in the callback given to PetCareScene.Start:
 * DressAvatar, DressBackground and RegisterItems edit or register prefabs that the game later
 * loads by path. Once the scene exists, Start builds the shelves, their open buttons, the petting
 * manager, the dirtifier and the sound clips, then steps one frame. Tests then drive a pointer
 * with Open, Pick, Move and Release, in that order. Pick leaves the pointer pressed, each Move
 * point costs one frame, and Release lifts the pointer and steps once more.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalmeDex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>What the care tests hold: the pet-care scene's handles, the three shelves with their open buttons, the
    /// dirt button and the live background.</summary>
    public sealed class CareHandles
    {
        /// <summary>
        /// Scene holds the shared PetCareScene handles, and Pet, Avatar and Profile below read
        /// through it.
        /// </summary>
        public PetCareHandles Scene;
        public ItemContainerManager FoodShelf, HygieneShelf, FunShelf;
        public Button FoodButton, HygieneButton, FunButton, DirtButton;
        public GameObject Background;

        public Pet Pet { get { return Scene.Pet; } }
        public PetAvatar Avatar { get { return Scene.Avatar; } }
        public ProfileData Profile { get { return Scene.Profile; } }
        /// <summary>
        /// Finds the BackgroundFloor component that DressBackground puts on the "BallFloor" child,
        /// and returns its collider.
        /// </summary>
        public Collider2D Floor { get { return Scenery<BackgroundFloor>().GetComponent<Collider2D>(); } }

        /// <summary>Where a world point shows on the screen now.</summary>
        public Vector2 ScreenOf(Vector3 world)
        {
            // The result is in screen pixels, which is what Move and MouseDown take, so tests turn
            // world positions (mouth, head, body) into pointer targets here.
            return Scene.Camera.WorldToScreenPoint(world);
        }

        public T Scenery<T>() where T : Component
        {
            // Searches the live background instance, not the prefab that DressBackground edited.
            return Background.GetComponentInChildren<T>();
        }
    }

    /// <summary>
    /// The care parts of the pet-care scene on top of the shared PetCareScene builder (a mouse, tutorial done). Assets:
    /// the food, hygiene and toy prefabs, the ball indicator, the background prefab's ball floor, tappable ground (with
    /// the BackgroundEmitter) and scenery (seesaw, sprite swapper, animated bush), sprites on the avatar's head and body.
    /// Scene: the food, hygiene and toy shelves (closed popups under the main UI, opened from dropdown buttons; a slot
    /// spawns its item on a press through an EventTrigger), the PettingManager, the pet's PetDirtifier on a button, the
    /// care sounds. The main UI object becomes "MainUI" and a separate "Canvas" tagged MainCanvas takes what the game
    /// parents by that name or tag, as the basketball, which hides the main UI during its tutorial, needs.
    /// </summary>
    public static class CareScene
    {
        /// <summary>
        /// The order matters to the tests: the first five fill the first shelf page, and Melon at
        /// index 5 falls onto the second page.
        /// </summary>
        public static readonly string[] Fruits = { "Apple", "Orange", "Banana", "Kiwi", "Lemon", "Melon" };

        public static CareHandles Start(Action<ProfileData> edit = null)
        {
            // The tutorial flag is set before the test's edit runs, so an edit can still change
            // it. The third callback prepares the prefabs before the game uses them.
            PetCareHandles scene = PetCareScene.Start(PetType.MOUSE, p => { p.IsPetCareTutorialDone = true; edit?.Invoke(p); }, player =>
            {
                DressAvatar();
                DressBackground();
                RegisterItems();
            });
            var h = new CareHandles { Scene = scene, Background = scene.Manager.background };
            MainUIManager ui = scene.UI;
            ui.gameObject.name = "MainUI";
            ui.gameObject.tag = "Untagged";
            // The new canvas is tagged MainCanvas and named "Canvas", and its Canvas component
            // gets sorting order 1.
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.tag = "MainCanvas";
            canvas.AddComponent<Canvas>().sortingOrder = 1;
            ui.windowedCameraPosition = new Vector3(1.5f, 0f, -10f);
            ui.windowedCameraSize = 4.5f;

            // The fun shelf gets FunPopup and the other two get ShelvedPetCarePopup. Each shelf
            // starts closed and is filtered by its NeedType.
            h.FoodShelf = Shelf<ShelvedPetCarePopup>(ui, "FoodPopup", NeedType.HUNGER);
            h.HygieneShelf = Shelf<ShelvedPetCarePopup>(ui, "HygienePopup", NeedType.HYGIENE);
            h.FunShelf = Shelf<FunPopup>(ui, "FunPopup", NeedType.FUN);
            // The open buttons sit in the dropdown group at x -560, at y -300, -180 and -60, and
            // each calls OpenPopup on the shelf's Popup component.
            h.FoodButton = Button(ui.dropdownUIGroup, new Vector2(-560, -300), h.FoodShelf.GetComponent<Popup>(), "OpenPopup");
            h.HygieneButton = Button(ui.dropdownUIGroup, new Vector2(-560, -180), h.HygieneShelf.GetComponent<Popup>(), "OpenPopup");
            h.FunButton = Button(ui.dropdownUIGroup, new Vector2(-560, -60), h.FunShelf.GetComponent<Popup>(), "OpenPopup");

            var petting = new GameObject("PettingManager");
            // The object is inactive while PettingManager is added, so Unity holds back its Awake
            // until SetActive(true). By then mainUIManager is already assigned.
            petting.SetActive(false);
            petting.AddComponent<PettingManager>().mainUIManager = ui;
            petting.SetActive(true);

            var dirtifier = scene.Pet.gameObject.AddComponent<PetDirtifier>();
            // The scratch prefab gets a 20 by 20 sprite. The dirtifier test later finds a clone
            // named "Scratch(Clone)" on the pet.
            dirtifier.scratchPrefab = Prefab("Scratch", false);
            dirtifier.scratchPrefab.AddComponent<SpriteRenderer>().sprite = Sprite(20, 20);
            dirtifier.dirtificationSprites = new[] { Sprite(20, 20) };
            // The dirt button sits at y 300 in the same dropdown group and calls DirtifyPet.
            h.DirtButton = Button(ui.dropdownUIGroup, new Vector2(-560, 300), dirtifier, "DirtifyPet");

            // Each clip is 4410 samples of mono at 44100 Hz, which is 0.1 s. Their names are the
            // ones the care code plays, such as "splash" for the BackgroundEmitter and "boing" for
            // the flower.
            AudioManager.GetInstance().clips = new[] { "chew", "swallow", "soap_bubble", "ball_bounce", "splash", "boing", "chatter_happy2" }
                .Select(n => AudioClip.Create(n, 4410, 1, 44100, false)).ToArray();
            // One frame runs so the newly added components have started before a test touches
            // them.
            EngineHost.Step();
            return h;
        }

        /// <summary>Opens a shelf with its dropdown button and waits out the slide and the transition cover.</summary>
        public static void Open(Button button)
        {
            // Click returns false for an inactive button, and that ends the test with a named
            // error rather than a silent no-op.
            if (!EngineHost.Click(button))
            {
                throw new InvalidOperationException("CareScene: " + button.name + " is not active");
            }
            EngineHost.RunSeconds(0.6f);
        }

        /// <summary>The player presses on a shelf slot (the item spawns on the press and wakes in the next frame) and
        /// keeps holding; returns the spawned item.</summary>
        public static UsablePetCareObject Pick(ItemContainerDisplay slot)
        {
            EngineHost.MouseDown(0, slot.transform.position);
            EngineHost.Step(2);
            // This is null when the press spawned nothing. Otherwise it returns the spawned
            // object's UsablePetCareObject.
            GameObject current = PetCareManager.GetInstance().currentPetCareObject;
            return current != null ? current.GetComponent<UsablePetCareObject>() : null;
        }

        /// <summary>The held pointer moves through the screen points, a frame for each.</summary>
        public static void Move(params Vector2[] points)
        {
            foreach (Vector2 p in points)
            {
                // Each point is set and then one frame is stepped, so the drag speed is the
                // distance between consecutive points per frame. The scrubbing test's 20 pixels a
                // frame depends on this.
                EngineHost.SetMouse(p);
                EngineHost.Step();
            }
        }

        public static void Release()
        {
            // The extra frame lets the game handle the drop before the test asserts.
            EngineHost.MouseUp(0);
            EngineHost.Step();
        }

        // ---- assets ---------------------------------------------------------------------------------------

        static void RegisterItems()
        {
            // Seven foods are registered, the six fruits and Cake, under food/food_name in lower
            // case. Cake unlocks at level 2 and the rest at level 1. Each food adds 0.3 hunger and
            // has three bite sprites.
            foreach (string fruit in Fruits.Append("Cake"))
            {
                var food = UiItem("food/food_" + fruit.ToLower(), fruit, NeedType.HUNGER).AddComponent<PetFood>();
                food.GetComponent<UsableItem>().unlockLevel = fruit == "Cake" ? 2 : 1;
                food.hungerIncreaseAmount = 0.3f;
                food.biteSprites = new[] { Sprite(64, 64), Sprite(64, 64), Sprite(64, 64) };
            }

            var soap = UiItem("hygiene/hygiene_soap", "Soap", NeedType.HYGIENE).AddComponent<ScrubbingItem>();
            soap.particles = PetCareScene.Child(soap.gameObject, "Bubbles").AddComponent<ParticleSystem>();
            // The tests expect this to add 0.001 hygiene per pixel stroked over the body: 11
            // frames of 20 pixels give 0.22.
            soap.hygieneIncrease = 0.001f;
            var shower = UiItem("hygiene/hygiene_shower", "Shower", NeedType.HYGIENE).AddComponent<ShowerHeadItem>();
            shower.particles = PetCareScene.Child(shower.gameObject, "Water").AddComponent<ParticleSystem>();
            // The tests expect 0.2 hygiene per second of showering: 0.44 becomes 0.64 after one
            // second.
            shower.hygieneIncrease = 0.2f;
            // The nozzle is 40 pixels below the item. It is both the point checked against the pet
            // and the parent of the water particles.
            shower.checkPositionTransform = UiChild(shower.gameObject, "Nozzle", new Vector2(0, -40)).transform;
            shower.particlesParentTransform = shower.checkPositionTransform;

            // Like the basketball and rope below, the ball adds 0.05 fun.
            Toy("fun_ball", "Ball").AddComponent<Ball>().funIncreaseAmount = 0.05f;

            var basketball = Toy("fun_basketball", "Basketball").AddComponent<Basketball>();
            basketball.funIncreaseAmount = 0.05f;
            basketball.speed = 1f;
            basketball.waitTime = 0.5f;
            // The hoop prefab has a trigger collider and a Ring child that moves between the local
            // waypoints (0,0) and (0,1.5). It also has ten digit sprites each for the tens and
            // ones renderers of its score.
            basketball.hoopPrefab = Prefab("BasketballHoop", false);
            var ring = basketball.hoopPrefab.AddComponent<BoxCollider2D>();
            ring.isTrigger = true;
            var hoop = basketball.hoopPrefab.AddComponent<BasketballHoop>();
            hoop.hoopObject = PetCareScene.Child(hoop.gameObject, "Ring").transform;
            hoop.localWaypoints = new[] { Vector2.zero, new Vector2(0, 1.5f) };
            hoop.speed = 1f;
            hoop.waitTime = 1f;
            hoop.scoreTensDigitUI = PetCareScene.Child(hoop.gameObject, "Tens").AddComponent<SpriteRenderer>();
            hoop.scoreOnesDigitUI = PetCareScene.Child(hoop.gameObject, "Ones").AddComponent<SpriteRenderer>();
            hoop.tensDigitSprites = Enumerable.Range(0, 10).Select(i => Sprite(10, 10)).ToArray();
            hoop.onesDigitSprites = Enumerable.Range(0, 10).Select(i => Sprite(10, 10)).ToArray();
            basketball.trajectoryPointPrefab = Prefab("TrajectoryPoint", false);
            basketball.trajectoryPointPrefab.AddComponent<SpriteRenderer>();
            basketball.pointerPrefab = Prefab("Pointer", false);
            PetCareScene.Child(basketball.pointerPrefab, "Arrow").AddComponent<SpriteRenderer>();
            basketball.shootColliderPrefab = Prefab("ShootCollider", false);
            basketball.shootColliderPrefab.AddComponent<BoxCollider2D>().size = new Vector2(1f, 0.2f);
            // Only the mouse gets shooting waypoints, since it is the only pet this scene builds.
            basketball.petShootDirWaypoints = new List<Basketball.PetShootDirWaypoint>
            {
                new Basketball.PetShootDirWaypoint
                {
                    petType = PetType.MOUSE,
                    waypoints = new[] { new Vector2(6.5f, 4.6f), new Vector2(6.5f, 4.8f) },
                    successShootPoint = new Vector2(6.5f, 4.7f),
                },
            };
            // The tutorial prefab carries a StartPlaying button and a Tutorial page group with
            // left and right page buttons.
            basketball.tutorialPrefab = Prefab("BasketballTutorial", true);
            UiChild(basketball.tutorialPrefab, "StartPlaying", new Vector2(0, -200)).AddComponent<Button>();
            GameObject pages = UiChild(basketball.tutorialPrefab, "Tutorial", Vector2.zero);
            UiChild(pages, "PageLeftButton", new Vector2(-300, 0)).AddComponent<Button>();
            UiChild(pages, "PageRightButton", new Vector2(300, 0)).AddComponent<Button>();

            var rope = Toy("fun_jumpingrope", "Jumping Rope").AddComponent<JumpingRope>();
            rope.funIncreaseAmount = 0.05f;
            rope.ropeMaterial = new Material((Shader)null);
            // The rope height curve runs from 1 at 0, through 0.2 at 0.5, to -1 at 1, and is drawn
            // with 20 segments.
            rope.yRopePos = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0.2f), new Keyframe(1, -1));
            rope.segments = 20;
            rope.jumpRopePrefab = Prefab("JumpRope", false);
            PetCareScene.Child(rope.jumpRopePrefab, "Handle").transform.localPosition = new Vector3(-2, 0, 0);
            PetCareScene.Child(rope.jumpRopePrefab, "Middle").transform.localPosition = new Vector3(0, -1, 0);
            PetCareScene.Child(rope.jumpRopePrefab, "Handle").transform.localPosition = new Vector3(2, 0, 0);

            // The indicator prefab is registered under App/Prefabs/UI/PetCare, with an Image
            // nested under Sprite/Ball.
            var indicator = new GameObject("OutsideBallIndicator", typeof(RectTransform));
            EngineHost.RegisterAsset("App/Prefabs/UI/PetCare/OutsideBallIndicator", indicator);
            indicator.AddComponent<OutsideIndicatorGeneric>();
            UiChild(UiChild(indicator, "Sprite", Vector2.zero), "Ball", Vector2.zero).AddComponent<Image>();
        }

        /// <summary>An item on the canvas: an Image with its sprite and the UsableItem, at App/Prefabs/PetObjects/path.</summary>
        static GameObject UiItem(string path, string name, NeedType need)
        {
            // Because of the RectTransform and Image, the item is a UI object, so it lives on a
            // canvas.
            var go = new GameObject(name, typeof(RectTransform));
            EngineHost.RegisterAsset("App/Prefabs/PetObjects/" + path, go);
            go.AddComponent<Image>().sprite = Sprite(128, 128);
            Usable(go, path, name, need);
            return go;
        }

        /// <summary>A toy in the world: a rigidbody the script moves itself (no gravity), and a Sprite child with its
        /// renderer and circle collider.</summary>
        static GameObject Toy(string id, string name)
        {
            var go = new GameObject(name);
            EngineHost.RegisterAsset("App/Prefabs/PetObjects/fun/" + id, go);
            // With zero gravity scale the body only moves where the toy's own script moves it.
            go.AddComponent<Rigidbody2D>().gravityScale = 0f;
            GameObject sprite = PetCareScene.Child(go, "Sprite");
            sprite.AddComponent<SpriteRenderer>().sprite = Sprite(100, 100);
            // Sorting order 10 draws the toy above the avatar's parts, which use orders 1 and 2.
            sprite.GetComponent<SpriteRenderer>().sortingOrder = 10;
            sprite.AddComponent<CircleCollider2D>();
            Usable(go, "fun/" + id, name, NeedType.FUN);
            return go;
        }

        static void Usable(GameObject go, string path, string name, NeedType need)
        {
            var item = go.AddComponent<UsableItem>();
            // The id is the part after the first slash, so "food/food_apple" gives "food_apple",
            // which matches the ItemData ids the tests add. Every caller passes a path that
            // contains a slash.
            item.itemID = path.Split('/')[1];
            item.itemName = name;
            item.needType = need;
            // Each prefab counts as a single item. The stock a shelf shows comes from the
            // profile's ItemData.
            item.itemAmount = 1;
        }

        /// <summary>Sprites on the avatar prefab's head and body, a little larger than their colliders.</summary>
        static void DressAvatar()
        {
            // This edits the mouse avatar prefab loaded from Resources, so the avatar built from
            // it carries these sprites.
            var avatar = Resources.Load<GameObject>(PetObject.PET_PREFAB_PATH + "MOUSE").GetComponent<PetAvatar>();
            var head = avatar.headCollider.gameObject.AddComponent<SpriteRenderer>();
            head.sprite = Sprite(240, 240);
            // The head draws above the body. The dirtifier test expects a scratch to take its
            // part's order plus one.
            head.sortingOrder = 2;
            var body = avatar.bodyCollider.gameObject.AddComponent<SpriteRenderer>();
            body.sprite = Sprite(340, 240);
            // At the default 100 pixels per unit, the 340 by 240 sprite spans 3.4 by 2.4 units.
            body.sortingOrder = 1;
        }

        static void DressBackground()
        {
            var bg = Resources.Load<GameObject>("App/Prefabs/PetObjects/Equippable/background/" + PetCareScene.BackgroundId(PetType.MOUSE));
            // The prefab must already have a "Ground" child with a SpriteRenderer. Here it gets an
            // 18 by 2 collider 4 units down.
            GameObject ground = bg.transform.FindChild("Ground").gameObject;
            ground.GetComponent<SpriteRenderer>().sprite = Sprite(1800, 200);
            ground.transform.localPosition = new Vector3(0, -4f, 0);
            ground.AddComponent<BoxCollider2D>().size = new Vector2(18f, 2f);
            // The ball floor is a 30 by 0.2 collider 3 units down, drawn at sorting order 5.
            // CareHandles.Floor returns it.
            GameObject floor = PetCareScene.Child(bg, "BallFloor");
            floor.transform.localPosition = new Vector3(0, -3f, 0);
            floor.AddComponent<BoxCollider2D>().size = new Vector2(30f, 0.2f);
            floor.AddComponent<BackgroundFloor>().sortingOrder = 5;
            var emitter = bg.AddComponent<BackgroundEmitter>();
            emitter.particles = PetCareScene.Child(bg, "Splash").AddComponent<ParticleSystem>();
            emitter.particles.playOnAwake = false;
            // The emitter reacts only to the ground collider and plays the "splash" clip
            // registered in Start.
            emitter.checkColliders = new Collider2D[] { ground.GetComponent<BoxCollider2D>() };
            emitter.sfxName = "splash";

            GameObject seesaw = PetCareScene.Child(bg, "Seesaw");
            seesaw.transform.localPosition = new Vector3(-6f, 1f, 0);
            GameObject board = PetCareScene.Child(seesaw, "Board");
            // The board is tilted 15 degrees, and taps are checked on its own collider, not on the
            // seesaw root.
            board.transform.rotation = Quaternion.Euler(0, 0, 15f);
            board.AddComponent<BoxCollider2D>().size = new Vector2(3f, 0.5f);
            Scenery<BackgroundSeesaw>(seesaw, board).seesaw = board;

            GameObject flower = PetCareScene.Child(bg, "Flower");
            flower.transform.localPosition = new Vector3(6f, 1f, 0);
            flower.AddComponent<SpriteRenderer>();
            flower.AddComponent<BoxCollider2D>();
            // The flower is both the holder and the tapped object, and it swaps between three
            // sprites with the "boing" clip.
            var swapper = Scenery<BackgroundSpriteSwapper>(flower, flower);
            swapper.sprites = new[] { Sprite(10, 10), Sprite(20, 20), Sprite(30, 30) };
            swapper.sfxName = "boing";

            GameObject bush = PetCareScene.Child(bg, "Bush");
            bush.transform.localPosition = new Vector3(-6f, -1.5f, 0);
            bush.AddComponent<BoxCollider2D>();
            Scenery<BackgroundAnimator>(bush, bush).animator = bush.AddComponent<Animator>();
        }

        static T Scenery<T>(GameObject go, GameObject tapped) where T : BackgroundInteractor
        {
            var interactor = go.AddComponent<T>();
            // The tapped object's collider must already be added, so each caller adds it before
            // this call.
            interactor.checkColliders = new[] { tapped.GetComponent<Collider2D>() };
            return interactor;
        }

        // ---- scene objects ------------------------------------------------------------------------------

        /// <summary>A closed shelf popup under the main UI: the ItemContainerManager with five slots in a column on the
        /// right, page buttons wired to the pages, the page indicator.</summary>
        static ItemContainerManager Shelf<T>(MainUIManager ui, string name, NeedType need) where T : ShelvedPetCarePopup
        {
            GameObject go = UiChild(ui.gameObject, name, Vector2.zero);
            // The popup starts closed, and because it is inactive the components added below wait
            // to wake until it opens.
            go.SetActive(false);
            var manager = go.AddComponent<ItemContainerManager>();
            manager.inventoryType = need;
            manager.childItems = new List<ItemContainerDisplay>();
            for (int i = 0; i < 5; i++)
            {
                // The slots form a column at x 560: y 240, 130, 20, -90 and -200.
                GameObject slot = UiChild(go, "Slot" + i, new Vector2(560, 240 - 110 * i));
                slot.AddComponent<Image>();
                var display = slot.AddComponent<ItemContainerDisplay>();
                display.imageIcon = UiChild(slot, "Icon", Vector2.zero).AddComponent<Image>();
                display.imageIcon.raycastTarget = false;
                display.amountDisplay = UiChild(slot, "Amount", Vector2.zero).AddComponent<Text>();
                display.lockObject = UiChild(slot, "Lock", Vector2.zero);
                var press = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
                // A pointer press on the slot calls SpawnItem on its display. Pick relies on this,
                // since it only presses and never releases.
                EngineHost.AddPersistentListener(press.callback, display, "SpawnItem");
                slot.AddComponent<EventTrigger>().triggers.Add(press);
                manager.childItems.Add(display);
            }
            // The previous button is at y 300 and the next button at y -300. Both call the
            // manager's page methods.
            manager.prevButton = Button(go, new Vector2(440, 300), manager, "PreviousPage");
            manager.nextButton = Button(go, new Vector2(440, -300), manager, "NextPage");
            manager.pageIndicator = UiChild(go, "PageIndicator", new Vector2(300, -330)).AddComponent<PageIndicator>();
            manager.pageIndicator.activePagePrefab = Prefab("PageDot", true);
            // The dot prefab carries an ActiveIndicator child. The paging test finds it on the
            // second dot to see which page is showing.
            UiChild(manager.pageIndicator.activePagePrefab, "ActiveIndicator", Vector2.zero);
            // The popup component is added last, after all of the manager's fields are set.
            go.AddComponent<T>();
            return manager;
        }

        static Button Button(GameObject parent, Vector2 position, Component target, string method)
        {
            // The button object is named after the method it calls, and its Image gives it a
            // raycast target.
            GameObject go = UiChild(parent, method, position);
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            EngineHost.AddPersistentListener(button.onClick, target, method);
            return button;
        }

        static Sprite Sprite(int w, int h)
        {
            // The sprite covers the whole w by h texture with a centred pivot, so it spans w/100
            // by h/100 world units at the default 100 pixels per unit.
            return UnityEngine.Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
        }

        static GameObject Prefab(string name, bool ui)
        {
            // UI prefabs get a RectTransform so that UiChild can place their children with
            // anchored positions.
            GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            EngineHost.MakePrefab(go);
            return go;
        }


        static GameObject UiChild(GameObject parent, string name, Vector2 position)
        {
            var child = new GameObject(name, typeof(RectTransform));
            // Passing false keeps the child's local values, and the anchored position is then set
            // relative to the parent's anchors.
            child.transform.SetParent(parent.transform, false);
            ((RectTransform)child.transform).anchoredPosition = position;
            return child;
        }
    }
}
