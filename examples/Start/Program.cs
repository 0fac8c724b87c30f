using System;
using JalmeDex;
using UnityEngine;

namespace Examples
{
    /// <summary>The start: the app root comes up, start is pressed, and the profile selection scene lists the profiles.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // args[0], when present, goes to EngineHost.Start; with no arguments it gets null.
            EngineHost.Start(args.Length > 0 ? args[0] : null);
            Console.WriteLine("Data folder: " + Application.persistentDataPath);
            StartScenes.RegisterLoadingScreen();
            StartScenes.RegisterProfileSelectionScene();
            FrontScene front = StartScenes.BuildFirstScene();
            AppMain appMain = AppMain.GetAppMainInstance();
            Console.WriteLine("AppMain awake: player " + appMain.player.name + ", item loader " + (appMain.itemLoader != null));
            EngineHost.Step(2);
            Console.WriteLine("Pressing start on the title screen.");
            // Exit code 1 reports that the profile selection scene was not reached; 0 means the
            // saved profiles were listed.
            if (!StartScenes.StartToProfileSelection(front))
            {
                Console.WriteLine("The profile selection scene was not reached.");
                return 1;
            }
            Console.WriteLine("Loading screen gone: " + (UnityEngine.Object.FindObjectOfType<LoadingScreen>() == null));
            var profiles = ProfileSaverLoader.GetProfileList();
            Console.WriteLine("Scene: " + Application.loadedLevelName + ", saved profiles: " + profiles.Count);
            foreach (ProfileData profile in profiles)
            {
                Console.WriteLine("  " + profile.profileNumber + ": " + profile.profileName);
            }
            return 0;
        }
    }
}
