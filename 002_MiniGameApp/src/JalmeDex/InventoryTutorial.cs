/*
 * Marks the inventory tutorial as done on the current profile and saves it, after the base
 * controller's own finish steps have run.
 */
using UnityEngine;

namespace JalmeDex
{
    /// <summary>
    /// Tutorial For Inventory
    /// </summary>
    public class InventoryTutorial : TutorialController
    {
        public static bool forceThisTutorial = false;
        public override void FinishTutorial()
        {
            base.FinishTutorial();
            AppMain appMain = AppMain.GetAppMainInstance();
            appMain.player.GetProfileData().IsInventoryTutorialDone = true;
            appMain.SaveData();
        }
    }
}
