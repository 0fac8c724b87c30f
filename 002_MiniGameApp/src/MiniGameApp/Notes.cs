/*
 * UI note image that scales to full size over half a second each time it is enabled, and can be
 * grayed out on request. OnDestroy cancels a gray-out tween still attached to the object and
 * clears the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameApp
{
    public class Notes : MonoBehaviour 
    {
        Image image;
        public Color defaultColor;
        LTDescr grayOutTween;

		// Use this for initialization
        private void Awake()
        {
            image = GetComponent<Image>();
        }

        void OnEnable()
        {
            LeanTween.scale(gameObject.GetComponent<RectTransform>(), Vector3.one, 0.5f).setEase(LeanTweenType.easeInQuad);
        }
		
		public void GrayOut()
        {
            grayOutTween = LeanTween.value(gameObject, 0f, 1f, 0.1f).
                setOnUpdate(UpdateImageColor);
        }

        void UpdateImageColor(float val)
        {
            // val 0 gives white, 0.5 gives 0.75 gray, and 1 gives (0.5, 0.5, 0.5), always at full
            // opacity.
            image.color = new Color(1f - 0.5f*val, 1f - 0.5f * val, 1f - 0.5f * val, 1f);
        }

        void OnDestroy()
        {
            if(grayOutTween != null)
                grayOutTween.cancel(gameObject);
            image.sprite = null;
        }
    }
}
