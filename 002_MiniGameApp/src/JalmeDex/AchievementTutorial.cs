/*
 * Marks the achievement tutorial as done on the current profile and saves it, after the base
 * controller's own finish steps have run.
 */
using UnityEngine;

namespace JalmeDex
{
    /// <summary>
    /// Tutorial For Achievements
    /// </summary>
    public class AchievementTutorial : TutorialController
    {
        public static bool forceThisTutorial = false;
        public override void FinishTutorial()
        {
            base.FinishTutorial();
            AppMain appMain = AppMain.GetAppMainInstance();
            appMain.player.GetProfileData().IsAchievementTutorialDone = true;
            appMain.SaveData();
        }
    }
}
