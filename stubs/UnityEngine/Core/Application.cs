// Stand-in for the Unity engine: Application, scene loading through the host's scene builders, and AsyncOperation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progressValue;

        public float progress
        {
            get { return done ? 1f : progressValue; }
        }

        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get { return EngineHost.DataPath; }
        }

        public static string loadedLevelName
        {
            get { return SceneLoader.current; }
        }

        /// <summary>
        /// This is a fixed default that code here can also set. Unity's version is read-only and
        /// comes from the player settings.
        /// </summary>
        public static string version { get; set; } = "1.0";

        public static string bundleIdentifier { get; set; } = "com.example.petgame";

        /// <summary>
        /// It reports Android unless something sets it. Unity's platform is read-only and names the
        /// platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isShowingSplashScreen
        {
            get { return false; }
        }

        public static void LoadLevel(string name)
        {
            SceneLoader.Request(name, null);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var operation = new AsyncOperation();
            SceneLoader.Request(name, operation);
            return operation;
        }

        public static void OpenURL(string url)
        {
            // It only logs the address, while Unity hands the URL to the system to open.
            Debug.Log("Application.OpenURL(" + url + ")");
        }
    }

    internal static class SceneLoader
    {
        internal static readonly List<string> scenes = new List<string>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string current = "";
        internal static string pending;
        internal static AsyncOperation pendingOperation;

        internal static void Reset()
        {
            scenes.Clear();
            builders.Clear();
            current = "";
            pending = null;
            pendingOperation = null;
        }

        internal static int IndexOf(string name)
        {
            return scenes.IndexOf(name);
        }

        internal static void Request(string name, AsyncOperation operation)
        {
            pending = name;
            pendingOperation = operation;
            if (operation != null)
            {
                operation.progressValue = 0.9f;
            }
        }

        internal static void RunPendingLoad()
        {
            if (pending == null || (pendingOperation != null && !pendingOperation.allowSceneActivation))
            {
                return;
            }
            string name = pending;
            AsyncOperation operation = pendingOperation;
            pending = null;
            pendingOperation = null;
            Load(name);
            if (operation != null)
            {
                operation.done = true;
            }
        }

        internal static void Load(string name)
        {
            foreach (GameObject go in Engine.LiveObjects().Where(g => g.transform.parent == null && !g.keptOnLoad).ToArray())
            {
                Engine.DestroyNow(go);
            }
            current = name;
            // A scene name that was never registered still loads and is added here, so its index
            // is its place in load order. Unity refuses a scene that is not in the build settings.
            if (!scenes.Contains(name))
            {
                scenes.Add(name);
            }
            Time.LevelLoaded();
            Debug.Log("Loaded scene \"" + name + "\"");
            if (builders.TryGetValue(name, out Action build))
            {
                build();
            }
            int index = IndexOf(name);
            foreach (GameObject go in Engine.LiveObjects().Where(g => g.activeInHierarchy).ToArray())
            {
                go.SendMessage("OnLevelWasLoaded", index, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Unity's scene manager: the pet care tutorial imports its namespace and calls nothing in it.</summary>
    public static class SceneManager
    {
    }
}
