/*
 * Builds the kitten voice recorder scene in code for the tests and gives them the player actions
 * they repeat. Open prepares the app and a saved profile, registers Build as the scene's builder
 * and loads the scene. Build creates every object and stores the parts the tests inspect in the
 * static built instance. Wire names, places and hooks up each button, and copies it into the
 * VoiceScene field of the same name. The helpers then drive the scene only through EngineHost:
 * feeding the microphone, clicking, dragging pointers and stepping frames or seconds. Vowel and
 * Silence make the sample arrays that are fed in, all at Rate samples per second.
 */
using JalmeDex;
using MiniGameApp;
using MiniGameApp.Kitten;
using UnityEngine;
using static Examples.StartScenes;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>
    /// The voice recorder (kitten) scene as its scene and prefab files hold it: the app root with a saved profile loaded
    /// (AppMain.LoadProfileNumber), the camera with the listener, the canvas with the recorder's screens and buttons
    /// (wired to their handlers as the inspector wires them), the controller object (playback, analyser, microphone,
    /// soundboard), the kitten with its mouth, the kitten game controls, and the popup prefabs the code loads.
    /// </summary>
    public sealed class VoiceScene
    {
        public const string SceneName = "MinigameKitten";
        /// <summary>
        /// Sample rate used for every generated tone, vowel and silence, and for the soundboard
        /// clips built here.
        /// </summary>
        public const int Rate = 44100;

        public KittenUIController UI;
        public PlaybackController Playback;
        public MicrophoneRecorder Recorder;
        public ClipAnalyser Analyser;
        public RecordAudioListener Listener;
        public Animation MouthAnimation;
        public SoundboardPopup Soundboard;
        public SoundClipEventHandler Tile;
        public AudioSourceSeekBar SeekBar;
        public PlaybackHandle Handle;
        public SavedClipsPopup SavedClips;
        public MiniGameScene MiniGame;
        /// <summary>
        /// None of these buttons is assigned by name in Build: Wire finds the field whose name
        /// matches the button's object name through reflection and sets it on built.
        /// </summary>
        public Button Record, Stop, Play, Pause, Edit, ClearSfx, Save, CloseSoundboard, OpenSaved, LoadSaved, DeleteSaved,
            Export, StartGame, RetryGame, HelpGame, HomeGame;

        /// <summary>
        /// Set at the very start of Build so that Wire can store buttons into it while the scene is
        /// still being built; Open returns it.
        /// </summary>
        static VoiceScene built;
        /// <summary>
        /// Never reset, so a second Open keeps counting; Wire wraps it modulo 20, so positions
        /// repeat instead of running off screen.
        /// </summary>
        static int buttonCount;

        /// <summary>App root, profile "Ann" (a kitten) saved and loaded, the scene registered and loaded, two frames run.</summary>
        public static VoiceScene Open()
        {
            // The profile has to be saved and loaded before the kitten scene is loaded.
            AppMain app = PetCareScene.BuildApp();
            app.LoadProfileNumber(PetCareScene.SaveProfile("Ann", PetType.KITTEN));
            // Replaces the audio manager's clips with one short "buttonsfx" tone.
            AudioManager.GetInstance().clips = new[] { PetCareScene.Tone("buttonsfx", 0.1f, 0.2f, 1000, Rate) };
            PetCareScene.RegisterPopups();
            // The loading scene is registered with an empty builder, so loading it creates
            // nothing.
            EngineHost.RegisterScene("LoadingScene", () => { });
            EngineHost.RegisterScene(SceneName, Build);
            EngineHost.LoadScene(SceneName);
            // Build is only registered and requested here; the two steps let the load complete
            // before built is returned.
            EngineHost.Step(2);
            return built;
        }

        /// <summary>A vowel-like sound: a 150 Hz voice whose harmonics peak at the four formants (Hz).</summary>
        public static float[] Vowel(float seconds, float[] formants)
        {
            var data = new float[(int)(seconds * Rate)];
            // Harmonics of 150 Hz below 4000 Hz: h runs from 1 to 26, since 26 × 150 = 3900 and 27
            // × 150 = 4050.
            for (int h = 1; h * 150 < 4000; h++)
            {
                float f = h * 150, gain = 0.02f;
                foreach (float formant in formants)
                {
                    // Each formant adds a bell-shaped boost of width 60 Hz. At f = 450 with a
                    // formant at 450 this term is 1; 60 Hz away it is 0.5; 300 Hz away it is 1/26.
                    // Every harmonic keeps the 0.02 floor.
                    gain += 1f / (1f + Mathf.Pow((f - formant) / 60f, 2));
                }
                for (int i = 0; i < data.Length; i++)
                {
                    // Sums all harmonics into the same buffer, so the peak amplitude grows with
                    // the total gain. The phase comes from the sample index over Rate, so the
                    // waveform is the same on every call.
                    data[i] += 0.075f * gain * Mathf.Sin(2 * Mathf.PI * f * i / Rate);
                }
            }
            return data;
        }

        public static float[] Silence(float seconds)
        {
            // Zero samples; the float product is truncated by the cast, so 0.5 s gives 22050
            // samples.
            return new float[(int)(seconds * Rate)];
        }

        /// <summary>Feeds the microphone, taps record, waits, taps stop and runs until the recording is handed on.</summary>
        public void RecordSeconds(float[] heard, float seconds)
        {
            // The audio must be queued before Record is clicked, so that the recorder hears it
            // from its start.
            EngineHost.FeedMicrophone(heard);
            Xunit.Assert.True(EngineHost.Click(Record));
            EngineHost.RunSeconds(seconds);
            Xunit.Assert.True(EngineHost.Click(Stop));
            // Waits up to 10 frames for the recorder to report it has stopped; the Step after that
            // gives the scene one more frame before the caller checks anything.
            EngineHost.StepUntil(() => !Recorder.isRecording, 10);
            EngineHost.Step();
        }

        /// <summary>The screen point at fraction x along the seek bar, y up it (0 its bottom, 1 its top).</summary>
        public Vector2 OnBar(float x, float y = 0.5f)
        {
            // The rect is in the bar's local space, with r.x and r.y at its left and bottom edges.
            Rect r = SeekBar.GetComponent<RectTransform>().rect;
            // On a rect 400 wide, x = 0.25 gives r.x + 100. A y below 0 or above 1 gives a point
            // under or over the bar; the effect tests use -1 and 3 to release a marker off the
            // bar.
            return SeekBar.transform.parent.TransformPoint(new Vector3(r.x + x * r.width, r.y + y * r.height, 0));
        }

        public static Vector2 Centre(Component c)
        {
            // World position of the component's transform, used as a screen point by the drag
            // helpers.
            return c.transform.position;
        }

        /// <summary>Presses on target, drags to a screen point in steps and releases there.</summary>
        public static void Drag(Vector2 from, Vector2 to, GameObject target)
        {
            EngineHost.PointerDown(from, target);
            // Four moves at a quarter, half, three quarters and the full distance, with a frame
            // after each, so the drag handlers see intermediate positions before the release.
            for (int i = 1; i <= 4; i++)
            {
                EngineHost.PointerMove(Vector2.Lerp(from, to, i / 4f));
                EngineHost.Step();
            }
            EngineHost.PointerUp(to);
            EngineHost.Step();
        }

        /// <summary>Taps save and names the recording when the rename popup comes (name not null); returns the message then shown.</summary>
        public string SaveAs(string name)
        {
            // After one step the rename popup is open only for a recording that was never saved; a
            // save again goes straight to the information popup, so callers pass null for it.
            EngineHost.Click(Save);
            EngineHost.Step();
            if (name != null) ConfirmName(name);
            // Every path through SaveAs ends in an information popup, whether the save succeeded
            // or the name was refused.
            return CloseInfo();
        }

        /// <summary>Opens the soundboard (when closed) and drags its shown clip onto the seek bar at fraction x.</summary>
        public void AddEffect(float x)
        {
            // Edit is only clicked while the popup is closed, so effects can be added one after
            // another without clicking Edit again; the 0.6 s wait lets the popup finish opening
            // before the drag.
            if (!Soundboard.gameObject.activeSelf)
            {
                EngineHost.Click(Edit);
                EngineHost.RunSeconds(0.6f);
            }
            // Drags whichever clip the soundboard currently shows, starting from the tile's
            // position and ending on the middle of the bar at fraction x.
            Drag(Centre(Tile), OnBar(x), Tile.gameObject);
        }

        /// <summary>Opens the saved clips and taps the first row; returns the rows.</summary>
        public SavedClipButton[] SelectSaved()
        {
            EngineHost.Click(OpenSaved);
            // Three frames give the popup time to create its rows before they are read; rows[0]
            // throws if no clip is saved.
            EngineHost.Step(3);
            SavedClipButton[] rows = SavedClips.GetComponentsInChildren<SavedClipButton>();
            EngineHost.Click(rows[0].button);
            return rows;
        }

        /// <summary>Erases the open rename popup's text, types the name and confirms.</summary>
        public static void ConfirmName(string name)
        {
            RenamePopup popup = Object.FindObjectOfType<RenamePopup>();
            // The field starts out holding a suggested name, such as "Sound 1", so it is cleared
            // first and the typed name replaces it rather than being appended.
            popup.inputField.text = "";
            EngineHost.TypeText(popup.inputField, name);
            Tap(popup, "Confirm");
        }

        /// <summary>Closes the open information popup; returns its message.</summary>
        public static string CloseInfo()
        {
            InformationPopup popup = Object.FindObjectOfType<InformationPopup>();
            // Read before the popup is closed.
            string message = popup.text.text;
            Tap(popup, "OkButton");
            return message;
        }

        public static void Answer(bool yes)
        {
            // Answers the open confirmation popup by clicking its yes or no child button.
            Tap(Object.FindObjectOfType<ConfirmationPopUpController>(), yes ? "YesButton" : "NoButton");
        }

        static void Tap(Component popup, string button)
        {
            // Finds the button by its child object name under the popup; the 0.2 s run lets the
            // popup's response play out before the caller continues.
            EngineHost.Click(popup.transform.Find(button).GetComponent<Button>());
            EngineHost.RunSeconds(0.2f);
        }

        static void Build()
        {
            var s = built = new VoiceScene();
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
            // Pointer clicks and drags are routed through this event system.
            new GameObject("EventSystem").AddComponent<EventSystem>();

            // The controller object: playback, analyser (its own source), microphone, soundboard clips.
            var controller = new GameObject("PlaybackController");
            // The object stays inactive while its components are added, so their fields (audio
            // sources, clips) are set before Unity runs their Awake or OnEnable on activation. The
            // kitten, UI and minigame objects below are built the same way.
            controller.SetActive(false);
            var source = controller.AddComponent<AudioSource>();
            source.playOnAwake = false;
            s.Playback = controller.AddComponent<PlaybackController>();
            s.Playback.audioSource = source;
            s.Analyser = controller.AddComponent<ClipAnalyser>();
            // The analyser gets a second AudioSource on its own child object, separate from the
            // one playback uses.
            s.Analyser.audioSource = new GameObject("AnalyserSource").AddComponent<AudioSource>();
            s.Analyser.audioSource.playOnAwake = false;
            s.Analyser.audioSource.transform.SetParent(controller.transform);
            s.Recorder = controller.AddComponent<MicrophoneRecorder>();
            controller.AddComponent<SoundboardController>().clips = new[]
            {
                new SoundboardController.Clip { clip = PetCareScene.Tone("sfx_meow", 0.3f, 0.2f, 600, Rate), clipName = "Meow" },
                new SoundboardController.Clip { clip = PetCareScene.Tone("sfx_boing", 0.2f, 0.2f, 300, Rate), clipName = "Boing" },
            };
            controller.SetActive(true);
            cam.AddComponent<AudioListener>();
            // The listener sits on the camera, beside the AudioListener, and is the target of the
            // Export button.
            s.Listener = cam.AddComponent<RecordAudioListener>();

            // The kitten and its mouth: the resting clip and one clip per vowel, a sprite per clip.
            var kitten = new GameObject("Kitten");
            kitten.SetActive(false);
            var mouth = Child(kitten, "Mouth");
            s.MouthAnimation = mouth.AddComponent<Animation>();
            // "legacy" is the resting mouth; the other names become clips named "mouthtalkback_"
            // plus the name.
            var names = new[] { "legacy", "AH", "AE", "EE", "EH", "EUH", "OH", "OO", "U" };
            var sprites = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                var clip = new AnimationClip { name = "mouthtalkback_" + names[i] };
                // Each clip is one second long.
                EngineHost.SetClipLength(clip, 1f);
                s.MouthAnimation.AddClip(clip, clip.name);
                // The sprites are added in the same order as names, so sprites[i] belongs to the
                // clip for names[i].
                sprites[i] = Child(mouth, "Sprite_" + names[i]);
            }
            // The mouth starts on the resting clip.
            s.MouthAnimation.clip = s.MouthAnimation["mouthtalkback_legacy"].clip;
            mouth.AddComponent<MouthAnimator>().mouthGameObjects = sprites;
            kitten.SetActive(true);

            var canvas = new GameObject("Canvas", typeof(RectTransform)) { tag = "MainCanvas" };
            canvas.AddComponent<Canvas>();
            Child(canvas, "InteractableCover").AddComponent<InteractableCover>();
            var uiObject = new GameObject("KittenUIController");
            uiObject.SetActive(false);
            // The controller's fields are filled while its object is inactive, for the same reason
            // as the playback controller.
            var ui = s.UI = uiObject.AddComponent<KittenUIController>();
            ui.kittenAnimator = kitten.AddComponent<Animator>();
            ui.generalButtonsParent = Child(canvas, "GeneralButtons");
            ui.preRecordingUI = Child(canvas, "PreRecordingUI");
            ui.recordingUI = Child(canvas, "RecordingUI");
            // Only the screen before recording starts out visible; the recording and
            // post-recording screens are shown by the controller.
            ui.recordingUI.SetActive(false);
            ui.recordingDurationText = Child(ui.recordingUI, "Duration").AddComponent<Text>();
            ui.postRecordingUI = Child(canvas, "PostRecordingUI");
            ui.postRecordingButtonsParent = Child(ui.postRecordingUI, "Buttons");
            var draggable = Child(canvas, "DraggableClip");
            // The dragged copy of a clip must not catch raycasts, or it would block the drop
            // target under the pointer.
            draggable.AddComponent<Image>().raycastTarget = false;
            draggable.SetActive(false);
            // The seek bar reads the playback AudioSource for its position.
            ui.seekBar = s.SeekBar = BuildSeekBar(ui.postRecordingUI, source, draggable);
            s.Handle = ui.seekBar.seekBarHandleTransform.GetComponent<PlaybackHandle>();
            // Deactivated only after the bar and its handle exist, so the handle can be read
            // above.
            ui.postRecordingUI.SetActive(false);
            ui.soundboardPopup = s.Soundboard = BuildSoundboard(canvas, ui.seekBar, draggable);
            // includeInactive is needed because the popup object is inactive at this point.
            s.Tile = s.Soundboard.GetComponentInChildren<SoundClipEventHandler>(true);
            ui.loadSavedClipsUI = Child(canvas, "LoadSavedClipsUI");
            ui.savedClipsPopup = s.SavedClips = BuildSavedClips(ui.loadSavedClipsUI);
            // The saved clips popup starts out hidden.
            ui.loadSavedClipsUI.SetActive(false);

            Wire(ui.generalButtonsParent, "Record", ui, "StartRecording");
            Wire(ui.recordingUI, "Stop", ui, "StopRecording");
            ui.playButton = Wire(ui.postRecordingButtonsParent, "Play", ui, "PlayAudio");
            ui.pauseButton = Wire(ui.postRecordingButtonsParent, "Pause", ui, "PauseAudio");
            // Play and Pause share a place, and only one of them is visible at a time; Pause
            // starts out hidden. Clear effects starts out hidden too.
            ui.pauseButton.gameObject.SetActive(false);
            ui.editButton = Wire(ui.postRecordingButtonsParent, "Edit", ui, "OpenSoundboardPopup");
            ui.clearSFXButton = Wire(ui.postRecordingButtonsParent, "ClearSfx", ui, "ClearAllSFX");
            ui.clearSFXButton.gameObject.SetActive(false);
            Wire(ui.postRecordingButtonsParent, "Save", ui, "SaveAudioFile");
            // Export calls the camera's listener, not the UI controller.
            Wire(ui.postRecordingButtonsParent, "Export", s.Listener, "RecordAudioFile");
            Wire(ui.soundboardPopup.gameObject, "CloseSoundboard", ui, "CloseSoundboardPopup");
            ui.savedClipsButton = Wire(ui.generalButtonsParent, "OpenSaved", ui, "OpenSavedClipsPopup");
            Wire(ui.savedClipsPopup.gameObject, "LoadSaved", ui.savedClipsPopup, "LoadActiveClip");
            Wire(ui.savedClipsPopup.gameObject, "DeleteSaved", ui.savedClipsPopup, "DeleteActiveClip");
            uiObject.SetActive(true);

            // The kitten game controls and the minigame frame they drive.
            var game = new GameObject("MiniGame");
            game.SetActive(false);
            var uiManager = game.AddComponent<UIManager>();
            uiManager.preGameUI = Child(canvas, "PreGameUI");
            uiManager.GameUI = Child(canvas, "GameUI");
            // An empty array: the game has no life indicators here.
            uiManager.lifeIndicators = new Transform[0];
            s.MiniGame = game.AddComponent<MiniGameScene>();
            s.MiniGame.Minigame = MiniGameApp.MinigameType.Kitten;
            s.MiniGame.settingsScreen = Child(canvas, "Settings");
            var controls = game.AddComponent<KittenGameController>();
            Wire(uiManager.preGameUI, "StartGame", controls, "StartMiniGame");
            // Retry and Home pass true as a persistent argument; Start and Help take none.
            Wire(s.MiniGame.settingsScreen, "RetryGame", controls, "Retry", true);
            Wire(s.MiniGame.settingsScreen, "HelpGame", controls, "Help");
            Wire(s.MiniGame.settingsScreen, "HomeGame", controls, "Home", true);
            game.SetActive(true);
        }

        /// <summary>A 400 x 20 bar in the middle of the screen: progress, name labels, the effect marker template, the handle.</summary>
        static AudioSourceSeekBar BuildSeekBar(GameObject parent, AudioSource source, GameObject draggable)
        {
            var barObject = Child(parent, "SeekBar");
            // The bar's own size; its Progress child below is given the same size.
            barObject.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 20);
            barObject.AddComponent<Image>();
            var bar = barObject.AddComponent<AudioSourceSeekBar>();
            bar.source = source;
            bar.sidePadding = 5;
            bar.draggableClipObject = draggable;
            bar.seekBarTransform = Child(barObject, "Progress").GetComponent<RectTransform>();
            bar.seekBarTransform.sizeDelta = new Vector2(400, 20);
            var font = new Font("Arial");
            bar.underlayClipText = Child(barObject, "Underlay").AddComponent<Text>();
            bar.overlayClipText = Child(barObject, "Overlay").AddComponent<Text>();
            foreach (Text t in new[] { bar.underlayClipText, bar.overlayClipText })
            {
                t.font = font;
                // Each label is 140 wide, narrower than the bar; the save test checks that a long
                // name is cut to this width.
                t.rectTransform.sizeDelta = new Vector2(140, 20);
                t.raycastTarget = false;
            }
            var marker = LeftAnchored(barObject, "ClipMarker", 20);
            marker.AddComponent<SoundClipHandle>().icon = Child(marker, "Icon");
            // An inactive template for effect markers.
            marker.SetActive(false);
            bar.soundClipHandle = marker;
            // The handle is a 10 × 30 left-anchored image with a PlaybackHandle; its RectTransform
            // is what the bar moves.
            bar.seekBarHandleTransform = LeftAnchored(barObject, "Handle", 30).AddComponent<PlaybackHandle>().GetComponent<RectTransform>();
            return bar;
        }

        static GameObject LeftAnchored(GameObject parent, string name, float height)
        {
            var rt = Child(parent, name).GetComponent<RectTransform>();
            // Anchored at the left middle of the parent, so positions count from the bar's left
            // edge.
            rt.anchorMin = rt.anchorMax = new Vector2(0, 0.5f);
            rt.sizeDelta = new Vector2(10, height);
            rt.gameObject.AddComponent<Image>();
            return rt.gameObject;
        }

        /// <summary>The soundboard popup above the bar: clip name, previous/next, page dots and the draggable clip tile.</summary>
        static SoundboardPopup BuildSoundboard(GameObject canvas, AudioSourceSeekBar bar, GameObject draggable)
        {
            var popupObject = Child(canvas, "SoundboardPopup");
            popupObject.SetActive(false);
            // Placed 250 units above the canvas centre.
            popupObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 250);
            var popup = popupObject.AddComponent<SoundboardPopup>();
            popup.clipText = Child(popupObject, "ClipName").AddComponent<Text>();
            // The previous and next buttons are stored as GameObjects, so the popup can show or
            // hide them; the effect test expects Next to be hidden on the last clip.
            popup.previousButton = Wire(popupObject, "Previous", popup, "PreviousClip").gameObject;
            popup.nextButton = Wire(popupObject, "Next", popup, "NextClip").gameObject;
            var dot = new GameObject("PageDot", typeof(RectTransform));
            Child(dot, "ActiveIndicator");
            // A page dot with an ActiveIndicator child, turned into a prefab for the page
            // indicator to instantiate.
            EngineHost.MakePrefab(dot);
            popup.pageIndicator = Child(popupObject, "Pages").AddComponent<PageIndicator>();
            popup.pageIndicator.activePagePrefab = dot;
            var tile = Child(popupObject, "ClipTile");
            tile.AddComponent<Image>();
            var handler = tile.AddComponent<SoundClipEventHandler>();
            // The tile is the drag source for effects: it needs the bar to drop onto and the
            // shared dragged-clip image.
            handler.seekBar = bar;
            handler.draggableClipObject = draggable;
            handler.seekBarTracker = Child(canvas, "SeekBarTracker");
            // The tracker is created under the canvas and starts out hidden.
            handler.seekBarTracker.SetActive(false);
            return popup;
        }

        static SavedClipsPopup BuildSavedClips(GameObject parent)
        {
            var popupObject = Child(parent, "SavedClipsPopup");
            var popup = popupObject.AddComponent<SavedClipsPopup>();
            popup.scrollRect = popupObject.AddComponent<ScrollRect>();
            popup.soundClipButtonsContainer = Child(popupObject, "Rows").GetComponent<RectTransform>();
            var row = popup.soundClipButtonTemplate = Child(popupObject, "SavedClipRow");
            // An inactive row template with a button and a name label; the popup makes its rows
            // from it.
            row.SetActive(false);
            row.AddComponent<Image>();
            row.AddComponent<Button>();
            row.AddComponent<SavedClipButton>().soundClipName = Child(row, "Name").AddComponent<Text>();
            return popup;
        }

        /// <summary>A button wired as the inspector wires it; buttons sit in a row along the bottom, clear of the bar.</summary>
        static Button Wire(GameObject parent, string name, Object target, string method, object argument = null)
        {
            var rt = Child(parent, name).GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(50, 30);
            // Each button is 50 × 30 at y = -330. Slot n of 20 sits at x = -600 + 60n: the first
            // is at -600 and the twentieth at 540.
            rt.anchoredPosition = new Vector2(-600 + 60 * (buttonCount++ % 20), -330);
            rt.gameObject.AddComponent<Image>();
            var button = rt.gameObject.AddComponent<Button>();
            // Only names that match a public field are stored; names such as "Previous" or "Next"
            // match none, so ?. skips the assignment.
            typeof(VoiceScene).GetField(name)?.SetValue(built, button);
            // Added as persistent listeners, the same kind of listener the inspector stores.
            if (argument == null) EngineHost.AddPersistentListener(button.onClick, target, method);
            else EngineHost.AddPersistentListener(button.onClick, target, method, argument);
            return button;
        }

    }
}
