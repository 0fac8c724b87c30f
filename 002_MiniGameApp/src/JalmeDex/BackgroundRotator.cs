/*
 * Lets the user drag an object around its pivot, then swings it like a pendulum. While the button
 * stays held after a tap, the z rotation follows the pointer's angle change since the tap, clamped
 * to plus or minus AMPLITUDE_MAX, and each frame is reported to the pet avatar. After release the
 * angle follows a sine whose amplitude shrinks by GRAVITY per second. LateUpdate ends the drag
 * when the button is released.
 */
namespace JalmeDex
{
	using UnityEngine;
	using System.Collections;

	public class BackgroundRotator : BackgroundInteractor
	{
		public const float GRAVITY = 0.5f;
		public const float AMPLITUDE_MAX = 7f;
		public const float SPEED_MULTIPLIER = 4f;

		private bool isInteracting;
		private float mouseDownAngle;
		private float startingAngle;

		private float amplitudeMultiplier;
		private float timeStart;
		private float timeOffset;

		public override void OnInteraction (RaycastHit2D hit)
		{
			base.OnInteraction (hit);

			isInteracting = true;

			Vector3 hitPoint = hit.point;
			hitPoint.z = 0;
			
			mouseDownAngle = MathfExtensions.SignedAngleBetween(Vector3.down, hitPoint - transform.position, Vector3.forward);
			startingAngle = transform.rotation.eulerAngles.z;
		}

		protected override void Update ()
		{
			base.Update ();

			if (isInteracting)
			{
				//react to drag
				Vector3 dragPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				dragPoint.z = 0;

				float mousePositionAngle = MathfExtensions.SignedAngleBetween(Vector3.down, dragPoint - transform.position, Vector3.forward);

				Vector3 currentRotation = transform.rotation.eulerAngles;

				float previousAngle = currentRotation.z;
				currentRotation.z = MathfExtensions.ClampToPositiveAngle(startingAngle + (mousePositionAngle - mouseDownAngle), -AMPLITUDE_MAX, AMPLITUDE_MAX);

				transform.rotation = Quaternion.Euler(currentRotation);

				// An euler z above 180 is read as negative, so 355 becomes -5.
				float currentAngle = (currentRotation.z > 180) ? currentRotation.z - 360 : currentRotation.z;
				float targetAngle = currentAngle / AMPLITUDE_MAX;

				amplitudeMultiplier = Mathf.Abs(targetAngle) * AMPLITUDE_MAX;
				
				// The phase makes the swing start at the release angle, since sin(π/2) is +1 and
				// sin(3π/2) is -1. Example: released at -5°, the amplitude of 5 decays to 0 in 10
				// seconds.
				if (targetAngle > 0)
					timeOffset = Mathf.PI/2;
				else
					timeOffset = (Mathf.PI * 2) - Mathf.PI/2;

				timeStart = Time.time;

				Hashtable info = new Hashtable();

				float currentClampedAngle = MathfExtensions.ClampAngle(currentRotation.z, -180, 180);
				float startingClampedAngle = MathfExtensions.ClampAngle(startingAngle, -180, 180);

				info.Add("rotationAmount", currentClampedAngle - startingClampedAngle);

				Pet.GetInstance().petObject.activeAvatar.OnInteractWithEnvironment("BackgroundRotator", info);
			}
			else
			{
				amplitudeMultiplier = Mathf.Clamp(amplitudeMultiplier - Time.deltaTime * GRAVITY, 0, Mathf.Infinity);

				Vector3 currentRotation = transform.rotation.eulerAngles;

				// A SPEED_MULTIPLIER of 4 radians per second gives a swing period of about 1.57
				// seconds.
				currentRotation.z = Mathf.Sin(SPEED_MULTIPLIER * (Time.time - timeStart) + timeOffset) * amplitudeMultiplier;

				transform.rotation = Quaternion.Euler(currentRotation);
			}
		}

		private void LateUpdate()
		{
			if (isInteracting && Input.GetMouseButtonUp(0))
			{
				//done with interaction
				isInteracting = false;
			}
		}
	}
}
