using System;
using JalmeDex;
using MiniGameApp;
using MiniGameApp.Kitten;
using UnityEngine;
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
        public Button Record, Stop, Play, Pause, Edit, ClearSfx, Save, CloseSoundboard, OpenSaved, LoadSaved, DeleteSaved,
            Export, StartGame, RetryGame, HelpGame, HomeGame;

        /// <summary>The objects of the scene built last.</summary>
        static VoiceScene built;

        /// <summary>App root, profile "Ann" saved and loaded, the scene registered and loaded, two frames run.</summary>
        public static VoiceScene Open()
        {
            AppMain app = PetCareScene.BuildApp();
            app.LoadProfileNumber(PetCareScene.SaveProfile("Ann", PetType.KITTEN));
            AudioManager.GetInstance().clips = new[] { Effect("buttonsfx", 0.1f, 1000) };
            RegisterPrefabs();
            EngineHost.RegisterScene("LoadingScene", () => { });
            EngineHost.RegisterScene(SceneName, Build);
            EngineHost.LoadScene(SceneName);
            EngineHost.Step(2);
            return built;
        }

        /// <summary>A vowel-like sound: a 150 Hz voice whose harmonics peak at four formants (Hz), amplitude amp.</summary>
        public static float[] Vowel(float seconds, float[] formants, float amp = 0.3f)
        {
            var data = new float[(int)(seconds * Rate)];
            for (int h = 1; h * 150 < 4000; h++)
            {
                float f = h * 150, gain = 0.02f;
                foreach (float formant in formants)
                {
                    gain += 1f / (1f + Mathf.Pow((f - formant) / 60f, 2));
                }
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] += amp * gain * Mathf.Sin(2 * Mathf.PI * f * i / Rate) / 4f;
                }
            }
            return data;
        }

        public static float[] Silence(float seconds)
        {
            return new float[(int)(seconds * Rate)];
        }

        /// <summary>Feeds the microphone, taps record, waits seconds, taps stop and runs until the recording is handed on.</summary>
        public void RecordSeconds(float[] heard, float seconds)
        {
            EngineHost.FeedMicrophone(heard);
            Xunit.Assert.True(EngineHost.Click(Record));
            EngineHost.RunSeconds(seconds);
            Xunit.Assert.True(EngineHost.Click(Stop));
            EngineHost.StepUntil(() => !Recorder.isRecording, 10);
            EngineHost.Step();
        }

        /// <summary>A screen point over the seek bar at fraction x of its length (y 0.5 is its middle line).</summary>
        public Vector2 OnBar(float x, float y = 0.5f)
        {
            Rect r = SeekBar.GetComponent<RectTransform>().rect;
            Vector3 world = SeekBar.transform.parent.TransformPoint(new Vector3(r.x + x * r.width, r.y + y * r.height, 0));
            return new Vector2(world.x, world.y);
        }

        public static Vector2 Centre(Component c)
        {
            return new Vector2(c.transform.position.x, c.transform.position.y);
        }

        /// <summary>Drags with the pointer from one screen point to another in steps, then releases.</summary>
        public static void Drag(Vector2 from, Vector2 to, GameObject target = null)
        {
            EngineHost.PointerDown(from, target);
            for (int i = 1; i <= 4; i++)
            {
                EngineHost.PointerMove(Vector2.Lerp(from, to, i / 4f));
                EngineHost.Step();
            }
            EngineHost.PointerUp(to);
            EngineHost.Step();
        }

        static void Build()
        {
            var s = built = new VoiceScene();
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
            new GameObject("EventSystem").AddComponent<EventSystem>();

            // The controller object: playback, analyser (its own quiet source), microphone, soundboard clips.
            var controller = new GameObject("PlaybackController");
            controller.SetActive(false);
            var source = controller.AddComponent<AudioSource>();
            source.playOnAwake = false;
            s.Playback = controller.AddComponent<PlaybackController>();
            s.Playback.audioSource = source;
            var analyser = s.Analyser = controller.AddComponent<ClipAnalyser>();
            var analyserSource = new GameObject("AnalyserSource").AddComponent<AudioSource>();
            analyserSource.playOnAwake = false;
            analyserSource.transform.SetParent(controller.transform);
            analyser.audioSource = analyserSource;
            analyser.testClips = new AudioClip[0];
            s.Recorder = controller.AddComponent<MicrophoneRecorder>();
            controller.AddComponent<SoundboardController>().clips = new[]
            {
                new SoundboardController.Clip { clip = Effect("sfx_meow", 0.3f, 600), clipName = "Meow" },
                new SoundboardController.Clip { clip = Effect("sfx_boing", 0.2f, 300), clipName = "Boing" },
            };
            controller.SetActive(true);
            var listener = cam.AddComponent<AudioListener>();
            s.Listener = listener.gameObject.AddComponent<RecordAudioListener>();

            // The kitten and its mouth: one legacy clip per vowel and the resting clip, a sprite per clip.
            var kitten = new GameObject("Kitten");
            kitten.SetActive(false);
            var kittenAnimator = kitten.AddComponent<Animator>();
            var mouth = Child(kitten, "Mouth");
            mouth.AddComponent<Animator>();
            var animation = s.MouthAnimation = mouth.AddComponent<Animation>();
            var names = new[] { "legacy", "AH", "AE", "EE", "EH", "EUH", "OH", "OO", "U" };
            var sprites = new GameObject[names.Length];
            foreach (string n in names)
            {
                var clip = new AnimationClip { name = "mouthtalkback_" + n };
                EngineHost.SetClipLength(clip, 1f);
                animation.AddClip(clip, clip.name);
            }
            animation.clip = animation["mouthtalkback_legacy"].clip;
            for (int i = 0; i < names.Length; i++)
            {
                sprites[i] = Child(mouth, "Sprite_" + names[i]);
            }
            mouth.AddComponent<MouthAnimator>().mouthGameObjects = sprites;
            kitten.SetActive(true);

            // The canvas.
            var canvasObject = new GameObject("Canvas", typeof(RectTransform)) { tag = "MainCanvas" };
            canvasObject.AddComponent<Canvas>();
            Child(canvasObject, "InteractableCover").AddComponent<InteractableCover>();
            var uiObject = new GameObject("KittenUIController");
            uiObject.SetActive(false);
            var ui = s.UI = uiObject.AddComponent<KittenUIController>();
            ui.kittenAnimator = kittenAnimator;
            ui.generalButtonsParent = Child(canvasObject, "GeneralButtons");
            ui.preRecordingUI = Child(canvasObject, "PreRecordingUI");
            ui.recordingUI = Child(canvasObject, "RecordingUI");
            ui.recordingUI.SetActive(false);
            ui.recordingDurationText = Child(ui.recordingUI, "Duration").AddComponent<Text>();
            ui.postRecordingUI = Child(canvasObject, "PostRecordingUI");
            ui.postRecordingUI.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 300);
            ui.postRecordingButtonsParent = Child(ui.postRecordingUI, "Buttons");
            var draggable = Child(canvasObject, "DraggableClip");
            draggable.AddComponent<Image>().raycastTarget = false;
            draggable.SetActive(false);
            ui.seekBar = s.SeekBar = BuildSeekBar(ui.postRecordingUI, source, draggable);
            s.Handle = ui.seekBar.seekBarHandleTransform.GetComponent<PlaybackHandle>();
            ui.postRecordingUI.SetActive(false);

            ui.soundboardPopup = s.Soundboard = BuildSoundboard(canvasObject, ui.seekBar, draggable);
            s.Tile = s.Soundboard.GetComponentInChildren<SoundClipEventHandler>(true);

            ui.loadSavedClipsUI = Child(canvasObject, "LoadSavedClipsUI");
            ui.savedClipsPopup = s.SavedClips = BuildSavedClips(ui.loadSavedClipsUI);
            ui.loadSavedClipsUI.SetActive(false);

            Wire(ui.generalButtonsParent, "Record", ui, "StartRecording");
            Wire(ui.recordingUI, "Stop", ui, "StopRecording");
            ui.playButton = Wire(ui.postRecordingButtonsParent, "Play", ui, "PlayAudio");
            ui.pauseButton = Wire(ui.postRecordingButtonsParent, "Pause", ui, "PauseAudio");
            ui.pauseButton.gameObject.SetActive(false);
            ui.editButton = Wire(ui.postRecordingButtonsParent, "Edit", ui, "OpenSoundboardPopup");
            ui.clearSFXButton = Wire(ui.postRecordingButtonsParent, "ClearSfx", ui, "ClearAllSFX");
            ui.clearSFXButton.gameObject.SetActive(false);
            Wire(ui.postRecordingButtonsParent, "Save", ui, "SaveAudioFile");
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
            uiManager.preGameUI = Child(canvasObject, "PreGameUI");
            uiManager.GameUI = Child(canvasObject, "GameUI");
            uiManager.lifeIndicators = new Transform[0];
            var scene = s.MiniGame = game.AddComponent<MiniGameScene>();
            scene.Minigame = MiniGameApp.MinigameType.Kitten;
            scene.settingsScreen = Child(canvasObject, "Settings");
            var kittenGame = game.AddComponent<KittenGameController>();
            Wire(uiManager.preGameUI, "StartGame", kittenGame, "StartMiniGame");
            Wire(scene.settingsScreen, "RetryGame", kittenGame, "Retry", true);
            Wire(scene.settingsScreen, "HelpGame", kittenGame, "Help");
            Wire(scene.settingsScreen, "HomeGame", kittenGame, "Home", true);
            game.SetActive(true);
        }

        static AudioSourceSeekBar BuildSeekBar(GameObject parent, AudioSource source, GameObject draggable)
        {
            var barObject = Child(parent, "SeekBar");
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
                t.raycastTarget = false;
                t.rectTransform.sizeDelta = new Vector2(140, 20);
            }
            var marker = Child(barObject, "ClipMarker");
            LeftAnchored(marker, new Vector2(10, 20));
            marker.AddComponent<Image>();
            marker.AddComponent<SoundClipHandle>().icon = Child(marker, "Icon");
            marker.SetActive(false);
            bar.soundClipHandle = marker;
            var handle = Child(barObject, "Handle");
            LeftAnchored(handle, new Vector2(10, 30));
            handle.AddComponent<Image>();
            handle.AddComponent<PlaybackHandle>();
            bar.seekBarHandleTransform = handle.GetComponent<RectTransform>();
            return bar;
        }

        static void LeftAnchored(GameObject go, Vector2 size)
        {
            var rt = go.GetComponent<RectTransform>();
            rt.anchorMin = rt.anchorMax = new Vector2(0, 0.5f);
            rt.sizeDelta = size;
        }

        static SoundboardPopup BuildSoundboard(GameObject canvas, AudioSourceSeekBar bar, GameObject draggable)
        {
            var popupObject = Child(canvas, "SoundboardPopup");
            popupObject.SetActive(false);
            popupObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 250);
            var popup = popupObject.AddComponent<SoundboardPopup>();
            popup.clipText = Child(popupObject, "ClipName").AddComponent<Text>();
            popup.previousButton = Wire(popupObject, "Previous", popup, "PreviousClip").gameObject;
            popup.nextButton = Wire(popupObject, "Next", popup, "NextClip").gameObject;
            var dot = new GameObject("PageDot", typeof(RectTransform));
            dot.GetComponent<RectTransform>().sizeDelta = new Vector2(10, 10);
            Child(dot, "ActiveIndicator");
            EngineHost.MakePrefab(dot);
            popup.pageIndicator = Child(popupObject, "Pages").AddComponent<PageIndicator>();
            popup.pageIndicator.activePagePrefab = dot;
            var tile = Child(popupObject, "ClipTile");
            tile.AddComponent<Image>();
            var handler = tile.AddComponent<SoundClipEventHandler>();
            handler.seekBar = bar;
            handler.draggableClipObject = draggable;
            handler.seekBarTracker = Child(canvas, "SeekBarTracker");
            handler.seekBarTracker.SetActive(false);
            return popup;
        }

        static SavedClipsPopup BuildSavedClips(GameObject parent)
        {
            var popupObject = Child(parent, "SavedClipsPopup");
            var popup = popupObject.AddComponent<SavedClipsPopup>();
            popup.scrollRect = popupObject.AddComponent<ScrollRect>();
            popup.soundClipButtonsContainer = Child(popupObject, "Rows").GetComponent<RectTransform>();
            var row = Child(popupObject, "SavedClipRow");
            row.SetActive(false);
            row.AddComponent<Image>();
            row.AddComponent<Button>();
            var clipButton = row.AddComponent<SavedClipButton>();
            clipButton.soundClipName = Child(row, "Name").AddComponent<Text>();
            popup.soundClipButtonTemplate = row;
            return popup;
        }

        /// <summary>The popups the code loads from Resources: rename, information, confirmation (plain and with background).</summary>
        static void RegisterPrefabs()
        {
            GameObject rename = EngineHost.NewPrefab("App/Prefabs/UI/RenamePopup");
            rename.AddComponent<RectTransform>();
            rename.AddComponent<Image>();
            var renamePopup = rename.AddComponent<RenamePopup>();
            renamePopup.popupTransform = Child(rename, "Panel").GetComponent<RectTransform>();
            renamePopup.titleText = Child(rename, "Title").AddComponent<Text>();
            renamePopup.inputField = Child(rename, "Input").AddComponent<InputField>();
            Wire(rename, "Confirm", renamePopup, "Confirm");
            Wire(rename, "Cancel", renamePopup, "Cancel");

            GameObject info = EngineHost.NewPrefab("App/Prefabs/UI/InformationPopup");
            info.AddComponent<RectTransform>();
            var infoPopup = info.AddComponent<InformationPopup>();
            infoPopup.background = info.AddComponent<Image>();
            Child(info, "Message").AddComponent<Text>();
            Wire(info, "Close", infoPopup, "Close");

            foreach (string path in new[] { "ConfirmationPopUp", "ConfirmationPopUpWithBackground" })
            {
                GameObject confirm = EngineHost.NewPrefab("App/Prefabs/UI/" + path);
                confirm.AddComponent<RectTransform>();
                var controller = confirm.AddComponent<ConfirmationPopUpController>();
                Child(confirm, "Message").AddComponent<Text>();
                Wire(confirm, "Yes", controller, "Confirm");
                Wire(confirm, "No", controller, "Close");
            }
        }

        /// <summary>Types a name into the open rename popup (after erasing its text) and confirms it.</summary>
        public static void ConfirmName(string name)
        {
            RenamePopup popup = UnityEngine.Object.FindObjectOfType<RenamePopup>();
            popup.inputField.text = "";
            EngineHost.TypeText(popup.inputField, name);
            EngineHost.Click(popup.transform.Find("Confirm").GetComponent<Button>());
            EngineHost.RunSeconds(0.2f);
        }

        /// <summary>Closes the open information popup; returns its message.</summary>
        public static string CloseInfo()
        {
            InformationPopup popup = UnityEngine.Object.FindObjectOfType<InformationPopup>();
            string message = popup.text.text;
            EngineHost.Click(popup.transform.Find("Close").GetComponent<Button>());
            EngineHost.RunSeconds(0.2f);
            return message;
        }

        /// <summary>Answers the open confirmation popup.</summary>
        public static void Answer(bool yes)
        {
            var popup = UnityEngine.Object.FindObjectOfType<ConfirmationPopUpController>();
            EngineHost.Click(popup.transform.Find(yes ? "Yes" : "No").GetComponent<Button>());
            EngineHost.RunSeconds(0.2f);
        }

        static AudioClip Effect(string name, float seconds, float hz)
        {
            var clip = AudioClip.Create(name, (int)(seconds * Rate), 1, Rate, false);
            var data = new float[clip.samples];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = 0.2f * Mathf.Sin(2 * Mathf.PI * hz * i / Rate);
            }
            clip.SetData(data, 0);
            return clip;
        }

        static int buttonCount;

        static Button Wire(GameObject parent, string name, UnityEngine.Object target, string method, object argument = null)
        {
            var go = Child(parent, name);
            // Buttons sit in a row along the bottom, clear of the seek bar and the soundboard.
            var rt = go.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(50, 30);
            rt.anchoredPosition = new Vector2(-600 + 60 * (buttonCount++ % 20), -330);
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            typeof(VoiceScene).GetField(name)?.SetValue(built, button);
            if (argument == null)
            {
                EngineHost.AddPersistentListener(button.onClick, target, method);
            }
            else
            {
                EngineHost.AddPersistentListener(button.onClick, target, method, argument);
            }
            return button;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
