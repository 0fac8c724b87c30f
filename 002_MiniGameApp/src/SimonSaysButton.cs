/*
 * Starts Simon Says, but only when the keet is idle. It is hidden during the tutorial and shown
 * again on exit.
 */
using MiniGameApp.AR;

public class SimonSaysButton : ARButtonFunction
{
    protected override void Start()
    {
        base.Start();

        ARSimonSays.GetInstance().OnSimonSaysTutorial += HideButton;
        ARSimonSays.GetInstance().OnExitSimonSays += ShowButton;

    }

    protected override void OnButtonPressed()
    {
        // A press while the keet is in any other behaviour is ignored, including the base press
        // handling.
        if (KeetController.GetInstance().activeBehaviour is IdleBehaviour)
        {
            base.OnButtonPressed();
            KeetController.GetInstance().GetComponent<SimonSaysBehaviour>().SetActiveBehaviour();
            
            // The steps run in order: the keet's Simon Says behaviour is activated first, then the
            // tutorial opens, the UI switches, and any open clothing stands are hidden.
            ARSimonSays.GetInstance().GetComponent<ARSimonSays>().OpenTutorial();
            ARUIControl.GetInstance().ChangeUITo(ARUIControl.UIMode.SimonSaysTutorial);
            if (ClothingStandManager.GetInstance().isOpen)
            {
                ClothingStandManager.GetInstance().HideClothingStands();
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        ARSimonSays.GetInstance().OnSimonSaysTutorial -= HideButton;
        ARSimonSays.GetInstance().OnExitSimonSays -= ShowButton;
    }
}
