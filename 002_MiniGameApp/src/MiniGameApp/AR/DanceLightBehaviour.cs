/*
 * A dance light that records its starting local pose and restores it whenever it is enabled or its
 * DanceLightController spawns. When SingAndDanceBehaviour raises onStartDance, it starts a looping
 * rotation, and the controller's despawn cancels that rotation.
 */
using UnityEngine;

namespace MiniGameApp.AR
{
	public class DanceLightBehaviour : MonoBehaviour
	{
		private static int animationIndex = 0;
		private LTDescr _animation;

		public bool negativeDirection;
		private Vector3 originalPosition;
		private Quaternion originalRotation;

		private LineRenderer _lineRenderer;

		public void Awake()
		{
			originalPosition = transform.localPosition;
			originalRotation = transform.localRotation;
			_lineRenderer = GetComponentInChildren<LineRenderer>();
		}

		private void Start()
		{
			// The ancestor controller is looked up again in OnDestroy, so the light must stay
			// under the same controller for the unsubscribe to match.
			transform.GetComponentInAncestors<DanceLightController>().onSpawn += OnEnable;
			transform.GetComponentInAncestors<DanceLightController>().onDespawn += CancelAnimation;
			KeetController.GetInstance().GetComponent<SingAndDanceBehaviour>().onStartDance += Animate;
		}

		private void OnDestroy()
		{
			transform.GetComponentInAncestors<DanceLightController>().onSpawn -= OnEnable;
			transform.GetComponentInAncestors<DanceLightController>().onDespawn -= CancelAnimation;
			KeetController.GetInstance().GetComponent<SingAndDanceBehaviour>().onStartDance -= Animate;
		}

		/// <summary>
		/// Serves both as Unity's enable message and as the onSpawn handler.
		/// </summary>
		public void OnEnable()
		{
			transform.localPosition = originalPosition;
			transform.localRotation = originalRotation;
		}

		void CancelAnimation()
		{
			if (_animation != null)
			{
				_animation.cancel ();
			}
		}

		private static event System.Action onChangeAnimation;

		public void Animate()
		{
			transform.localPosition = originalPosition;
			// negativeDirection true passes +360 degrees and false passes -360. Each light picks a
			// random period of 1 to 3 s, and setLoopClamp repeats the turn until CancelAnimation
			// stops it.
			_animation = LeanTween.rotateAround(gameObject, Vector3.up, negativeDirection? 360f: -360f, Random.Range(1f, 3f)).setLoopClamp();
		}
	}
}
