// Stand-in for the Unity engine: the host's side (what the engine, its scenes and asset files do in Unity).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// How a program, an example or a test does the host's part: starts a fresh engine, steps frames, registers the scene
    /// builders and the assets (prefabs) that Unity's scene and asset files would hold, and reads what the engine logged.
    /// The other parts of the stand-in add their own members in their files (input, collisions, animator states, ...).
    /// </summary>
    public static partial class EngineHost
    {
        /// <summary>The environment variable naming the persistent data folder.</summary>
        const string DataPathVariable = "PETGAME_DATA";

        /// <summary>Application.persistentDataPath.</summary>
        public static string DataPath { get; private set; } = DefaultDataPath();

        /// <summary>Every line logged through Debug since Start.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Every exception a script threw inside a message, coroutine or invoke since Start.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Whether Debug lines are also printed to the console (true by default).</summary>
        public static bool Echo { get; set; } = true;

        /// <summary>The unscaled length of one frame in seconds (1/60 by default).</summary>
        public static float FrameDelta { get; set; } = 1f / 60f;

        /// <summary>Raised at the end of Start, so the other stand-ins can clear their own recorded state.</summary>
        public static event Action Started;

        static string DefaultDataPath()
        {
            string fromEnv = Environment.GetEnvironmentVariable(DataPathVariable);
            return string.IsNullOrEmpty(fromEnv)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".petgame-data")
                : fromEnv;
        }

        static partial void ResetPhysics();
        static partial void ResetInput();
        static partial void ResetRendering();
        static partial void ResetAudio();
        static partial void ResetUI();
        static partial void InputFrameEnd();

        /// <summary>A fresh engine: no objects, time and input reset, no scenes or assets registered, the data folder
        /// set (the PETGAME_DATA setting, else ~/.petgame-data, when none is given) and its PlayerPrefs read.</summary>
        public static void Start(string dataPath = null)
        {
            Engine.Clear();
            Time.Reset();
            SceneLoader.Reset();
            Resources.Reset();
            Log.Clear();
            Exceptions.Clear();
            FrameDelta = 1f / 60f;
            DataPath = dataPath ?? DefaultDataPath();
            Directory.CreateDirectory(DataPath);
            PlayerPrefs.Load();
            Random.Reset(12345);
            ResetPhysics();
            ResetInput();
            ResetRendering();
            ResetAudio();
            ResetUI();
            Started?.Invoke();
        }

        /// <summary>Runs the given number of frames.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame(FrameDelta);
            }
        }

        /// <summary>Runs frames until the given number of seconds of unscaled time has passed.</summary>
        public static void RunSeconds(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / FrameDelta - 1e-4f);
            Step(Math.Max(frames, 1));
        }

        /// <summary>Runs frames until the condition holds; false when it still fails after maxFrames.</summary>
        public static bool StepUntil(Func<bool> condition, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Step();
            }
            return condition();
        }

        /// <summary>Registers the builder that creates a scene's objects when the game loads that scene.</summary>
        public static void RegisterScene(string name, Action build)
        {
            SceneLoader.builders[name] = build;
            if (!SceneLoader.scenes.Contains(name))
            {
                SceneLoader.scenes.Add(name);
            }
        }

        /// <summary>Loads a scene at once, as the player does with the first scene.</summary>
        public static void LoadScene(string name)
        {
            SceneLoader.Load(name);
        }

        /// <summary>Registers an asset under its Resources path. A GameObject becomes a prefab: it leaves the scene,
        /// its scripts get no messages, and Instantiate makes live copies of it.</summary>
        public static void RegisterAsset(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                MakePrefab(go);
            }
            Resources.assets[path.Trim('/')] = asset;
        }

        /// <summary>A new prefab GameObject registered under the path: objects parented under it become part of it,
        /// and scripts added to it get no messages until it is instantiated.</summary>
        public static GameObject NewPrefab(string path, string name = null)
        {
            var go = new GameObject(name ?? Path.GetFileName(path));
            RegisterAsset(path, go);
            return go;
        }

        /// <summary>Makes a GameObject tree a prefab (out of the scene) without registering it under a path.</summary>
        public static void MakePrefab(GameObject go)
        {
            foreach (Transform t in Engine.Subtree(go.transform))
            {
                t.gameObject.isAsset = true;
            }
        }

        /// <summary>Sends a message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit...) to every active object.</summary>
        public static void SendToAll(string message, object argument = null)
        {
            foreach (GameObject go in Engine.LiveObjects().Where(g => g.activeInHierarchy).ToArray())
            {
                go.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>The live objects in the scene (and kept across loads), roots and children.</summary>
        public static GameObject[] Objects
        {
            get { return Engine.LiveObjects().ToArray(); }
        }

        internal static void EndOfFrame()
        {
            InputFrameEnd();
        }
    }
}
