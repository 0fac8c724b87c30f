/*
 * Once the game controller's Timer falls under 10, starts two looping LeanTween animations on this
 * UI element. One jitters the element's anchored position randomly within displacementRadius of
 * its starting point. The other pulses the image colour between white and red. _isShaking ensures
 * both are started only once. Start must have stored the base position before this happens.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameApp.Turtle
{
    public class TimerShake : MonoBehaviour
    {
        bool _isShaking;
        public float displacementRadius;

        Image _image;
        #region Shake
        private float xPos;
        private float yPos;

        // Use this for initialization
        void Start()
        {
            // The base position is stored once, so each jitter frame offsets from it rather than
            // from the last jittered spot, and the element doesn't drift.
            xPos = ((RectTransform)transform).anchoredPosition.x;
            yPos = ((RectTransform)transform).anchoredPosition.y;
            _image = GetComponent<Image>();
        }

        // Update is called once per frame
        void Update()
        {
            if (TurtleGameController.instance.Timer < 10 && !_isShaking)
            {
                _isShaking = true;
                // The tweened value is unused; the tween only supplies a per-frame callback,
                // restarting every second.
                LeanTween.value(gameObject,
                                0, 1, 1).
                setOnUpdate((float val) =>
                {
                    ((RectTransform)transform).anchoredPosition =
                        new Vector3(xPos + Random.Range(-displacementRadius, displacementRadius),
                                    yPos + Random.Range(-displacementRadius, displacementRadius),
                                    0);
                }).setLoopClamp();

                LeanTween.value(gameObject,
                                0, 1, 0.5f).
                setOnUpdate((float val) =>
                {
                    // A val of 0 gives white (1,1,1) and 1 gives red (1,0,0); the ping-pong swings
                    // between them every half second.
                    _image.color = new Color(1, 1 - val, 1 - val);
                }).setLoopPingPong();
            }
        }
        #endregion
    }

}
