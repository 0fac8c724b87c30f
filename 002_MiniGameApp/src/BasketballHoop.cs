/*
 * Moves a hoop back and forth along waypoints, pausing at each one, and scores when a ball in its
 * TowardRing phase enters the trigger. Each score updates a two-digit sprite scoreboard, lowers
 * the hoop's target scale, shortens the pause and speeds up both hoop and ball. Update then eases
 * the scale toward that target.
 */
using UnityEngine;
using System;

public class BasketballHoop : MonoBehaviour
{
	private const float HOOP_SIZE_MULTIPLIER = 0.9f;
	private const float HOOP_SPEED_MULTIPLIER = 1.1f;
	private const float HOOP_WAITTIME_MULTIPLIER = 0.8f;
	private const float HOOP_WIDTH_LIMIT = 0.6f;

	/// <summary>
	/// Offsets from the starting position; Start converts them to world positions once, so moving
	/// the hoop later does not move the path.
	/// </summary>
	public Vector2[] localWaypoints;
    Vector2[] globalWaypoints;

    public Transform hoopObject;

    public float speed;
    public float waitTime;

    int fromWaypointIndex;
    float percentBetweenWaypoints;
    float nextMoveTime;

    Vector3 targethoopScale;

    public event Action OnShootSuccess;

    void Start () 
    {
        globalWaypoints = new Vector2[localWaypoints.Length];
        for (int i = 0; i < localWaypoints.Length; i++) {
            globalWaypoints[i] = localWaypoints[i] + (Vector2)transform.position;
        }

        targethoopScale = hoopObject.localScale;
        points = 0;
    }

    void Update()
    { 
	    Vector2 velocity = CalculateHoopMovement();
	    transform.Translate(velocity);

        // Closes a fraction of 8 × deltaTime of the remaining gap each frame, so a shrink eases in
        // rather than snapping.
        hoopObject.localScale = Vector3.Lerp(hoopObject.localScale, targethoopScale, 8.0f * Time.deltaTime);
    }

	Vector2 CalculateHoopMovement()
    {
        if (Time.time < nextMoveTime) {
            return Vector2.zero;
        }

        fromWaypointIndex %= globalWaypoints.Length;
	    int toWaypointIndex = (fromWaypointIndex + 1) % globalWaypoints.Length;
	    float distanceBetweenWaypoints = Vector2.Distance(globalWaypoints[fromWaypointIndex], globalWaypoints[toWaypointIndex]);
	    // Progress is divided by leg length so speed is in world units per second; e.g. speed 2
	    // over a 4-unit leg adds 0.5 per second, taking 2 seconds.
	    percentBetweenWaypoints += Time.deltaTime * speed / distanceBetweenWaypoints;

	    Vector2 newPos = Vector2.Lerp(globalWaypoints[fromWaypointIndex], globalWaypoints[toWaypointIndex], percentBetweenWaypoints);
	    if (percentBetweenWaypoints >= 1) {
	        percentBetweenWaypoints = 0;
	        fromWaypointIndex++;

	        // Reaching the last waypoint reverses the array and restarts at index 0, so with A, B,
	        // C the hoop goes A→B→C, then C→B→A.
	        if (fromWaypointIndex >= globalWaypoints.Length - 1) {
	            fromWaypointIndex = 0;
	            Array.Reverse(globalWaypoints);
	        }

            nextMoveTime = Time.time + waitTime;
	    }
	    // Returns the offset from the current position to the interpolated point, and Update
	    // translates by it.
	    return newPos - (Vector2)transform.position;
	}

    void OnTriggerEnter2D(Collider2D c)
    { 
        if(c.GetComponentInParent<JalmeDex.Basketball>() 
            && c.GetComponentInParent<JalmeDex.Basketball>().currentPhase == JalmeDex.Basketball.BallPhase.TowardRing) {
            Debug.Log("SHOT SUCCESS!");
            GainPoints();
            c.GetComponentInParent<JalmeDex.Basketball>().shotSuccess = true;

            if(OnShootSuccess != null) {
                OnShootSuccess();
            }

            // The target is 90% of the current, possibly still easing, scale.
            targethoopScale = hoopObject.localScale*HOOP_SIZE_MULTIPLIER;
            waitTime *= HOOP_WAITTIME_MULTIPLIER;
            speed *= HOOP_SPEED_MULTIPLIER;
            c.GetComponentInParent<JalmeDex.Basketball>().speed *= HOOP_SPEED_MULTIPLIER;

            // Once the width is at or below 0.6, the target width is pinned at 0.6.
            if(hoopObject.localScale.x <= HOOP_WIDTH_LIMIT) {
                targethoopScale = new Vector3(HOOP_WIDTH_LIMIT, hoopObject.localScale.y, hoopObject.localScale.z);
            }
        }
    }

    ///////////////
    // SCOREBOARD RELATED
    ///////////////
    public SpriteRenderer scoreTensDigitUI;
    public SpriteRenderer scoreOnesDigitUI;
    public Sprite[] tensDigitSprites;
    public Sprite[] onesDigitSprites;

    int points;

    void GainPoints() {
        points ++;
        if(points > 99) {
            points = 99;
        }

        // Points are capped at 99, so each index stays within 0–9; e.g. 47 picks
        // tensDigitSprites[4] and onesDigitSprites[7].
        scoreTensDigitUI.sprite = tensDigitSprites[points/10];
        scoreOnesDigitUI.sprite = onesDigitSprites[points%10];
    }

	void OnDrawGizmos()
    {
        if(localWaypoints != null) {
            Gizmos.color = Color.red;
            float size = .3f;

            for(int i = 0; i < localWaypoints.Length; i ++) {
                // During play the cached world waypoints are drawn; in the editor they are
                // recomputed from the current position, so the crosses follow the object.
                Vector3 globalWaypointPos = (Application.isPlaying)? globalWaypoints[i] : localWaypoints[i] + (Vector2)transform.position;
                Gizmos.DrawLine(globalWaypointPos - Vector3.up * size,globalWaypointPos + Vector3.up * size);
                Gizmos.DrawLine(globalWaypointPos - Vector3.left * size,globalWaypointPos + Vector3.left * size);
            }
        }
    }
}
