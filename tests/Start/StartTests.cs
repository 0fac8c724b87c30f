/*
 * Runs the game's first scene through the loading scene to profile selection. Two frames let the
 * first scene create the AppMain instance before the transition is requested; afterwards no
 * loading screen may remain, and the log must show that the loading scene was visited.
 */
using Examples;
using JalmeDex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests : EngineTest
    {
        [Fact]
        public void StartReachesProfileSelectionWithTheSavedProfiles()
        {
            StartScenes.RegisterLoadingScreen();
            StartScenes.RegisterProfileSelectionScene();
            FrontScene front = StartScenes.BuildFirstScene();
            EngineHost.Step(2);
            Assert.NotNull(AppMain.GetAppMainInstance());

            Assert.True(StartScenes.StartToProfileSelection(front));

            Assert.Equal("ProfileSelectionScene", Application.loadedLevelName);
            Assert.NotNull(ProfileSelectionManager.GetInstance());
            Assert.Null(Object.FindObjectOfType<LoadingScreen>());
            Assert.Contains("Loaded scene \"LoadingScene\"", EngineHost.Log);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
