/*
 * Base for pet-care items: Start caches the pet, the nearest ancestor Canvas and a start time, and
 * DestroyMe removes the object, notifies its popup and logs usage time.
 */
namespace JalmeDex
{
    using UnityEngine;

    public class UsablePetCareObject : MonoBehaviour
    {
        protected Pet pet;
        protected Canvas canvas;
        protected RectTransform canvasTransform;
        protected float startTime;

        public ShelvedPetCarePopup popup { get; set; }

        protected virtual void Start()
        {
            pet = Pet.GetInstance();
            canvas = this.GetComponentInAncestors<Canvas>();
            if (canvas != null)
            {
                canvasTransform = canvas.transform as RectTransform;
            }

            startTime = Time.time;
        }

        public virtual void DestroyMe()
        {
            Destroy(this.gameObject);
            // popup is read here, so it must be assigned before DestroyMe runs.
            popup.OnDespawnItem(this);

            SendAnalytics();
        }

        protected virtual void SendAnalytics()
        {
            // log tool usage
            var time = Time.time - startTime;
            // Uses of one second or less are not logged; e.g. 2.6 s is sent as 3.
            if (time > 1.0f)
            {
                SOLNONORAnalytics.SOLNONORAnalyticsClass.GetInstance().LogItemUsage(GetComponent<UsableItem>().itemID, Mathf.RoundToInt(time));
            }
        }
    }
}
