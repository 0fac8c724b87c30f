/*
 * Scene-wide UI coordinator, reached through a static instance set in Awake. Start records the
 * default positions of the main camera and of the profile and needs panels, and collects every
 * PetCarePopup child. The camera and panel methods tween between those defaults and the windowed
 * or popup values set in the Inspector, using LeanTween, and cancel any tweens on the same object
 * first. Panel changes also show a cover that blocks input for the length of the transition. The
 * class also holds UI and tutorial flags, highlights need indicators and closes popups.
 */
using UnityEngine;

namespace JalmeDex
{
	public class MainUIManager : MonoBehaviour 
	{
        /// <summary>
        /// Flags read by other code. They change only through OpenUI/CloseUI and
        /// OpenTutorialUI/CloseTutorialUI, or through a subclass.
        /// </summary>
        public bool isUIActive { get; protected set; }
        public bool isTutorialActive { get; protected set; }

		/// <summary>
		/// Shared length and easing for every camera and panel tween. The length matches
		/// OpenTransitionCover's default.
		/// </summary>
		public const float TRANSITION_DURATION = 0.5f;
		public const LeanTweenType TRANSITION_TWEEN_TYPE = LeanTweenType.easeOutQuad;

		public GameObject interactableCover;

        public GameObject dropdownUIGroup;

        public RectTransform profileUI;
		public Vector3 profileUIPopupPosition;
		private Vector3 defaultProfileUIPosition;

		public RectTransform needsUI;
		public Vector3 needsUIPopupPosition;
		private Vector3 defaultNeedsUIPosition;
        public NeedIndicatorUI[] needIndicators;

		private Camera cam;

		public Vector3 windowedCameraPosition;
		private Vector3 defaultCameraPosition;

		public float windowedCameraSize;
		private float defaultCameraSize;

		private PetCarePopup[] popups;

		private int interactableCoverAnimationUniqueID;

        /// <summary>
        /// Result of the last ClosePopups call. It is true unless the popup named after the clicked
        /// shelf was already open.
        /// </summary>
        private bool animateOpenShelf = false;
        public bool AnimateOpenShelf 
        {
            get 
            {
                return animateOpenShelf;
            }
        }

        private static MainUIManager __instance;
        public static MainUIManager GetInstance()
        {
            return __instance;
        }

        private void Awake()
        {
            // A later instance replaces an earlier one as the static instance.
            __instance = this;
        }

		private void Start()
		{
			// Defaults are read once here. Anything that moves the camera or panels before Start
			// changes what gets recorded as the default.
			cam = Camera.main;
			defaultCameraPosition = cam.transform.position;
			defaultCameraSize = cam.orthographicSize;

			defaultProfileUIPosition = profileUI.anchoredPosition3D;
			defaultNeedsUIPosition = needsUI.anchoredPosition3D;

			// Passing true also finds popups whose objects are inactive.
			popups = GetComponentsInChildren<PetCarePopup>(true);
		}

		public void MoveCameraToWindowMode()
		{
			// Cancelling first stops an earlier transition from competing with this one. The size
			// tween starts from the current size, so reversing halfway stays smooth.
			LeanTween.cancel(cam.gameObject);

			LeanTween.move(cam.gameObject, windowedCameraPosition, TRANSITION_DURATION).setEase(TRANSITION_TWEEN_TYPE);
			// The orthographic size is tweened as a plain value and written back on each update.
			LeanTween.value(cam.gameObject, cam.orthographicSize, windowedCameraSize, TRANSITION_DURATION).setEase(TRANSITION_TWEEN_TYPE).setOnUpdate(delegate(float f) {
				cam.orthographicSize = f;
			});
		}

		public void MoveCameraToDefaultMode() 
		{
			LeanTween.cancel(cam.gameObject);

			LeanTween.move(cam.gameObject, defaultCameraPosition, TRANSITION_DURATION).setEase(TRANSITION_TWEEN_TYPE);
			LeanTween.value(cam.gameObject, cam.orthographicSize, defaultCameraSize, TRANSITION_DURATION).setEase(TRANSITION_TWEEN_TYPE).setOnUpdate(delegate(float f) {
				cam.orthographicSize = f;
			});
		}

