/*
 * Plays the click sound, then logs an analytics event saying that the tutorial named by
 * tutorialType was opened.
 */
using UnityEngine;
using JalmeDex;


public class HelpAnalyticsButton : BaseButton {
    public string tutorialType;

    protected override void OnClick() 
	{
        base.OnClick();
        SOLNONORAnalytics.SOLNONORAnalyticsClass.GetInstance().LogTutorialOpened(tutorialType);
	}
}
