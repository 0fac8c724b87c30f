/*
 * Builds the minigame scenes the tests load, and drives input into them. Shell creates the parts
 * every game shares, and the scene classes (race, turtle, keet, maze and puppy) add their own
 * objects. Each scene class registers its Build with EngineHost under the scene's name, so a fresh
 * Shell and fresh objects are made whenever that scene is loaded. Build creates its scene roots
 * inactive through Shell.Root, sets their fields and buttons, and wakes the roots together last.
 * LoadPlayerAndScene prepares the app root and a saved profile first. The helpers then click,
 * touch, swipe or start contacts through EngineHost and step frames until the game reacts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Examples;
using JalmeDex;
using MiniGameApp;
using MiniGameApp.Bird;
using MiniGameApp.Maze;
using MiniGameApp.Puppy;
using MiniGameApp.Turtle;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MT = MiniGameApp.MinigameType;

namespace Tests;

/// <summary>The part every minigame scene holds (camera, event system, pre-game/game/post-game/settings panels and
/// their buttons, MiniGameScene and UIManager, the results panel), and the app root it is reached from. Each game's
/// builder below registers its scene and refills its holder every time the game loads that scene.</summary>
public class Shell
{
    /// <summary>
    /// The MiniGameScene component on Host. Its settingsScreen is the Settings panel, and the Pause
    /// and Resume buttons both call its TogglePause.
    /// </summary>
    public MiniGameScene Scene;
    /// <summary>
    /// Host is the "MiniGame" root that carries MiniGameScene, UIManager and the game's own
    /// controller. Win and Lose sit inside the PostGame panel.
    /// </summary>
    public GameObject Canvas, Pre, GameUI, Post, Settings, Win, Lose, Host;
    public Button StartButton, Pause, Resume, Retry, Home, Help;
    public Text Rank, Coin;
    public Image[] Stars;
    public Camera Camera;
    /// <summary>
    /// Every object made with Root, in creation order, so that Wake can activate them together.
    /// Children made with Child or UI wake along with their root.
    /// </summary>
    readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>The app root with a saved profile holding a pet, loaded as continuing a profile does, the achievement
    /// popup prefab, the loading screen and the scenes a minigame leaves for; then the minigame scene is loaded.</summary>
    public static Player LoadPlayerAndScene(string scene)
    {
        // LoadingScene and PetCareScene are registered with empty builders, so a game that leaves
        // for either of them loads an empty scene.
        StartScenes.BuildFirstScene();
        StartScenes.RegisterLoadingScreen();
        EngineHost.RegisterScene("LoadingScene", () => { });
        EngineHost.RegisterScene("PetCareScene", () => { });
        // The profile takes the next free profile number and has one mouse pet and empty item and
        // equipment arrays. It is saved, then loaded back by number through AppMain.
        var profile = new ProfileData(ProfileSaverLoader.GetAvailableProfileNum(), "Ann", new List<PetData> { new PetData("Rex", PetType.MOUSE) },
            new ItemData[0], new ItemData[0], new ItemData[0], new EquipData[0], new EquipData[0]);
        profile.lastLoginTime = DateTime.Now;
        ProfileSaverLoader.SaveProfileData(profile);
        AppMain.GetAppMainInstance().LoadProfileNumber(profile.profileNumber);
        // The popup gets a RectTransform and Icon, Title and Text children. It is made a prefab
        // and handed to the player's AchievementManager, so earned achievements have a popup to
        // show.
        var popup = new GameObject("AchievementPopup", typeof(RectTransform)).AddComponent<AchievementUnlockedPopup>();
        popup.icon = Add<Image>(popup.gameObject, "Icon");
        popup.titleText = Add<Text>(popup.gameObject, "Title");
        popup.descriptionText = Add<Text>(popup.gameObject, "Text");
        EngineHost.MakePrefab(popup.gameObject);
        Player.GetComponent<AchievementManager>().achievementPrefab = popup;
        // One Step after the load runs the scene's builder and gives the new objects a first frame
        // before the player is returned.
        EngineHost.LoadScene(scene);
        EngineHost.Step();
        return Player;
    }

    /// <summary>The shared part; the game's controllers go on Host, the MiniGameScene object.</summary>
    public Shell(MT type)
    {
        // The scene is viewed through an orthographic camera with size 5 at z -10. PuppyScene.Tap
        // converts world positions to screen points through this camera.
        Camera = Root("Main Camera").AddComponent<Camera>();
        Camera.tag = "MainCamera";
        Camera.orthographic = true;
        Camera.orthographicSize = 5;
        Camera.transform.position = new Vector3(0, 0, -10);
        // Without an EventSystem in the scene, Unity UI buttons receive no clicks.
        Root("EventSystem").AddComponent<EventSystem>();
        Canvas = Root("Canvas");
        Canvas.AddComponent<RectTransform>();
        Canvas.AddComponent<Canvas>();
        // The four panels sit under Canvas. PreGame and GameUI stay active, while PostGame and
        // Settings start hidden.
        Pre = UI(Canvas, "PreGame");
        GameUI = UI(Canvas, "GameUI");
        Post = UI(Canvas, "PostGame");
        Settings = UI(Canvas, "Settings");
        Post.SetActive(false);
        Settings.SetActive(false);
        Host = Root("MiniGame");
        Scene = Host.AddComponent<MiniGameScene>();
        Scene.Minigame = type;
        Scene.settingsScreen = Settings;
        // lifeIndicators is set to an empty array, so code that loops over it finds nothing rather
        // than null.
        UIManager ui = Host.AddComponent<UIManager>();
        ui.preGameUI = Pre;
        ui.GameUI = GameUI;
        ui.postGameUI = Post;
        ui.lifeIndicators = new Transform[0];
        // The results panel's fields point at parts kept on Shell, so tests can read Rank, Coin,
        // Win, Lose and Stars directly.
        PostGameBehaviour results = Post.AddComponent<PostGameBehaviour>();
        results.Rank = Rank = Add<Text>(Post, "Rank");
        results.Score = Add<Text>(Post, "Score");
        results.Coin = Coin = Add<Text>(Post, "Coin");
        results.WinUI = Win = UI(Post, "Win");
        results.LoseUI = Lose = UI(Post, "Lose");
        Win.AddComponent<Animator>();
        Lose.AddComponent<Animator>();
        // Five star images named Star1 to Star5 start hidden. ShownStars counts how many the
        // results panel has switched on.
        results.StarPieces = Stars = Enumerable.Range(1, 5).Select(i => Add<Image>(Post, "Star" + i)).ToArray();
        Array.ForEach(Stars, s => s.gameObject.SetActive(false));
        // Pause is in GameUI and Resume is in Settings, and both call the same TogglePause method.
        Pause = Btn(GameUI, "Pause", Scene, "TogglePause");
        Resume = Btn(Settings, "Resume", Scene, "TogglePause");
    }

    /// <summary>The pre-game start button and the settings screen's retry, home and help buttons, on the controller.</summary>
    public void Wire(MonoBehaviour controller, string start)
    {
        // Retry and Home pass false as their argument. Because false is not null, Btn takes the
        // overload that adds the argument.
        StartButton = Btn(Pre, "Start", controller, start);
        Retry = Btn(Settings, "Retry", controller, "Retry", false);
        Home = Btn(Settings, "Home", controller, "Home", false);
        // GetMethod with only a name finds public methods only. A controller without a public Help
        // method gets no Help button, and Help stays null.
        if (controller.GetType().GetMethod("Help") != null)
        {
            Help = Btn(Settings, "Help", controller, "Help");
        }
    }

    /// <summary>A scene root, asleep until Wake, at (x, y).</summary>
    public GameObject Root(string name, float x = 0, float y = 0)
    {
        // The root is deactivated before it is positioned and recorded, so none of its components
        // run until Wake.
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = new Vector3(x, y, 0);
        roots.Add(go);
        return go;
    }

    /// <summary>Wakes the scene's objects, as a scene load does.</summary>
    public void Wake()
    {
        // The roots are activated in the order they were created.
        roots.ForEach(go => go.SetActive(true));
    }

    /// <summary>
    /// SetParent is called with worldPositionStays false, so (x, y) is relative to the parent. For
    /// example, the maze's Easy1 level sits at x 20 and its Cheese child at 2, which puts the
    /// cheese at world x 22.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// The RectTransform is given at construction, so the object is a UI element before it is
    /// parented under the canvas tree.
    /// </summary>
    public static GameObject UI(GameObject parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>A UI part; a graphic on it takes no taps (only buttons do).</summary>
    public static T Add<T>(GameObject parent, string name) where T : Component
    {
        // Graphics added here stop taking raycasts, so a tap on text or an image falls through to
        // the buttons or the game.
        T part = UI(parent, name).AddComponent<T>();
        if (part is Graphic g)
        {
            g.raycastTarget = false;
        }
        return part;
    }

    /// <summary>A button in the screen's corner (away from where the game is played), wired as the inspector does.</summary>
    public static Button Btn(GameObject parent, string name, UnityEngine.Object target, string method, object arg = null)
    {
        // Every button gets the same anchored position, (-600, 320). The Image gives the Button a
        // graphic for taps, and the persistent listener calls method on target by name, as an
        // inspector-wired onClick does.
        GameObject go = UI(parent, name);
        ((RectTransform)go.transform).anchoredPosition = new Vector2(-600, 320);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (arg == null)
        {
            EngineHost.AddPersistentListener(b.onClick, target, method);
        }
        else
        {
            // Any non-null arg, including false, is passed on to the listener.
            EngineHost.AddPersistentListener(b.onClick, target, method, arg);
        }
        return b;
    }

    /// <summary>
    /// The size is in local units of the object. With trigger true, contacts with the box count as
    /// trigger events rather than collisions.
    /// </summary>
    public static BoxCollider2D Box(GameObject go, float w, float h, bool trigger)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>An inspector field the class keeps private.</summary>
    public static void Set(object target, string field, object value)
    {
        // Only non-public instance fields are looked up. If the name matches none, GetField
        // returns null and the call throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>Follows a scene change through the loading screen, playing its animation events.</summary>
    public static void FollowLoading(string scene)
    {
        // The first Step starts the scene change. The loading screen's OpenLoadingScene and
        // DestroyLoadingScreen animation events are then played by hand around a wait, bounded at
        // 600 steps, for the target scene to become the loaded level.
        EngineHost.Step();
        // If no LoadingScreen exists at this point, loading is null and the next line throws.
        LoadingScreen loading = UnityEngine.Object.FindObjectOfType<LoadingScreen>();
        loading.OpenLoadingScene();
        EngineHost.Step();
        EngineHost.StepUntil(() => Application.loadedLevelName == scene, 600);
        loading.DestroyLoadingScreen();
        // The extra 1.1 seconds lets the game run on after the loading screen is removed.
        EngineHost.RunSeconds(1.1f);
    }

    /// <summary>The stars the results panel shows once it is up and its reveal is over.</summary>
    public int ShownStars()
    {
        // The wait is bounded at 1000 steps. The two seconds after it let the star reveal finish,
        // so the count is, for example, 3 when Star1 to Star3 are active.
        EngineHost.StepUntil(() => Post.activeSelf, 1000);
        EngineHost.RunSeconds(2);
        return Stars.Count(s => s.gameObject.activeSelf);
    }

    public static Player Player => AppMain.GetAppMainInstance().player;

    public static bool Earned(AchievementType a) => AchievementManager.GetInstance().HasEarnedAchievement(a);

    /// <summary>The stars in the last results event logged for a game (null when none was).</summary>
    public static object LoggedStars(string game) =>
        SOLNONORAnalytics.SOLNONORAnalyticsClass.Events.LastOrDefault(e => e.Name == "MinigameResults" && (string)e["game"] == game)?["stars"];

    /// <summary>How many times a sound was asked for (the test's audio manager has no clips, so each ask is logged).</summary>
    public static int Sounds(string name) => EngineHost.Log.Count(l => l.EndsWith("No SFX Found: " + name));
}

/// <summary>A race (mouse, frog or dog): three lanes 2 apart, each with ground, a runner (the player's first, then two
/// computer runners) and a hurdle at x 8; mud at 14, a cheese (dog: a bone) at 18, a summon pickup at 22, the finish at
/// 40; the dog race also has a knock-down hurdle at 11 and the star timer. No collision solver: the bodies have no
/// gravity and stay on their lanes.</summary>
public class RaceScene
{
    public Shell Shell;
    public RaceGameController Game;
    public RacerMovement Player;
    public RacerMovement[] Runners;
    public Collider2D[] Hurdles;
    public Collider2D Finish, Mud, Cheese, Summon, Bone, DogHurdle;
    public GameObject ButtonMash, TopBar;
    public Button Jump;
    public RaceTimer Timer;
    /// <summary>
    /// Build reads AiSkill when the scene loads, so a test must set it before loading the scene for
    /// it to reach the computer runners.
    /// </summary>
    public float AiSkill = 1;
    readonly MT type;

    /// <summary>
    /// Registering in the constructor means the scene is rebuilt from scratch on every load of
    /// Name.
    /// </summary>
    public RaceScene(MT type)
    {
        this.type = type;
        EngineHost.RegisterScene(Name, Build);
    }

    /// <summary>
    /// For example, MT.Dog gives "MinigameDog".
    /// </summary>
    public string Name => "Minigame" + type;

    void Build()
    {
        Shell = new Shell(type);
        // Layers 8 to 11 get the names Minigame.Ground and Minigame.M1 to M3. Ground is on layer 8
        // and the runners on lanes 0 to 2 are on layers 9 to 11.
        string[] layers = { "Ground", "M1", "M2", "M3" };
        for (int l = 0; l < layers.Length; l++)
        {
            EngineHost.SetLayerName(8 + l, "Minigame." + layers[l]);
        }
        Game = Shell.Host.AddComponent<RaceGameController>();
        Game.FinishUI = Shell.UI(Shell.Canvas, "FinishUI");
        Game.FinishUI.SetActive(false);
        Game.ConfettiEmitters = new ParticleSystem[0];
        // FinishUI starts hidden and holds five rank slots, Rank1 to Rank5.
        Game.RankingsUI = Enumerable.Range(1, 5).Select(i => Shell.UI(Game.FinishUI, "Rank" + i)).ToArray();
        Shell.Add<Animator>(Shell.Canvas, "MudOverlay");
        // The ButtonMash animator is kept so it can be put into MouseController's private field
        // below.
        ButtonMash = Shell.Add<Animator>(Shell.GameUI, "ButtonMash").gameObject;
        GameObject crowd = Shell.Root("Crowd");
        crowd.AddComponent<Animator>();
        crowd.AddComponent<AnimatorPauseListener>();
        Shell.Camera.gameObject.AddComponent<SmoothFollow>();
        Runners = new RacerMovement[3];
        Hurdles = new Collider2D[3];
        var summoned = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // The lanes sit at y 0, -2 and -4. Each ground box is centred at x 100 and 400 wide,
            // so it spans x -100 to 300, and its top edge is at the lane's y.
            float y = -2 * i;
            GameObject ground = Shell.Root("Ground" + i, 100, y - 0.25f);
            ground.layer = 8;
            Shell.Box(ground, 400, 0.5f, false);
            GameObject racer = Shell.Root(i == 0 ? "Player" : "Runner" + i, 0, y);
            racer.layer = 9 + i;
            Shell.Child(racer, "Sprite").AddComponent<Animator>();
            // Zero gravity keeps the racer on its lane's y with no collision solver. The ground is
            // reached through platformMask queries only.
            racer.AddComponent<Rigidbody2D>().gravityScale = 0;
            Shell.Box(racer, 0.5f, 0.5f, false);
            // Only lane 0 of the dog race gets a DogRacer. Every other runner is a plain
            // RacerMovement.
            RacerMovement m = Runners[i] = i == 0 && type == MT.Dog ? racer.AddComponent<DogRacer>() : racer.AddComponent<RacerMovement>();
            // The player runs at 5 and the computer runners at 4, so on open ground the player
            // pulls ahead.
            m.moveSpeed = i == 0 ? 5 : 4;
            m.slowSpeed = 2;
            m.hitSpeed = 1;
            m.boostSpeed = 8;
            m.boostTime = 1;
            m.boostSFXName = "boost";
            // 1 << 8 is 256, the bit for the ground layer.
            m.platformMask = 1 << 8;
            // The curve is flat at 1 across its range, so it leaves speed unscaled.
            m.moveAnimationCurve = AnimationCurve.Linear(0, 1, 1, 1);
            // One particle system serves as the hit, run and drop effects alike.
            m.onHitParticles = m.RunParticles = m.DropParticles = Shell.Child(racer, "Fx").AddComponent<ParticleSystem>();
            m.OnBoostObject = Shell.Child(racer, "Boost");
            m.OnBoostObject.AddComponent<TrailRenderer>();
            m.OnBoostObject.AddComponent<ParticleSystem>();
            if (i > 0)
            {
                MouseAI ai = racer.AddComponent<MouseAI>();
                // Obstacle bit 1 << 14 matches layer 14, where Hurdle puts the lane hurdles.
                ai.obstacleMask = 1 << 14;
                ai.minDodgeDistance = 1.5f;
                ai.intelligenceFactor = AiSkill;
            }
            else
            {
                // Lane 0 is the player. It is tagged "Player", and its Jump button calls
                // Button_Jump on its MouseController.
                racer.tag = "Player";
                Player = m;
                Shell.Set(racer.AddComponent<MouseController>(), "ButtonMash", ButtonMash);
                Jump = Shell.Btn(Shell.GameUI, "Jump", racer.GetComponent<MouseController>(), "Button_Jump");
                // The dog's effects reuse the shared particle system. Mouse and frog players get a
                // badge one unit above them, with sprites from PetCareScene.Art.
                if (m is DogRacer dog)
                {
                    dog.boneDust = m.onHitParticles;
                    dog.speedIncreasePerBoost = 1;
                }
                else
                {
                    GameObject badge = Shell.Child(racer, "Identifier", 0, 1);
                    badge.AddComponent<Animator>();
                    IdentifierController id = badge.AddComponent<IdentifierController>();
                    id._spriterenderer = badge.AddComponent<SpriteRenderer>();
                    id.youUI = PetCareScene.Art("you");
                    id.positionUI = Enumerable.Range(1, 5).Select(n => PetCareScene.Art("place" + n)).ToArray();
                }
            }
            // Lane i gets a hurdle at x 8, 0.3 above the lane. A matching copy becomes a prefab
            // for the summon pickup to spawn.
            Hurdles[i] = Hurdle(Shell.Root("Hurdle" + i, 8, y + 0.3f), i).GetComponent<Collider2D>();
            EngineHost.MakePrefab(summoned[i] = Hurdle(new GameObject("SummonedHurdle" + i), i));
        }
        // MouseList follows lane order: player, Runner1, Runner2.
        Game.MouseList = Runners.Select(r => r.gameObject).ToList();
        GameObject mud = Shell.Root("Mud", 14);
        mud.AddComponent<Hurdle>().obstacleType = MiniGameApp.Hurdle.ObstacleType.Mud;
        // Mask 1 << 9 is layer 9, so only the player's lane reacts to the mud.
        mud.GetComponent<Hurdle>().mouseMask = 1 << 9;
        Mud = Shell.Box(mud, 2, 1, true);
        if (type == MT.Dog)
        {
            Bone = Pickup<BonePowerup>("Bone", 18);
            GameObject bars = Shell.Root("DogHurdle", 11, 0.3f);
            DogHurdle hurdle = bars.AddComponent<DogHurdle>();
            hurdle.mouseMask = 1 << 9;
            hurdle.topBar = TopBar = Shell.Child(bars, "Top", 0, 0.3f);
            hurdle.bottomBar = Shell.Child(bars, "Bottom");
            TopBar.AddComponent<SpriteRenderer>();
            hurdle.bottomBar.AddComponent<SpriteRenderer>();
            DogHurdle = Shell.Box(bars, 0.5f, 0.8f, true);
            // Only the dog race has the star timer. It shows art stars0 to stars4 and is set to 30
            // total, 5 and 3.
            Timer = Shell.UI(Shell.GameUI, "Timer").AddComponent<RaceTimer>();
            Timer.image = Timer.gameObject.AddComponent<Image>();
            Timer.text = Shell.Add<Text>(Timer.gameObject, "Time");
            Timer.sprites = Enumerable.Range(0, 5).Select(n => PetCareScene.Art("stars" + n)).ToArray();
            Timer.totalTime = 30;
            Timer.timeSubtractStart = 5;
            Timer.timePerStar = 3;
        }
        else
        {
            Cheese = Pickup<Powerup_Cheese>("Cheese", 18);
        }
        Summon = Pickup<Powerup_SummonHurdle>("Summon", 22);
        Summon.GetComponent<Powerup_SummonHurdle>().hurdlePrefab = summoned;
        // The finish is centred on the middle lane, y -2, and is 10 tall. It spans y -7 to 3 and
        // covers all three lanes.
        GameObject finish = Shell.Root("Finish", 40, -2);
        finish.AddComponent<Finish>();
        Finish = Shell.Box(finish, 1, 10, true);
        // Buttons are wired and the scene is woken last, so components start with every field
        // already set.
        Shell.Wire(Game, "StartGame");
        Shell.Wake();
    }

    static GameObject Hurdle(GameObject go, int lane)
    {
        // Layer 14 is what the AI's obstacleMask sees, and mouseMask 1 << (9 + lane) limits the
        // hurdle to its own lane's runner. For example, lane 2 gives 1 << 11.
        go.layer = 14;
        go.AddComponent<Animator>();
        go.AddComponent<Hurdle>().mouseMask = 1 << (9 + lane);
        Shell.Box(go, 0.5f, 0.8f, true);
        return go;
    }

    Collider2D Pickup<T>(string name, float x) where T : PowerUp
    {
        // The pickup's root sits at (x, 0.5) and carries no components. The Item child holds the
        // pickup, its animator and its trigger, and only layer 9, the player, can take it.
        GameObject item = Shell.Child(Shell.Root(name, x, 0.5f), "Item");
        item.AddComponent<Animator>();
        item.AddComponent<T>().mouseMask = 1 << 9;
        return Shell.Box(item, 0.5f, 0.5f, true);
    }

    /// <summary>Presses start, runs the count down, and puts the runners' animators in their run state (what the
    /// animator controller does on "isRun").</summary>
    public void Go()
    {
        EngineHost.Click(Shell.StartButton);
        // The wait for the count down to finish is bounded at 400 steps.
        EngineHost.StepUntil(() => Game.hasStarted, 400);
        // Animator states are set directly for every runner, player included, because no animator
        // controller is present.
        Array.ForEach(Runners, r => EngineHost.SetAnimatorState(r.GetComponentInChildren<Animator>(), "run"));
    }

    /// <summary>Runs until the runner reaches x, then its contact with the other collider begins.</summary>
    public void RunInto(RacerMovement runner, Collider2D other, float x)
    {
        // The test fails if the runner has not reached x within 2000 steps. Contact then begins
        // between the runner's box and other, and one Step lets the game react.
        Xunit.Assert.True(EngineHost.StepUntil(() => runner.transform.position.x >= x, 2000));
        EngineHost.BeginContact2D(runner.GetComponent<Collider2D>(), other);
        EngineHost.Step();
    }
}

/// <summary>The turtle's river: the turtle, a starting track, a shell (1 point) at y 2, a pearl (5) at 3, a rock at 4,
/// rapids at 5, a checkpoint at 6 and the winning checkpoint at 12, which shows the goal banner.</summary>
public class TurtleScene
{
    public Shell Shell;
    public TurtleGameController Game;
    public TurtleMovement Turtle;
    public Collider2D Rock, ShellItem, Pearl, Rapids, Check, Goal;
    public GameObject Banner;

    public TurtleScene()
    {
        EngineHost.RegisterScene("MinigameTurtle", Build);
    }

    void Build()
    {
        Shell = new Shell(MT.Turtle);
        // BaseEnvironment is not a Shell root, so it is active from the moment it is created.
        new GameObject("BaseEnvironment");
        Game = Shell.Host.AddComponent<TurtleGameController>();
        Game.startLine = Shell.Root("StartLine");
        Game.TimerMeter = Shell.Add<Image>(Shell.GameUI, "Meter");
        Game.TimerHand = Shell.Add<Image>(Shell.GameUI, "Hand");
        Shell.Add<Text>(Shell.GameUI, "Distance").gameObject.AddComponent<TurtlePointUpdater>();
        GameObject track = Shell.Root("Track");
        // The starting track is a 10 by 100 trigger. Its next spawn point is 100 units up, and it
        // is put into ActiveTracks as the track already in play.
        track.AddComponent<TurtleObstacle>().nextObstacleSpawnPoint = Shell.Child(track, "Next", 0, 100).transform;
        Shell.Box(track, 10, 100, true);
        Game.ActiveTracks.Add(track);
        GameObject turtle = Shell.Root("Turtle");
        turtle.tag = "Player";
        Shell.Child(turtle, "Sprite").AddComponent<Animator>();
        Shell.Child(turtle, "Bubbles").AddComponent<ParticleSystem>();
        turtle.AddComponent<Rigidbody2D>().gravityScale = 0;
        Shell.Box(turtle, 0.5f, 0.5f, false);
        Turtle = turtle.AddComponent<TurtleMovement>();
        // Both camera followers target the turtle.
        Shell.Camera.gameObject.AddComponent<SmoothFollow>().target = turtle.transform;
        Shell.Camera.gameObject.AddComponent<AdvancingSmoothFollow>().target = turtle.transform;
        // The rock's box is solid, not a trigger, unlike the other river objects.
        Rock = Shell.Box(Shell.Root("Rock", 0, 4), 1, 1, false);
        Rock.gameObject.AddComponent<Obstacle>();
        // The shell at y 2 adds a point, and the pearl at y 3 adds a big point.
        ShellItem = Collect("Shell", 2, Collectable.CollectibleType.AddPoint);
        Pearl = Collect("Pearl", 3, Collectable.CollectibleType.AddBigPoint);
        Rapids = Shell.Box(Shell.Root("Rapids", 0, 5), 4, 1, true);
        Rapids.gameObject.AddComponent<RapidsBehaviour>();
        Check = Shell.Box(Shell.Root("Check", 0, 6), 10, 0.5f, true);
        Check.gameObject.AddComponent<CheckPointTrigger>();
        // The goal checkpoint ends the game as a win and activates the hidden Banner as its
        // Target.
        Goal = Shell.Box(Shell.Root("Goal", 0, 12), 10, 0.5f, true);
        CheckPointTrigger goal = Goal.gameObject.AddComponent<CheckPointTrigger>();
        goal.isEnd = goal.isWin = goal.setActive = true;
        goal.Target = Banner = Shell.UI(Shell.GameUI, "Banner");
        Banner.SetActive(false);
        Shell.Wire(Game, "StartGame");
        Shell.Wake();
    }

    Collider2D Collect(string name, float y, Collectable.CollectibleType type)
    {
        // The SpriteRenderer goes on before Collectable, and the Collider2D returned is whatever
        // the object carries after Collectable is added.
        GameObject go = Shell.Root(name, 0, y);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Collectable>().collectibleType = type;
        return go.GetComponent<Collider2D>();
    }

    /// <summary>The turtle's collider touches another.</summary>
    public void Touch(Collider2D other)
    {
        // Contact begins from the turtle's own box, then one Step lets the game react.
        EngineHost.BeginContact2D(Turtle.GetComponent<Collider2D>(), other);
        EngineHost.Step();
    }
}

/// <summary>The keet's stage: the keet, its speech bubble, the arrow spawner (the keet's arrows and the player's), the
/// arrow counter and the swipe hint.</summary>
public class BirdScene
{
    public Shell Shell;
    public BirdGameController Game;
    public Text Bubble;
    public Animator BubbleAnimator;

    public BirdScene()
    {
        EngineHost.RegisterScene("MinigameBird", Build);
    }

    void Build()
    {
        Shell = new Shell(MT.Bird);
        GameObject keet = Shell.Root("Keet");
        keet.tag = "Player";
        keet.AddComponent<Animator>();
        Game = Shell.Host.AddComponent<BirdGameController>();
        // The bubble's animator and text are kept on the scene, so WaitTurn can read what the
        // bubble says and whether it is open.
        Game.bubbleAnimator = BubbleAnimator = Shell.Add<Animator>(Shell.GameUI, "Bubble");
        Game.bubbleText = Bubble = Shell.Add<Text>(BubbleAnimator.gameObject, "Text");
        Game.notesParticle = Shell.Child(keet, "Notes").AddComponent<ParticleSystem>();
        // The spawner's first arrow prefab is KeetArrow and its second is SwipeArrow.
        Shell.Root("Arrows").AddComponent<ArrowController>().arrows = new[] { Arrow("KeetArrow"), Arrow("SwipeArrow") };
        GameObject counter = Shell.UI(Shell.GameUI, "Counter");
        counter.AddComponent<Animator>();
        Shell.Add<Image>(counter, "Icon");
        Game.arrowCounter = Shell.Add<Text>(counter, "Count");
        Game.arrowCounter.gameObject.AddComponent<CounterController>();
        Shell.Add<Image>(Shell.GameUI, "Hint").gameObject.AddComponent<SwipeTutorialController>();
        Shell.Wire(Game, "StartMiniGame");
        Shell.Wake();
    }

    /// <summary>
    /// The arrow is made into a prefab at once, and it is not a Shell root.
    /// </summary>
    static GameObject Arrow(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<ArrowBehaviour>();
        EngineHost.MakePrefab(go);
        return go;
    }

    /// <summary>What the keet sang so far, read from its arrows in the order they appeared (turned by direction).</summary>
    public List<DirectionType> Sung()
    {
        // Only clones of KeetArrow count, and their z rotation is rounded. 270 reads as up, 90 as
        // down and 0 as left, and any other angle, 180 for example, reads as right.
        return EngineHost.Objects.Where(o => o.name == "KeetArrow(Clone)").Select(o => Mathf.Round(o.transform.eulerAngles.z)).Select(z =>
            z == 270 ? DirectionType.up : z == 90 ? DirectionType.down : z == 0 ? DirectionType.left : DirectionType.right).ToList();
    }

    /// <summary>Waits for the player's turn: the "Your turn!" bubble has closed.</summary>
    public bool WaitTurn()
    {
        // The bubble must say "Your turn!" and its animator's IsOpen must be false. The wait is
        // bounded at 3000 steps.
        return EngineHost.StepUntil(() => Bubble.text == "Your turn!" && !BubbleAnimator.GetBool("IsOpen"), 3000);
    }

    /// <summary>A finger swipes a third of the screen one way and lifts.</summary>
    public static void Swipe(DirectionType d)
    {
        // The finger starts at (640, 360) and moves 300 pixels, so an up swipe ends at (640, 660).
        // Steps between the phases let input be read for each, and three steps after the lift let
        // the swipe be handled.
        var from = new Vector2(640, 360);
        Vector2 by = d == DirectionType.up ? Vector2.up : d == DirectionType.down ? Vector2.down : d == DirectionType.left ? Vector2.left : Vector2.right;
        EngineHost.TouchBegin(0, from);
        EngineHost.Step();
        EngineHost.TouchMove(0, from + by * 300);
        EngineHost.Step();
        EngineHost.TouchEnd(0);
        EngineHost.Step(3);
    }
}

/// <summary>The cheese maze: a start level and three levels per tier, 20 apart, each with a spawn point, a cheese and an
/// exit; a hole in the start level with its respawn point; the clock and the score.</summary>
public class MazeScene
{
    public Shell Shell;
    public MouseMazeController Game;
    public MazeMovement Mouse;
    public Collider2D Hole;
    public Text Clock;

    public MazeScene()
    {
        EngineHost.RegisterScene("MinigameMaze", Build);
    }

    void Build()
    {
        Shell = new Shell(MT.Maze);
        Game = Shell.Host.AddComponent<MouseMazeController>();
        // n is captured by the lambda and counts up with each level made. Start is at x 0, Easy1
        // to Easy3 at 20, 40 and 60, and Hard3 at 180.
        int n = 0;
        Func<string, GameObject> level = name =>
        {
            // Within a level, the spawn point is at x -3, the cheese trigger at 2 and the exit, a
            // 0.5 by 4 trigger, at 4.
            GameObject go = Shell.Root(name, 20 * n++);
            Shell.Child(go, "SpawnPoint", -3);
            GameObject cheese = Shell.Child(go, "Cheese", 2);
            cheese.AddComponent<SpriteRenderer>();
            cheese.AddComponent<ParticleSystem>();
            Shell.Box(cheese, 0.5f, 0.5f, true);
            cheese.AddComponent<CheeseBehaviour>();
            Shell.Box(Shell.Child(go, "Exit", 4), 0.5f, 4, true).gameObject.AddComponent<ExitLevel>();
            return go;
        };
        Game.activeLevel = level("Start");
        // FindChild searches only the level's direct children, where SpawnPoint was made.
        Game.spawnPoint = Game.activeLevel.transform.FindChild("SpawnPoint");
        // AddRange runs the Select in order, so x positions follow the order of the names.
        Game.easyLevel.AddRange(new[] { "Easy1", "Easy2", "Easy3" }.Select(level));
        Game.medLevel.AddRange(new[] { "Med1", "Med2", "Med3" }.Select(level));
        Game.hardLevel.AddRange(new[] { "Hard1", "Hard2", "Hard3" }.Select(level));
        Shell.Child(Game.activeLevel, "Hazard_Spawn", -2, 2);
        // The hole sits 3 below the start level's centre, under a Holes child. It is a trigger
        // with a PointEffector2D and a MazeHazard. Hazard_Spawn is placed at local (-2, 2).
        GameObject hole = Shell.Child(Shell.Child(Game.activeLevel, "Holes"), "Hole", 0, -3);
        (Hole = hole.AddComponent<CircleCollider2D>()).isTrigger = true;
        hole.AddComponent<PointEffector2D>();
        hole.AddComponent<MazeHazard>();
        // The mouse starts at x -3, the start level's spawn point, with no gravity and a 0.3
        // radius circle.
        GameObject mouse = Shell.Root("Mouse", -3);
        mouse.tag = "Player";
        mouse.AddComponent<Rigidbody2D>().gravityScale = 0;
        mouse.AddComponent<CircleCollider2D>().radius = 0.3f;
        GameObject sprite = Shell.Child(mouse, "Sprite");
        Shell.Child(sprite, "ball").AddComponent<Animator>();
        Shell.Child(sprite, "mouse").AddComponent<Animator>();
        Mouse = mouse.AddComponent<MazeMovement>();
        GameObject clock = Shell.UI(Shell.GameUI, "Clock");
        // The clock's Image is added directly rather than through Add, so its raycastTarget is
        // turned off by hand.
        clock.AddComponent<Image>().raycastTarget = false;
        Clock = Shell.Add<Text>(clock, "Time");
        Clock.gameObject.AddComponent<FillTimer>();
        Shell.Add<Text>(Shell.GameUI, "Score").gameObject.AddComponent<Scorer>();
        Shell.Wire(Game, "StartGame");
        Shell.Wake();
    }

    /// <summary>The mouse touches the active level's part (Cheese or Exit).</summary>
    public void Touch(string part)
    {
        // The level is looked up at call time, so after the game changes activeLevel the touch
        // reaches the new level's Cheese or Exit.
        EngineHost.BeginContact2D(Mouse.GetComponent<Collider2D>(), Game.activeLevel.transform.FindChild(part).GetComponent<Collider2D>());
        EngineHost.Step();
    }
}

/// <summary>The puppy's table: the puppy, its thought bubble, and the six food prefabs, each under a dome.</summary>
public class PuppyScene
{
    public Shell Shell;
    public JumbleGameController Game;
    public SpriteRenderer Thought;
    public Sprite[] FoodArt;

    public PuppyScene()
    {
        EngineHost.RegisterScene("MinigameJumble", Build);
    }

    void Build()
    {
        Shell = new Shell(MT.Puppy);
        Game = Shell.Host.AddComponent<JumbleGameController>();
        // The order matters: index t is cast to FoodType, and the same names are the private
        // sprite fields set on ThoughtBubbleController.
        string[] names = { "appleSprite", "babyCarrotSprite", "biscuitSprite", "boneSprite", "dogfoodSprite", "greenBeansSprite" };
        FoodArt = names.Select(PetCareScene.Art).ToArray();
        GameObject bubble = Shell.Root("ThoughtBubble");
        ThoughtBubbleController thought = bubble.AddComponent<ThoughtBubbleController>();
        Shell.Set(thought, "foodSprite", Thought = Shell.Child(bubble, "Food").AddComponent<SpriteRenderer>());
        for (int t = 0; t < 6; t++)
        {
            Shell.Set(thought, names[t], FoodArt[t]);
            // The food is deactivated before the prefab is made and reactivated after. It is not a
            // Shell root, so it is active before Wake.
            var food = new GameObject("Food" + t);
            food.SetActive(false);
            Shell.Child(food, "dome").AddComponent<SpriteRenderer>();
            Shell.Child(food, "Sprite").AddComponent<SpriteRenderer>();
            Shell.Box(food, 1.5f, 1.5f, false);
            FoodObject f = food.AddComponent<FoodObject>();
            f.foodType = (JumbleGameController.FoodType)t;
            // The movement curves rise from 0 to 1. The spawn and bounce curves stay at 0.
            f.xMovementCurve = f.yMovementCurve = AnimationCurve.Linear(0, 0, 1, 1);
            f.spawnAnimationEase = f.bounceCurve = AnimationCurve.Linear(0, 0, 1, 0);
            EngineHost.MakePrefab(food);
            food.SetActive(true);
            Game.foodObjectList.Add(f);
        }
        GameObject puppy = Shell.Root("Puppy");
        Shell.Child(puppy, "Sprite").AddComponent<Animator>();
        puppy.AddComponent<PuppyController>();
        Shell.Wire(Game, "StartGame");
        Shell.Wake();
    }

    public FoodObject[] Foods() => UnityEngine.Object.FindObjectsOfType<FoodObject>();

    /// <summary>Taps a food where the camera sees it.</summary>
    public void Tap(FoodObject food)
    {
        // The food's world position goes through the scene camera to a screen point for the click,
        // then two steps let the tap be handled.
        EngineHost.Click(Shell.Camera.WorldToScreenPoint(food.transform.position));
        EngineHost.Step(2);
    }
}
