/*
 * Animates the tutorial pointer that demonstrates a swipe, with the first instance registered as
 * shared. Each SwipeTo call resets the pointer to the centre, invisible and enlarged. It then
 * fades the pointer in, shrinks it to normal size and slides it half a screen in the given
 * direction, resetting it when the move completes. BirdGameController calls SwipeTo while showing
 * the sequence in early rounds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameApp
{
    public class SwipeTutorialController : MonoBehaviour 
    {
        public static SwipeTutorialController instance;
        RectTransform _rectTransform;
        Image _image;

        void Start()
        {
            if (instance == null)
                instance = this;
            _rectTransform = GetComponent<RectTransform>();
            _image = GetComponent<Image>();
            ResetPointer();
        }

        void ResetPointer()
        {
            _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 0f);
            _rectTransform.anchoredPosition = Vector3.zero;
            // The 1.5 scale is the starting size that SwipeTo shrinks to 1 over 0.2 s.
            _rectTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        }

        public void SwipeTo(DirectionType direction)
        {
            ResetPointer();
            // Color alpha is read on a 0 to 1 scale, so the pointer fades in over the half second.
            LeanTween.value(gameObject, 0f, 1f, 0.5f).
                setOnUpdate((float val) =>
                {
                    _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, val);
                }).
                setEase(LeanTweenType.easeOutQuad);
            LeanTween.scale(_rectTransform, new Vector3(1f, 1f,1f), 0.2f).
                setEase(LeanTweenType.easeOutQuad);
            // DirectionType.none matches no case, so the pointer only fades in and shrinks in
            // place.
            switch (direction)
            {
                case (DirectionType.up):
                    // The 0.19 s delay lets the shrink nearly finish before the move starts.
                    // Screen.height / 2 is integer division, so 1081 gives 540.
                    LeanTween.move(_rectTransform, new Vector3(0f, Screen.height /2, 0), 0.7f).setDelay(0.19f).setOnComplete(ResetPointer);
                    break;
                case (DirectionType.down):
                    LeanTween.move(_rectTransform, new Vector3(0f, -Screen.height /2,0), 0.7f).setDelay(0.19f).setOnComplete(ResetPointer);
                    break;
                case (DirectionType.left):
                    LeanTween.move(_rectTransform, new Vector3(-Screen.width /2, 0,0), 0.7f).setDelay(0.19f).setOnComplete(ResetPointer);
                    break;
                case (DirectionType.right):
                    LeanTween.move(_rectTransform, new Vector3(Screen.width/2, 0,0), 0.7f).setDelay(0.19f).setOnComplete(ResetPointer);
                    break;
            }
        }
    }
}
