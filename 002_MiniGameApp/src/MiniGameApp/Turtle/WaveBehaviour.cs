/*
 * Animates a wave sprite with LeanTween. Start launches two looping tweens after startDelay: one
 * moves the sprite along its own up axis by distance, and one runs 0 to 1 over duration. The
 * second drives alpha through alphaFade and scale by BehaviourType. OnPause pauses or resumes
 * every LeanTween tween in the scene, not just these two.
 */
using UnityEngine;

namespace MiniGameApp.Turtle
{
    public class WaveBehaviour : MonoBehaviour
    {
        #region Enums
        /// <summary>
        /// Chooses how scale changes over each loop; alpha fades the same way for all three.
        /// </summary>
        public enum BehaviourType
        {
            EndWaves,
            StartWaves,
			StartWaves2
        }
        #endregion

        #region Fields
        public BehaviourType _behaviour;
        public AnimationCurve easing;
        public float duration;
        public float distance;
        public float startDelay;
		public AnimationCurve alphaFade;

        private SpriteRenderer _spriteRenderer;
		private float xScale;
		private float yScale;
        #endregion

        #region Unity Callback
        void Start()
        {
            MiniGameScene.SetPause += OnPause;

			// The starting scale is the base for every scale update below.
			xScale = transform.localScale.x;
			yScale = transform.localScale.y;

            _spriteRenderer = GetComponent<SpriteRenderer>();

            // setLoopClamp restarts each loop from the starting position rather than reversing.
            LeanTween.moveLocal(this.gameObject, transform.localPosition + transform.up * distance, duration).setEase(easing).setLoopClamp().setDelay(startDelay);
			LeanTween.value(this.gameObject, 0, 1, duration).setOnUpdate((float val) => 
			{
				_spriteRenderer.color = new Color(1, 1, 1, alphaFade.Evaluate(val));


				if(_behaviour == BehaviourType.EndWaves)
				{
					// EndWaves widens x by up to 2 over a loop; at val 0.5, x is the original plus
					// 1.
					transform.localScale = new Vector3(xScale + 2 * val, transform.localScale.y, transform.localScale.z);
				}
				else if(_behaviour == BehaviourType.StartWaves)
				{
					// StartWaves narrows x and stretches y by 2 × val; at 0.5, scale is (x − 1, y
					// + 1).
					transform.localScale = new Vector3(xScale - 2 * val, yScale + 2 * val, transform.localScale.z);
				}
				else if (_behaviour == BehaviourType.StartWaves2)
				{
					transform.localScale = new Vector3(xScale, yScale, transform.localScale.z);
				}
			}).setLoopClamp().setDelay(startDelay);
        }

        void OnDestroy()
        {
            MiniGameScene.SetPause -= OnPause;
        }
        #endregion

        #region Private Funtion
        void OnPause()
        {
            if (MiniGameScene.instance.IsPause)
            {
                // pauseAll and resumeAll act on every tween, so each wave in the scene repeats the
                // same global call.
                LeanTween.pauseAll();
            }
            else
            {
                LeanTween.resumeAll();
            }
        }
        #endregion
    }
}
