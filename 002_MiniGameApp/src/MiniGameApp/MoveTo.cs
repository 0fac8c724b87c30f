/*
 * Tweens this object's local position to endPosition over duration, restarting from the start each
 * loop; runs on Start unless moveOnStart is off.
 */
using UnityEngine;

namespace MiniGameApp
{
	public class MoveTo : MonoBehaviour {
		public Vector3 endPosition;
		public float duration;
		public bool moveOnStart = true;

		void Start()
		{
			if(moveOnStart == true)
				TweenTo();
		}

		public void TweenTo()
		{
			LeanTween.moveLocal(gameObject, endPosition, duration).
				setLoopClamp();
		}
	}
}
