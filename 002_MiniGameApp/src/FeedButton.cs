/*
 * A cooldown-limited button that spawns food, stores the feed time in the player's profile and
 * saves it. Every frame it compares that time plus 180 seconds with now to show a countdown or
 * re-enable the button.
 */
using JalmeDex;
using MiniGameApp.AR;
using System;
using UnityEngine;

public class FeedButton : ARButtonFunction
{
    public const int FEED_GOLD_REWARD = 10;
    /// <summary>
    /// The cooldown is in seconds: 180 is three minutes.
    /// </summary>
    private const int FEED_DELAY = 180;

    protected override void Start()
    {
        base.Start();
        ARSimonSays.GetInstance().OnSimonSaysTutorial += HideButton;
        ARSimonSays.GetInstance().OnExitSimonSays += ShowButton;

    }

    protected override void OnButtonPressed()
    {
        base.OnButtonPressed();

        ARGameController.GetInstance().SpawnFood();
        // The cooldown runs from this timestamp. It is saved at once, so it lasts across restarts.
        AppMain.GetAppMainInstance().player.GetProfileData().lastARFeed = DateTime.Now;
        AppMain.GetAppMainInstance().SaveData();
        AudioManager.PlayOneShot("AR_feed",1);
        if (ClothingStandManager.GetInstance().isOpen)
        {
            ClothingStandManager.GetInstance().HideClothingStands();
        }
    }

    private void Update()
    {

        DateTime nextAvailableTime = AppMain.GetAppMainInstance().player.GetProfileData().lastARFeed.AddSeconds(FEED_DELAY);

        if (nextAvailableTime < DateTime.Now)
        {
            if (timeLeftMesh != null)
            {
                timeLeftMesh.gameObject.SetActive(false);
            }
            // The button is re-enabled only while the keet is idle. Otherwise it keeps whatever
            // state it had.
            if (KeetController.GetInstance().activeBehaviour is IdleBehaviour)
            {
                EnableButton();
            }
        }
        else
        {
            if (timeLeftMesh != null)
            {
                timeLeftMesh.gameObject.SetActive(true);
                TimeSpan timeLeft = nextAvailableTime - DateTime.Now;
                // The format is Minutes:Seconds with the seconds padded to two digits, so 2
                // minutes 5 seconds shows as "2:05".
                timeLeftMesh.text = timeLeft.Minutes + ":" + timeLeft.Seconds.ToString("00");
            }
            DisableButton();
        }

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        ARSimonSays.GetInstance().OnSimonSaysTutorial -= HideButton;
        ARSimonSays.GetInstance().OnExitSimonSays -= ShowButton;
    }
}
