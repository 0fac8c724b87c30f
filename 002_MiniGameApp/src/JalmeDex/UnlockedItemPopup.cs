using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex
{
    /// <summary>
    /// Announces an item unlocked by a level up. Player fills item and toCallOnComplete right after
    /// spawning it, and may keep it inactive until the popup before it has closed.
    /// </summary>
    public class UnlockedItemPopup : UnlockPopup
    {
        public Image itemImage;
        public Text itemNameText;

        [HideInInspector] public IItem item;

        /// <summary>
        /// Start runs after the fields were set, on the popup's first activation.
        /// </summary>
        void Start()
        {
            itemImage.sprite = item.GetPreviewSprite();
            itemNameText.text = item.GetName();
        }
    }
}
