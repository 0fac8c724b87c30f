/*
 * On a tap, tweens the object's scale toward targetScale over duration with scaleCurve as the
 * easing, ignores taps until it finishes, then snaps back to the scale captured at Start.
 */
namespace JalmeDex
{
	using UnityEngine;
	
	public class BackgroundScaler : BackgroundInteractor
	{
		public AnimationCurve scaleCurve;
		public Vector3 targetScale;
		public float duration;

		private bool isAnimating;
		private Vector3 startingScale;

		private void Start()
		{
			startingScale = transform.localScale;
		}

		public override void OnInteraction (RaycastHit2D hit)
		{
			base.OnInteraction (hit);

			if (isAnimating)
				return;

			isAnimating = true;
			
			LeanTween.scale(gameObject, targetScale, duration).setEase(scaleCurve).setOnComplete(OnCompleteAnimation);
		}
		
		private void OnCompleteAnimation()
		{
			isAnimating = false;
			
			transform.localScale = startingScale;
		}
	}
}
