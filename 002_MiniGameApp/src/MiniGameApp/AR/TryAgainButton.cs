/*
 * A button that restarts Simon Says through SetupGame. It is hidden at start, on setup and on
 * exit, and shown when a game ends.
 */
using UnityEngine;

namespace MiniGameApp.AR
{
    public class TryAgainButton : ARButtonFunction
    {

        protected override void Start()
        {
            base.Start();

            ARSimonSays.GetInstance().OnSetupSimonSays += HideButton;
            ARSimonSays.GetInstance().OnExitSimonSays += HideButton;
            ARSimonSays.GetInstance().OnEndSimonSays += ShowButton;
            HideButton();
        }

        protected override void OnButtonPressed()
        {

            base.OnButtonPressed();
            ARSimonSays.GetInstance().SetupGame();

        }
        /// <summary>
        /// This override has an empty body, so behaviour changes passed here do nothing to this
        /// button.
        /// </summary>
        protected override void SetButtonActive(BaseKeetBehaviour behaviour)
        {
            
        }
    }
}
