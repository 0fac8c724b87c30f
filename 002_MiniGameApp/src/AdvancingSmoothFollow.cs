/*
 * Camera follower that only ever moves right along x. Each LateUpdate it compares its own x,
 * shifted by targetXOffset, with the target's x. When the target is ahead by more than
 * offsetRadius, it picks a speed that would close the gap in about smoothDampTime seconds. It then
 * eases its actual speed toward that value with SmoothDamp. ScreenShake jitters the position in a
 * coroutine and then restores it.
 */
using System.Collections;
using UnityEngine;

public class AdvancingSmoothFollow : MonoBehaviour {

	// The target we are following
	public Transform target;
	public float dampSpeedUpMultiplier;
	public float dampSpeedDownMultiplier;
	public float targetXOffset;
	public float offsetRadius;
	public float smoothDampTime = 0.2f;
	public float dampSpeedChangeInterval = 1.0f;
	public float speedIncrementAmount = 1.0f;
	private float lastSpeedChangeTime;
	private float changeVelocityAmount;
	private float dampMultiplier = 1.0f;
	private float dampingVelocity;
	
	private float prevTargetX;
	private float vx;


	// Use this for initialization
	void Start() {
		prevTargetX = target.position.x;
	}

	public void ScreenShake(float duration, Vector3 returnToPosition)
	{
		StartCoroutine (Shake (duration, returnToPosition));
	}
	private IEnumerator Shake(float duration, Vector3 returnToPosition)
	{
		float timeProgress = duration;
		while (timeProgress > 0)
		{
			transform.position = new Vector3(transform.position.x + Random.Range(-0.15f, 0.15f),
											transform.position.y + Random.Range(-0.15f, 0.15f),
											 transform.position.z);
			yield return new WaitForSeconds(0.01f);
			// The countdown subtracts a fixed 0.01 per step rather than the real elapsed time, so
			// the loop runs about duration / 0.01 steps.
			timeProgress -= 0.01f;
		}
		// Only y and z come from returnToPosition; x is read from the main camera's current
		// position.
		transform.position = new Vector3 (Camera.main.transform.position.x, returnToPosition.y, returnToPosition.z);
	}


	void LateUpdate() {
		UpdateCameraPosition ();
	}
	
	void UpdateCameraPosition ()
	{
		if (target == null) {
			return;
		}

		// The desired speed defaults to the current one, so inside offsetRadius the camera keeps
		// its present pace.
		float targetVx = vx;

		// Calculate the current position of the camera
		float targetX = target.position.x;
		float currentX = transform.position.x + targetXOffset;

		float dx = currentX - targetX;

		if (Mathf.Abs(dx) > offsetRadius) {
			// Too far from target
			if (dx < 0) {
				// Example: dx = -2 and smoothDampTime = 0.2 give a desired speed of 10 units/s,
				// enough to cover the gap in about 0.2 s.
				targetVx = (-dx)/smoothDampTime;
			} else {
				// The camera is ahead of the target, so it eases to a stop instead of moving left.
				targetVx = 0;
			}
		}

		vx = Mathf.SmoothDamp (vx, targetVx, ref dampingVelocity, smoothDampTime);
		
		transform.position = transform.position + Vector3.right * vx * Time.deltaTime;
		prevTargetX = targetX;
	}

}
