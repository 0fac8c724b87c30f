/*
 * Forces all three pet care tutorials to show, switches to the pet care scene and logs the
 * tutorial opening for analytics.
 */
using UnityEngine;
using JalmeDex;


namespace JalmeDex
{
    public class HelpButton : BaseButton {
        protected override void OnClick() 
    	{
            base.OnClick();
            // These static flags survive the scene change, so they are set before it happens.
            PetCareTutorial.forceThisTutorial = true;
            AchievementTutorial.forceThisTutorial = true;
            InventoryTutorial.forceThisTutorial = true;
            SceneHelper.ChangeSceneTo("PetCareScene");
            SOLNONORAnalytics.SOLNONORAnalyticsClass.GetInstance().LogTutorialOpened("PetCare");
    	}
    }
}
