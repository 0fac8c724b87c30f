/*
 * Counts tutorial views under trackerKey in the player's stat tracker, waiting until the end of
 * the first frame. It adds one view while the count is 2 or less, and clicks the play button once
 * the count passes 2. Starting from 0, the third visit raises the count to 3 and skips the
 * tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialAppearanceLimiter : MonoBehaviour
{
    public string trackerKey;
	public Button playButton;

	void Start ()
	{
        StartCoroutine(CheckTutorialViews());
	}

    IEnumerator CheckTutorialViews()
    {
		yield return new WaitForEndOfFrame ();

        JalmeDex.AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Add(trackerKey, 0);

        if (JalmeDex.AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Get(trackerKey).intValue <= 2)
        {
            JalmeDex.AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Add(trackerKey, 1);
        } 
        

        if (JalmeDex.AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Get(trackerKey).intValue > 2)
        {
			playButton.onClick.Invoke ();
        }
    }
}
