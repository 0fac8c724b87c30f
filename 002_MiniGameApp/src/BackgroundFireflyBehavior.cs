/*
 * Makes a firefly drift between random points in a box around its starting position, each leg
 * taking 1 to 2 seconds and chained from the previous tween's completion. A tap cancels the drift,
 * darts to a wider random point over startleDuration, then resumes drifting.
 */
using UnityEngine;

public class BackgroundFireflyBehavior : BackgroundInteractor
{
	private Vector2 nextWaypoint;
	private Vector2 origin;

	public float maxMoveDistance = 0.3f;

	public float startleDuration = 0.2f;

	private void Start()
	{
		origin = transform.position;
		MakePath();
	}

	private void MakePath()
	{
		nextWaypoint = CalculateNextTargetPoint();
		LeanTween.move(gameObject, nextWaypoint, Random.Range(1f, 2f)).setEase(LeanTweenType.easeInOutSine).setOnComplete(MakePath);
	}

	private Vector2 CalculateNextTargetPoint()
	{
		// With the default 0.3, x and y each land within 0.3 of the origin.
		return new Vector2(
			Random.Range(origin.x - maxMoveDistance, origin.x + maxMoveDistance),
			Random.Range(origin.y - maxMoveDistance, origin.y + maxMoveDistance)
		);
	}

	public override void OnInteraction (RaycastHit2D hit)
	{
		base.OnInteraction (hit);
		
		LeanTween.cancel(gameObject);

		// A tap flees up to twice the range.
		nextWaypoint = new Vector2(
			Random.Range(origin.x - maxMoveDistance * 2, origin.x + maxMoveDistance * 2),
			Random.Range(origin.y - maxMoveDistance * 2, origin.y + maxMoveDistance * 2)
		);
		
		LeanTween.move(gameObject, nextWaypoint, startleDuration).setEase(LeanTweenType.easeInOutSine).setOnComplete(MakePath);
	}
}
