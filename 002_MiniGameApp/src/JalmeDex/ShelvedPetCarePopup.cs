/*
 * A pet-care popup with a back button and a shelf, both of which slide in from set offsets and
 * slide back out. Awake records each rect's resting anchored position as the target for opening.
 * If another popup is open, OpenPopup closes the other popups and, only when AnimateOpenShelf is
 * set, runs the open animations half a second later. ClosePopup starts the slide-out, removes
 * every spawned usable item and accessory in the scene, and delays the base close by the same half
 * second as the tweens.
 */
using UnityEngine;

namespace JalmeDex
{
    public class ShelvedPetCarePopup : PetCarePopup
    {
        #region Data Members
        public RectTransform backButtonRect;
        protected Vector3 defaultBackButtonPosition;

        public RectTransform shelfRect;
        protected Vector3 defaultShelfPosition;

        /// <summary>
        /// Off-screen starting positions, in anchored coordinates, that both rects jump to before
        /// sliding in and return to when closing.
        /// </summary>
        public Vector3 preTransitionBackButtonPosition = new Vector3(12, -87, 0);
        public Vector3 preTransitionShelfRectPosition = new Vector3(304, 0, 0);
        #endregion

        #region Methods
        protected override void Awake()
        {
            base.Awake();

            // Both rects are optional. The resting positions are stored only for rects that are
            // set, and the transitions skip null rects.
            if(shelfRect != null)
                defaultShelfPosition = shelfRect.anchoredPosition3D;
            if(backButtonRect != null)
                defaultBackButtonPosition = backButtonRect.anchoredPosition3D;
        }

        /// <summary>
        /// Gives each spawned item a reference back to this popup.
        /// </summary>
        public virtual void OnSpawnItem(UsablePetCareObject item)
        {
            item.popup = this;
        }

        /// <summary>
        /// The shelf on this popup is rebuilt, so a food whose last piece was eaten leaves it and
        /// the other counts are shown as saved.
        /// </summary>
        public virtual void OnDespawnItem(UsablePetCareObject item)
        {
            // Does nothing unless an ItemContainerManager sits on the same object.
            ItemContainerManager shelf = GetComponent<ItemContainerManager>();
            if(shelf != null)
                shelf.UpdateItemDisplay();
        }

        public override void OpenPopup()
        {
			// When another popup is open and AnimateOpenShelf is false, this method closes the
			// others but does not open this popup itself.
			if(mainUIManager.IsPopupOpen())
			{
				mainUIManager.ClosePopups(transform.name);

                if(MainUIManager.GetInstance().AnimateOpenShelf)
				    LeanTween.delayedCall(0.5f, OpenPopupAnimations);
			}
			else
			{
            	OpenPopupAnimations();
			}
        }

        protected virtual void OpenPopupAnimations()
        {
            base.OpenPopup();

            OnOpenTransition(backButtonRect, preTransitionBackButtonPosition, defaultBackButtonPosition);
            OpenShelf();
        }

        public override void ClosePopup()
        {
            //Sequence for closing
            LeanTween.delayedCall(0.5f, base.ClosePopup);
            // The base close is delayed 0.5 seconds so the 0.5-second slide-out tweens started
            // below can play first.
            DisableUI();
            CleanUpAllUsableItems();

            OnCloseTransition(backButtonRect, preTransitionBackButtonPosition);
            CloseShelf();
        }

        protected void CleanUpAllUsableItems()
        {
            // Every UsableItem in the scene is removed. Those with a UsablePetCareObject are
            // removed through DestroyMe, and the rest have their GameObject destroyed directly.
            var usableItems = FindObjectsOfType<UsableItem>();
            for(int i=0; i<usableItems.Length; i++)
            {
                var usablePetCareObject = usableItems[i].GetComponent<UsablePetCareObject>();
                if(usablePetCareObject != null)
                    usablePetCareObject.DestroyMe();
                else
                    Destroy(usableItems[i].gameObject);
            }

            var accessories = FindObjectsOfType<AccessoryEquip>();
            for(int i=0; i<accessories.Length; i++)
            {
                accessories[i].DestroyMe();
            }
        }

        protected void OpenShelf()
        {
            OnOpenTransition(shelfRect, preTransitionShelfRectPosition, defaultShelfPosition);
        }

        protected void CloseShelf()
        {
            OnCloseTransition(shelfRect, preTransitionShelfRectPosition);
        }

        protected void OnOpenTransition(RectTransform rect, Vector3 preTransitionPosition, Vector3 postTransitionPosition)
        {
            if(rect != null)
            {
                // The rect is made active before it is positioned, so it can be shown even if an
                // earlier close left it inactive.
                if(!rect.gameObject.activeSelf)
                    rect.gameObject.SetActive(true);

                // The rect jumps to the off-screen start before tweening, so each open slides in
                // from the same spot wherever the last close stopped.
                rect.anchoredPosition3D = preTransitionPosition;
                LeanTween.move(rect, postTransitionPosition, 0.5f).setEase(LeanTweenType.easeInOutQuad);
            }
        }

        protected void OnCloseTransition(RectTransform rect, Vector3 preTransitionPosition, bool disableOnComplete = false)
        {
            if(rect != null)
            {
                var moveTween = LeanTween.move(rect, preTransitionPosition, 0.5f).setEase(LeanTweenType.easeInOutQuad);
                // Callers in this class leave disableOnComplete false, so the rects stay active
                // after closing.
                if(disableOnComplete)
                    moveTween.setOnComplete(() => {rect.gameObject.SetActive(false);});
            }
        }
        #endregion
    }
}
