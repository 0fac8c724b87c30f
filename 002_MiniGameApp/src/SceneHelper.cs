/*
 * Routes scene changes through a loading screen. ChangeSceneTo sets isLoading, logs the current
 * screen time, stores the target in levelToLoad and instantiates the loading-screen prefab. While
 * isLoading is true, later requests are ignored. The two-argument overload can bypass the loading
 * screen and load the scene directly.
 */
using System;
using UnityEngine;

public class SceneHelper
{
    public static bool isLoading = false;
    public static String levelToLoad = null;

    private static void SpawnScreen()
    {
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("App/Prefabs/UI/LoadingScreen"), Vector3.zero, Quaternion.identity);
    }

    public static void ChangeSceneTo(string sceneName, bool useLoadingScreen)
    {
        if(useLoadingScreen){
            ChangeSceneTo(sceneName);
        }
        else{
            // This direct path skips the isLoading guard and the screen-time log.
            Application.LoadLevel(sceneName);
        }
    }

    public static void ChangeSceneTo(string sceneName)
    {
        if (!isLoading)
        {
            isLoading = true;
            DoAnalytics();
            levelToLoad = sceneName;
            SpawnScreen();
        }
    }

    public static void GetScreenFaderAndChange(string sceneName)
    {
        // The screen time is logged once, by ChangeSceneTo when the fader hands over.
        ScreenFader.GetInstance().FadeAndLoad(sceneName);
    }

    private static void DoAnalytics(){
        //Log curret sceen duration before we change scene.
        SOLNONORAnalytics.SOLNONORAnalyticsClass.GetInstance().LogCurrentScreenTime();
    }
}
