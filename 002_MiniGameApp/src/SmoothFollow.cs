/*
 * Moves this object toward a target with Vector3.SmoothDamp in LateUpdate or FixedUpdate. It also
 * offers coroutines that lerp Camera.main's orthographic size and jitter this object's position.
 * The goal is target minus cameraOffset. A constrained axis keeps this object's own coordinate and
 * sets z to 0. Zoom and shake run alongside the follow, so the follow keeps pulling the object
 * back during a shake.
 */
using UnityEngine;
using System.Collections;

public class SmoothFollow : MonoBehaviour {
	
	public Transform target;

	public bool constraintInX;
	public bool constraintInY;

	public float smoothDampTime = 0.2f;
	public Vector3 cameraOffset;

	public bool useFixedUpdate = false;

	/// <summary>
	/// This velocity must carry over between frames for SmoothDamp to ease correctly.
	/// </summary>
	private Vector3 _smoothDampVelocity;
	
	public void zoomIn(float duration, float fromSize, float toSize)
	{
		StartCoroutine( zoomInRoutine(duration, fromSize, toSize) );
	}

	public void zoomOut(float duration, float fromSize, float toSize)
	{
		StartCoroutine( zoomOutRoutine(duration, fromSize, toSize) );
	}
	
	public void screenShake(float duration, Vector3 returnToPosition)
	{
		StartCoroutine( Shake(duration, returnToPosition) );
	}

	public void changeOffset(Vector3 _newOffset)
	{
		cameraOffset = _newOffset;
	}

	public void changeTarget(Transform newTarget)
	{
		target = newTarget;
	}
	
	
	IEnumerator zoomInRoutine(float duration, float fromSize, float toSize) 
	{
		float startTime = Time.time;
		float lerpProgress = 0.0f;

		// lerpProgress trails fracJourney by one frame, so the loop ends the frame after
		// fracJourney reaches 1. Mathf.Lerp clamps t, so the final size is exactly toSize. For
		// example, with duration 0.5 the size hits toSize at 0.5 s and the loop exits on the next
		// frame.
		while(lerpProgress < 1.0f)
		{
			float distCovered = (Time.time - startTime);

			float fracJourney = distCovered / duration;

			Camera.main.orthographicSize = Mathf.Lerp(fromSize ,toSize ,  fracJourney);

			yield return null;

			lerpProgress = fracJourney;

		}
	}
	
	
	IEnumerator zoomOutRoutine(float duration, float fromSize, float toSize) 
	{
		float startTime = Time.time;
		float lerpProgress = 0.0f;
		
		while(lerpProgress < 1.0f)
		{
			float distCovered = (Time.time - startTime);
			
			float fracJourney = distCovered / duration;
			
			Camera.main.orthographicSize = Mathf.Lerp(fromSize ,toSize ,  fracJourney);
			
			yield return null;
			
			lerpProgress = fracJourney;
			
		}  
	}
	
	IEnumerator Shake(float duration, Vector3 returnToPosition)
	{
		// The countdown drops by 0.01 per step instead of measuring time, so 0.5 gives about 50
		// nudges. Each wait lasts at least one frame, so the shake can outlast duration.
		float timeProgress = duration;

		while(timeProgress >0.0f)
		{
			transform.position = new Vector3(transform.position.x + Random.Range(-0.15f, 0.15f), transform.position.y + Random.Range(-0.10f, 0.10f), transform.position.z);
			
			yield return new WaitForSeconds(0.01f);

			timeProgress -=0.01f;
		}
        // With exactly one axis constrained, the fixed axis is reset from returnToPosition and the
        // other is taken from Camera.main. Otherwise the position is left where the shake stopped.
        if (constraintInY && !constraintInX)
        {
            transform.position = new Vector3(Camera.main.transform.position.x, returnToPosition.y, returnToPosition.z);
        }
        else if (constraintInX && !constraintInY)
        {
            transform.position = new Vector3(returnToPosition.x, Camera.main.transform.position.y, returnToPosition.z);
        }
       
	}
	
	void LateUpdate () 
	{
		if (useFixedUpdate == false)
		{
			updateCameraPosition();
		}
	}
	
	void FixedUpdate () 
	{
		if (useFixedUpdate == true)
		{
			updateCameraPosition();
		}
	}
	
	void updateCameraPosition () 
	{
		if (target != null)
		{

			if (constraintInX == true && constraintInY ==  true)
			{
				transform.position = Vector3.SmoothDamp(transform.position,new Vector3(transform.position.x, transform.position.y , 0) - cameraOffset, ref _smoothDampVelocity, smoothDampTime);
			}
			else if (constraintInX == true)
			{
				transform.position = Vector3.SmoothDamp(transform.position, new Vector3(transform.position.x, target.position.y , 0) - cameraOffset, ref _smoothDampVelocity, smoothDampTime);
			}
			else if (constraintInY == true)
			{
				transform.position = Vector3.SmoothDamp(transform.position, new Vector3(target.position.x, transform.position.y , 0) - cameraOffset, ref _smoothDampVelocity, smoothDampTime);
			}
			else
			{

				transform.position = Vector3.SmoothDamp(transform.position, target.position - cameraOffset, ref _smoothDampVelocity, smoothDampTime);
			}
			
		}
	}
}
