/*
 * Marks the pet care tutorial as done on the current profile and saves it once the base controller
 * has finished the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using JalmeDex;
using UnityEngine.SceneManagement;

namespace JalmeDex
{
    /// <summary>
    /// Tutorial For Pet Care Scene
    /// </summary>
    public class PetCareTutorial : TutorialController
    {
        public static bool forceThisTutorial = false;
        public override void FinishTutorial()
        {
            base.FinishTutorial();
            AppMain appMain = AppMain.GetAppMainInstance();
            appMain.player.GetProfileData().IsPetCareTutorialDone = true;
            appMain.SaveData();
        }
    }
}
