/*
 * Animates a ripple sprite. An idle coroutine loops its scale along one curve. A tap, unless a
 * disturbance is already running, starts a disturbance coroutine that drives scale and opacity
 * along two other curves and then restarts the idle loop. The shared disturbed flag hands control
 * between the two: setting it ends the idle loop at its next check.
 */
namespace JalmeDex
{
	using UnityEngine;
	using System.Collections;

	public class BackgroundRippleEffect : BackgroundInteractor
	{
		public GameObject ripple1Obj;
		private SpriteRenderer ripple1Sprite;

		private bool disturbed;

		public AnimationCurve rippleIdleScaleCurve;
		public AnimationCurve rippleDisturbedScaleCurve;
		public AnimationCurve rippleDisturbedOpacityCurve;

		public float rippleDisturbanceDuration = 3.0f;
		public float rippleIdleDuration = 2.0f;

		private float scaleFactor;
		
		private void Start()
		{
			ripple1Sprite = ripple1Obj.GetComponent<SpriteRenderer>();

			// Curve values are multiples of the starting x scale, applied to all three axes.
			scaleFactor = ripple1Obj.transform.localScale.x;

			StartCoroutine(AnimateRippleIdle());
		}
		
		public override void OnInteraction (RaycastHit2D hit)
		{
			base.OnInteraction (hit);

			if (disturbed)
				return;

			disturbed = true;
			
			StartCoroutine(AnimateRippleDisturbance(ripple1Obj, ripple1Sprite, 0.5f));
		}

		private IEnumerator AnimateRippleDisturbance(GameObject rippleObj, SpriteRenderer rippleSprite, float timeScale)
		{
			float t = 0;
			
			while (t < rippleDisturbanceDuration)
			{
				rippleObj.transform.localScale = Vector3.one * rippleDisturbedScaleCurve.Evaluate(t) * scaleFactor;
				rippleSprite.color = new Color(rippleSprite.color.r, rippleSprite.color.g, rippleSprite.color.b, rippleDisturbedOpacityCurve.Evaluate(t));

				// Half-speed playback: a 3 second disturbance curve takes 6 seconds of real time.
				t += Time.deltaTime * timeScale;
				
				yield return null;
			}

			disturbed = false;

			StartCoroutine(AnimateRippleIdle());
		}

		private IEnumerator AnimateRippleIdle()
		{
			float t = 0;

			ripple1Sprite.color = Color.white;

			while (!disturbed)
			{
				if (t >= rippleIdleDuration)
					t = 0;

				ripple1Obj.transform.localScale = Vector3.one * rippleIdleScaleCurve.Evaluate(t) * scaleFactor;
				
				t += Time.deltaTime;
				
				yield return null;
			}
		}
	}
}
