using UnityEngine;
using System.Collections;

/// <summary>
/// LeanTween-driven version of the same back-and-forth move, with a minimum wait and a flag exposed
/// while paused.
/// </summary>
public class ImprovedMoveTo : MonoBehaviour 
{
	public bool useWorldSpace = false;
    public bool moveOnStart = true;
    public bool loopRepeat = false;
    public bool flipOnRepeat = true;
    /// <summary>
    /// True only during the pause that follows a leg reaching endPosition.
    /// </summary>
    public bool isWaitingAtTarget { get; protected set; }

    public float preWarm = 0;
	public Vector3 endPosition;
	public float minDuration;
	public float maxDuration;
	public float minWaitTime;
	public float randomWaitTime = 0;

	private bool isMovingReverse;
	private Vector3 startingPosition;

	// Use this for initialization
	void Start () {
        startingPosition = useWorldSpace ? transform.position : transform.localPosition;

        if(moveOnStart)
        {
            TweenTo(preWarm);
        }
	}

	public void TweenTo(float preWarm = 0)
	{
        isWaitingAtTarget = false;

        //define end points
        float duration = UnityEngine.Random.Range(minDuration, maxDuration);
		// preWarm as a 0..1 fraction: it shortens the first leg's duration and moves its start the
		// same share toward endPosition.
		duration = Mathf.Lerp(duration, 0, preWarm);
		Vector3 start = Vector3.Lerp(startingPosition, endPosition, preWarm);
		Vector3 end = endPosition;

		//handle reversing
		if (isMovingReverse)
		{
			Vector3 temp = end;
			end = start;
			start = temp;
		}

		if (loopRepeat)
		{
			// Flipped before the tween starts, so in StartTweenNextFrame true means the leg just
			// finished was the forward one.
			isMovingReverse = !isMovingReverse;
		}

		//begin animating
		if (useWorldSpace)
		{
			transform.position = start;
			// LeanTween.move works in world space and moveLocal in parent space, matching how
			// startingPosition was captured.
			LeanTween.move(gameObject, end, duration).setOnComplete(OnCompleteAnimation);
		}
		else
		{
			transform.localPosition = start;
			LeanTween.moveLocal(gameObject, end, duration).setOnComplete(OnCompleteAnimation);
		}
	}

	private void OnCompleteAnimation()
	{
        //wait until the next frame to prevent recursive issues
		StartCoroutine(StartTweenNextFrame());
	}

    IEnumerator StartTweenNextFrame()
    {
        isWaitingAtTarget = false;

        if (randomWaitTime == 0 && minWaitTime == 0)
        {
            yield return null;
        }
        else
        {
            // isMovingReverse is true here when the object has just arrived at endPosition, so
            // only that pause counts as waiting at the target.
            if (isMovingReverse)
            {
                isWaitingAtTarget = true;
            }

            // The wait is drawn from minWaitTime to randomWaitTime, so randomWaitTime acts as the
            // upper bound; it is never shorter than minWaitTime.
            yield return new WaitForSeconds(UnityEngine.Random.Range(minWaitTime, Mathf.Max(minWaitTime, randomWaitTime)));
        }

        // Every repeated leg runs opposite to the one before, so the object turns round each time.
        if (loopRepeat && flipOnRepeat)
        {
            Vector3 scale = transform.localScale;
            scale.x *= -1;
            transform.localScale = scale;
        }
        TweenTo();
    }
}
