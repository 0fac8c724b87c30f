/*
 * Moves an object back and forth along a straight line between where it starts and endPosition,
 * using a coroutine and an optional vertical sine bob. Start records the starting position in
 * world or local space and launches the first leg. Each finished leg schedules the next one after
 * a frame or a random wait, so the movement never stops on its own. With loopRepeat the direction
 * alternates and the x scale can be mirrored. Without it, every leg snaps back to the start.
 * preWarm skips a fraction of the first leg only.
 */
using System.Collections;
using UnityEngine;

public class DynamicMoveTo : MonoBehaviour
{
    public bool useWorldSpace = false;
    public bool moveOnStart = true;
    public bool loopRepeat = false;
    public bool flipOnRepeat = true;

    public float preWarm = 0f;
    public Vector3 endPosition;
    public float minDuration;
    public float maxDuration;
    public float randomWaitTime = 0f;
    public float yBob = 0f;
    public float yBobMultiplier = 1f;

    private bool isMovingReverse;
    private Vector3 startingPosition;

    void Start()
    {
        startingPosition = useWorldSpace ? transform.position : transform.localPosition;

        if(moveOnStart)
        {
            TweenTo(preWarm);
        }
    }

    public void TweenTo(float preWarm = 0)
    {
        //define end points
        float duration = UnityEngine.Random.Range(minDuration, maxDuration);
        // preWarm is a 0–1 fraction applied to both time and distance. With a drawn duration of 4
        // and preWarm 0.25, the leg lasts 3 seconds and begins a quarter of the way along, so its
        // speed matches a full leg.
        duration = Mathf.Lerp(duration, 0, preWarm);
        Vector3 start = Vector3.Lerp(startingPosition, endPosition, preWarm);
        Vector3 end = endPosition;

        //handle reversing
        if (isMovingReverse)
        {
            // On a reverse leg the endpoints swap, so the object travels from endPosition back
            // toward the start.
            Vector3 temp = end;
            end = start;
            start = temp;
        }

        if (loopRepeat)
        {
            // The flag flips after the swap, so the next call runs the other way. Without
            // loopRepeat it stays false and each leg restarts from the start.
            isMovingReverse = !isMovingReverse;
        }

        if(useWorldSpace)
        {
            // The object is snapped to the leg's start first, which also drops any bob offset left
            // from the previous leg.
            transform.position = start;
            StartCoroutine(Move(start, end, duration));
        }
        else
        {
            transform.localPosition = start;
            StartCoroutine(Move(start, end, duration));
        }
    }

    IEnumerator Move(Vector3 startPos, Vector3 endPos, float duration)
    {
        float startTime = Time.time;
        float currentPercentage = 0f;

        // Progress is recomputed from elapsed time each frame, and the loop ends once it passes 1.
        // The object is left at its last drawn position; the next TweenTo places it.
        while((currentPercentage = (Time.time - startTime) / duration) <= 1f)
        {
            //update positions
            Vector3 pos = Vector3.Lerp(startPos, endPos, currentPercentage);

            //add bobbing effect
            if(yBob > 0)
            {
                // The bob uses absolute Time.time rather than time within the leg, so its phase
                // carries on across legs. yBob sets the height and yBobMultiplier the angular
                // speed in radians per second.
                pos += Vector3.up * Mathf.Sin(Time.time * yBobMultiplier) * yBob;
            }

            if(useWorldSpace)
            {
                transform.position = pos;
            }
            else
            {
                transform.localPosition = pos;
            }
            yield return null;
        }

        OnCompleteAnimation();
    }

    private void OnCompleteAnimation()
    {
        // Starting a new coroutine lets the Move coroutine that called this finish, instead of
        // nesting the next leg inside it.
        StartCoroutine(StartTweenNextFrame());
    }

    IEnumerator StartTweenNextFrame()
    {
        // Even with no wait, one frame passes before the next leg starts.
        if(randomWaitTime == 0f)
        {
            yield return null;
        }
        else
        {
            // The pause is drawn uniformly between 0 and randomWaitTime seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, randomWaitTime));
        }

        // Every repeated leg runs opposite to the one before, so the object turns round each time.
        if (loopRepeat && flipOnRepeat)
        {
            Vector3 scale = transform.localScale;
            scale.x *= -1;
            transform.localScale = scale;
        }
        // Called with no argument, so preWarm only ever shortens the first leg.
        TweenTo();
    }
}
