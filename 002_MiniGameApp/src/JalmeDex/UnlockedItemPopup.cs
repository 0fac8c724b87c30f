using UnityEngine;
using UnityEngine.UI;
using System;

namespace JalmeDex
{
    /// <summary>
    /// Announces an item unlocked by a level up. Player fills item and toCallOnComplete right after
    /// spawning it, and may keep it inactive until the popup before it has closed.
    /// </summary>
    public class UnlockedItemPopup : MonoBehaviour
    {
        public Image itemImage;
        public Text itemNameText;

        [HideInInspector] public IItem item;
        [HideInInspector] public Action toCallOnComplete;

        /// <summary>
        /// Start runs after the fields were set, on the popup's first activation.
        /// </summary>
        void Start()
        {
            itemImage.sprite = item.GetPreviewSprite();
            itemNameText.text = item.GetName();
        }

        public void Close()
        {
            LeanTween.scale(this.gameObject, Vector3.zero, 0.1f).setEase(LeanTweenType.linear).setOnComplete(OnFinishCloseAnimation);
        }

        void OnFinishCloseAnimation()
        {
            if (toCallOnComplete != null)
            {
                // Lets Player show the next queued popup.
                toCallOnComplete();
            }

            Destroy(this.gameObject);
        }
    }
}
