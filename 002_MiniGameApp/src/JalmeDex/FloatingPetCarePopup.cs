using UnityEngine;

namespace JalmeDex
{
    /// <summary>
    /// Popup that floats over the scene instead of sliding in on a shelf: it scales up from nothing
    /// when opened and back down when closed.
    /// </summary>
    public class FloatingPetCarePopup : PetCarePopup
    {
        #region Data Members
        public const float SCALE_DURATION = 0.25f;
        #endregion

        #region Methods
        public override void OpenPopup()
        {
            base.OpenPopup();

            LeanTween.cancel(gameObject);
            transform.localScale = Vector3.zero;
            LeanTween.scale(gameObject, Vector3.one, SCALE_DURATION).setEase(LeanTweenType.easeOutBack);
        }

        /// <summary>
        /// The scene UI returns at once; the popup stays open (isOpen) until it has shrunk away.
        /// </summary>
        public override void ClosePopup()
        {
            DisableUI();

            LeanTween.cancel(gameObject);
            LeanTween.scale(gameObject, Vector3.zero, SCALE_DURATION).setEase(LeanTweenType.easeInQuad).setOnComplete(base.ClosePopup);
        }
        #endregion
    }
}
