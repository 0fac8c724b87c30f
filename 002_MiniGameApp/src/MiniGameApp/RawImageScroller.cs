using UnityEngine;
using UnityEngine.UI;

namespace MiniGameApp
{
    public class RawImageScroller : MonoBehaviour
    {
        #region Data Members
        private RawImage _rawImage;
        private Rect _rect;

        public float scrollTime = 1.0f;
        #endregion

        #region Methods
        void OnEnable() 
        {
            _rawImage = GetComponent<RawImage>();
            _rect = _rawImage.uvRect;

            // The UV offset goes from 0 to 1 and restarts, so the texture scrolls diagonally in a
            // seamless loop every scrollTime seconds.
            LeanTween.value(gameObject, 0, 1, scrollTime).setOnUpdate((float val) => 
            {
                _rect.x = val;
                _rect.y = -val;
                _rawImage.uvRect = _rect;
            }).setLoopClamp();
        }

        // The looping scroll is started again by OnEnable, so it stops while the object is off.
        void OnDisable()
        {
            LeanTween.cancel(gameObject);
        }
        #endregion
    }
}
