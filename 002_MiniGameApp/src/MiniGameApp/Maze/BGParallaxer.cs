using UnityEngine;

namespace MiniGameApp.Maze {
	public class BGParallaxer : MonoBehaviour {

        private Vector3 originalPosition;

        public float parallaxAmount = 0.3f;
		private Vector3 lowPassValue = Vector3.zero;
		public const float LOW_PASS_FILTER_FACTOR = 0.25f/* lower = slower motion*/;

		void Start () {
            originalPosition = transform.localPosition;
        }

		private Vector3 LowPass(){
			// Each call moves a quarter of the way toward the current reading, so a step change
			// settles over several frames.
			lowPassValue = Vector3.Lerp(lowPassValue, Input.acceleration, LOW_PASS_FILTER_FACTOR);
			return lowPassValue;	
		}
		// Update is called once per frame
		void Update () {
			// LowPass runs once per frame, so x and y read the same filter step. Z is pinned at 10
			// regardless of the starting z.
			Vector3 lowPass = LowPass();
			transform.localPosition =  new Vector3(originalPosition.x + lowPass.x * parallaxAmount , originalPosition.y + lowPass.y * parallaxAmount, 10);        

        }
	}
}
