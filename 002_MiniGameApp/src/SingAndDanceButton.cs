/*
 * A cooldown-limited button that starts the keet's dance, stores the dance time in the player's
 * profile and saves it. Every frame it compares that time plus 180 seconds with now to show a
 * countdown or re-enable the button.
 */
using JalmeDex;
using MiniGameApp.AR;
using System;
using UnityEngine;

public class SingAndDanceButton : ARButtonFunction
{
    public const int DANCE_GOLD_REWARD = 10;
    /// <summary>
    /// The cooldown is in seconds: 180 is three minutes.
    /// </summary>
    private const int DANCE_DELAY = 180;

    protected override void Start()
    {
        base.Start();

        ARSimonSays.GetInstance().OnSimonSaysTutorial += HideButton;
        ARSimonSays.GetInstance().OnExitSimonSays += ShowButton;

    }

    /// <summary>
    /// Unlike the feed button, this override does not call base.OnButtonPressed.
    /// </summary>
    protected override void OnButtonPressed()
    {
        KeetController.GetInstance().danceBehaviour.SetActiveBehaviour();
        // The cooldown runs from this timestamp. It is saved at once, so it lasts across restarts.
        AppMain.GetAppMainInstance().player.GetProfileData().lastARDance = DateTime.Now;
        AppMain.GetAppMainInstance().SaveData();
        Debug.Log("LAstDatnce: " + AppMain.GetAppMainInstance().player.GetProfileData().lastARDance);
        if (ClothingStandManager.GetInstance().isOpen)
        {
            ClothingStandManager.GetInstance().HideClothingStands();
        }
    }


    private void Update()
    {

        DateTime nextAvailableTime = AppMain.GetAppMainInstance().player.GetProfileData().lastARDance.AddSeconds(DANCE_DELAY);

        if (nextAvailableTime < DateTime.Now)
        {
            if (timeLeftMesh != null)
            {
                timeLeftMesh.gameObject.SetActive(false);
            }
            // The button is re-enabled only while the keet is idle, so it stays as it was during
            // the dance.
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
                // The format is Minutes:Seconds with the seconds padded to two digits, so 0
                // minutes 42 seconds shows as "0:42".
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
