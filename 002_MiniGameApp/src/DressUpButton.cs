/*
 * A button that opens the clothing stands if they are closed. It is hidden when the Simon Says
 * tutorial opens and shown again when Simon Says exits.
 */
using MiniGameApp.AR;

public class DressUpButton : ARButtonFunction
{
    protected override void Start()
    {
        base.Start();
        ARSimonSays.GetInstance().OnSimonSaysTutorial += HideButton;
        ARSimonSays.GetInstance().OnExitSimonSays += ShowButton;

    }

    protected override void OnButtonPressed()
    {
        base.OnButtonPressed();
        // The isOpen check keeps a second press from reopening stands that are already showing.
        if (!ClothingStandManager.GetInstance().isOpen)
        {
            ClothingStandManager.GetInstance().ShowClothingStands();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        ARSimonSays.GetInstance().OnSimonSaysTutorial -= HideButton;
        ARSimonSays.GetInstance().OnExitSimonSays -= ShowButton;
    }
}
