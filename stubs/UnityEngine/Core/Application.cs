// Stand-in for the Unity engine: Application, scene loading through the host's scene builders, and AsyncOperation.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        English = 10,
        Unknown = 42
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progressValue;

        public bool isDone
        {
            get { return done; }
        }

        public float progress
        {
            get { return done ? 1f : progressValue; }
        }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get { return EngineHost.DataPath; }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory; }
        }

        public static string streamingAssetsPath
        {
            get { return System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static string temporaryCachePath
        {
            get { return System.IO.Path.Combine(EngineHost.DataPath, "cache"); }
        }

        public static string loadedLevelName
        {
            get { return SceneLoader.current; }
        }

        public static int loadedLevel
        {
            get { return SceneLoader.IndexOf(SceneLoader.current); }
        }

        public static bool isLoadingLevel
        {
            get { return SceneLoader.pending != null; }
        }

        public static string version { get; set; } = "1.0";

        public static string bundleIdentifier { get; set; } = "com.example.petgame";

        public static string identifier
        {
            get { return bundleIdentifier; }
        }

        public static string productName { get; set; } = "PetGame";

        public static string companyName { get; set; } = "";

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
        }

        public static bool isShowingSplashScreen
        {
            get { return false; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;

        public static void LoadLevel(string name)
        {
            SceneLoader.Request(name, null);
        }

        public static void LoadLevel(int index)
        {
            SceneLoader.Request(SceneLoader.NameOf(index), null);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var operation = new AsyncOperation();
            SceneLoader.Request(name, operation);
            return operation;
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            return LoadLevelAsync(SceneLoader.NameOf(index));
        }

        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL(" + url + ")");
        }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            foreach (GameObject go in Engine.LiveObjects())
            {
                go.SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
            }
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

        internal static string NameOf(int index)
        {
            return index >= 0 && index < scenes.Count ? scenes[index] : "Scene" + index;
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
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal string sceneName;

        public string name
        {
            get { return sceneName; }
        }

        public int buildIndex
        {
            get { return SceneLoader.IndexOf(sceneName); }
        }

        public bool isLoaded
        {
            get { return sceneName == SceneLoader.current; }
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { sceneName = SceneLoader.current };
        }

        public static void LoadScene(string sceneName)
        {
            SceneLoader.Request(sceneName, null);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            SceneLoader.Request(SceneLoader.NameOf(sceneBuildIndex), null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Application.LoadLevelAsync(sceneName);
        }
    }
}
