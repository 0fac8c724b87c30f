using UnityEngine;

namespace JalmeDex
{
    /// <summary>
    /// Tutorial For Shop (all subscenes under shop are also part of this tutorial)
    /// </summary>
    public class ShopTutorial : TutorialController
    {
        public override void FinishTutorial()
        {
            base.FinishTutorial();
            AppMain appMain = AppMain.GetAppMainInstance();
            appMain.player.GetProfileData().IsStoreTutorialDone = true;
            appMain.SaveData();
        }

        /// <summary>
        /// Hides the tutorial when it has already been completed.
        /// </summary>
		void OnEnable()
		{
            // Completed shop tutorials switch themselves off each time they are enabled.
            if(AppMain.GetAppMainInstance().player.GetProfileData().IsStoreTutorialDone == true)
            {
                gameObject.SetActive(false);
            }
		}
	}
}