        public void SetActiveNeed(NeedType type)
        {
            // ALL shows every indicator at full look. Any other type keeps only the matching
            // indicator at full look and dims the rest. Example: HUNGER leaves hunger at alpha 1
            // and full size, while fun and hygiene drop to alpha 0.5 and 90% size.
            if (type == NeedType.ALL)
            {
                for (int i = 0 ; i < needIndicators.Length ; i++)
                {
                    needIndicators[i].SetActive(true);
                }
            }
            else
            {
                for (int i = 0 ; i < needIndicators.Length ; i++)
                {
                    needIndicators[i].SetActive(needIndicators[i].needType == type);
                }
            }
        }

		public bool IsPopupOpen()
		{
			// Returns true on the first open popup found, and false if none are open.
			for (int i = 0; i < popups.Length; i++) 
			{
				if (popups[i].isOpen) 
				{
					return true;
				}
			}

			return false;
		}

        public void ClosePopups(string clickedShelfName)
        {
            // Starts as true and is cleared if the clicked shelf's popup was already open. That
            // popup stays open while every other open popup closes. Example: with A and B open,
            // clicking B closes A and leaves the flag false; clicking C closes both and leaves it
            // true.
            animateOpenShelf = true;
            for (int o = 0; o < popups.Length; o++) 
            {
                if (popups[o].isOpen) 
                {
                    if(popups[o].transform.name == clickedShelfName)
                    {
                        animateOpenShelf = false;
                    }
                    else
                    {
                        popups[o].ClosePopup();
                    }
                }
            }
        }


        public void SetToDefaultUI() 
		{
            // The dropdown group and profile panel are shown before tweening back, because
            // SetToPopupUI hides the profile panel when its slide ends.
            dropdownUIGroup.SetActive(true);
			profileUI.gameObject.SetActive(true);

			// Cancelling also drops any pending hide from SetToPopupUI's completion callback, so
			// the profile panel stays visible after coming back.
			LeanTween.cancel(needsUI.gameObject);
			LeanTween.cancel(profileUI.gameObject);
			
			LeanTween.move(profileUI, defaultProfileUIPosition, TRANSITION_DURATION).setEase(TRANSITION_TWEEN_TYPE);
			LeanTween.move(needsUI, defaultNeedsUIPosition, TRANSITION_DURATION).setEase(TRANSITION_TWEEN_TYPE);

			OpenTransitionCover(TRANSITION_DURATION);
		}

		public void SetToPopupUI() 
		{
            dropdownUIGroup.SetActive(false);
			LeanTween.cancel(profileUI.gameObject);
			LeanTween.cancel(needsUI.gameObject);
			
			// The profile panel is deactivated only after its slide out finishes.
			LeanTween.move(profileUI, profileUIPopupPosition, TRANSITION_DURATION).setEase(TRANSITION_TWEEN_TYPE).setOnComplete(delegate() { profileUI.gameObject.SetActive(false); });
			LeanTween.move(needsUI, needsUIPopupPosition, TRANSITION_DURATION).setEase(TRANSITION_TWEEN_TYPE);

			OpenTransitionCover(TRANSITION_DURATION);
		}

		public void OpenTransitionCover(float duration = 0.5f)
		{
			interactableCover.SetActive(true);

			// Cancelling the tweens on this object first makes repeated calls restart the timer
			// instead of stacking. The cover hides duration seconds after the last call.
			LeanTween.cancel(gameObject);
			LeanTween.delayedCall(gameObject, duration, delegate() { interactableCover.SetActive(false); });
		}

        public void OpenUI()
        {
            isUIActive = true;
        }

        public void CloseUI()
        {
            isUIActive = false;
        }

        public void OpenTutorialUI()
        {
            isTutorialActive = true;
        }

        public void CloseTutorialUI()
        {
            isTutorialActive = false;
        }
	}
}
