using UnityEngine;

namespace JalmeDex
{
    /// <summary>
    /// Base for the pet-care scene's popups, which sit under the MainUIManager. Opening one puts the
    /// scene into popup mode (the UI flag is set, the profile and needs panels move aside and the
    /// camera goes to its windowed view); DisableUI puts it back.
    /// </summary>
    public class PetCarePopup : Popup
    {
        #region Data Members
        /// <summary>
        /// Fetched on each use, so it is there even before this popup's first Awake; closed popups
        /// are inactive until opened.
        /// </summary>
        protected MainUIManager mainUIManager
        {
            get
            {
                return MainUIManager.GetInstance();
            }
        }
        #endregion

        #region Methods
        public override void OpenPopup()
        {
            base.OpenPopup();

            mainUIManager.OpenUI();
            mainUIManager.SetToPopupUI();
            mainUIManager.MoveCameraToWindowMode();
        }

        /// <summary>
        /// Returns the scene to its default UI and camera; subclasses call this when they start
        /// closing, before their own close animation ends.
        /// </summary>
        protected void DisableUI()
        {
            mainUIManager.CloseUI();
            mainUIManager.SetToDefaultUI();
            mainUIManager.MoveCameraToDefaultMode();
        }
        #endregion
    }
}
