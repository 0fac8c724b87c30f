/*
 * Shows a tab as selected or unselected. A selected tab has opaque images at its original size. An
 * unselected tab has half-transparent images and is shrunk to 90% of that size. Awake caches the
 * rect, its starting size and all child images, including inactive ones, and then applies
 * isDefaultTab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalmeDex
{
    public class TabBehaviour : MonoBehaviour
    {
        #region Data Members
        public bool isDefaultTab;
        private RectTransform rectTransform;
        private Vector2 defaultSize;
        private Image[] images;

        public static readonly Color ENABLED_COLOR = Color.white;
        public static readonly Color DISABLED_COLOR = new Color(1,1,1,0.5f);
        #endregion

        #region Methods
        void Awake()
        {
            rectTransform = this.transform as RectTransform;
            // The starting size is kept as the base, so the 90% shrink never compounds. For
            // example, 200x80 becomes 180x72 each time.
            defaultSize = rectTransform.GetSize();
            images = this.GetComponentsInChildren<Image>(true);

            isActive(isDefaultTab);
        }

        public void isActive(bool isActive)
        {
            for(int i=0; i<images.Length; i++)
            {
                // Images without a sprite keep their color. The size is changed only if at least
                // one image has a sprite.
                if(images[i].sprite != null)
                {
                    if(isActive)
                    {
                        images[i].color = ENABLED_COLOR;
                        rectTransform.SetSize(defaultSize);
                    }
                    else
                    {
                        images[i].color = DISABLED_COLOR;
                        rectTransform.SetSize(defaultSize * 0.9f);
                    }
                }
            }
        }
        #endregion
    }
}
