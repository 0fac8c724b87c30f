/*
 * Drives feeding. Each seed passed to SetFeeding reports through its sleep listener when it comes
 * to rest, and the resting seed joins a target list. The nearest target is chosen and the bird
 * hops toward it with its mouth aimed at it. On the last hop the Feed trigger fires, and the
 * animator's peck callback removes and destroys that seed before the next nearest is picked. When
 * no targets remain, the bird switches to flying.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class FeedBehaviour : BaseKeetBehaviour {

	private List<Transform> feedTargets;

	private Transform targetFeed;
	
	private FeedStateBehaviour feedStateBehaviour;

	protected override void Start () {
		base.Start();

		feedTargets = new List<Transform>();

		feedStateBehaviour = keet.animator.GetBehaviour<FeedStateBehaviour>();
		feedStateBehaviour.onPeck += OnFeed;
	}

	public override void OnSetBehaviour() {
		base.OnSetBehaviour();

		keet.onLastHopBeforeTarget += OnLastHopBeforeTarget;
	}

	public override void OnUnsetBehaviour() {
		base.OnUnsetBehaviour();

		keet.onLastHopBeforeTarget -= OnLastHopBeforeTarget;
	}

	public void SetFeeding(GameObject[] seedObjects) {
		for (int i = 0; i < seedObjects.Length; i++) {
			seedObjects[i].GetComponent<RigidbodySleepListener>().onSleep += OnSeedSleep;
		}


		keet.activeBehaviour = this;
	}

	private void OnLastHopBeforeTarget() {		
		// No seed has settled yet, so the bird returns to idle instead of pecking at nothing.
		if (targetFeed == null) {			
			keet.idleBehaviour.SetActiveBehaviour();
			return;
		}

		StartFeedAnimation();
	}

	private void StartFeedAnimation() {
		keet.SetTrigger("Feed");
	}

	private void AddFeedTarget(Transform t) {
		if (feedTargets.Contains(t)) {
			return;
		}

		feedTargets.Add(t);

		// A new approach starts only when none is under way; a seed that settles mid-approach
		// waits in the list.
		if (targetFeed == null) {
				SetNewTargetFeed();
		}
	}
	
	private void SetNewTargetFeed() {
		if (feedTargets.Count == 0) {
			keet.flyBehaviour.SetActiveBehaviour();
			return;
		}

		int closestIndex = 0;
		// Linear scan for the nearest target, where ties keep the earlier index; for example,
		// distances 2, 1, 1 pick index 1.
		float minDist = Vector3.Distance(feedTargets[0].position, transform.position);

		for (int i = 1; i < feedTargets.Count; i++) {
			float dist = Vector3.Distance(feedTargets[i].position, transform.position);
			if (dist < minDist) {
				minDist = dist;
				closestIndex = i;
			}
		}

		SetTargetFeed(feedTargets[closestIndex]);
	}

	private void SetTargetFeed(Transform t) {
		targetFeed = t;
		keet.MoveToPosition(targetFeed.position, true);


		Debug.DrawLine(transform.position, t.position, Color.green, 20.0f);
	}

	private void OnSeedSleep(Rigidbody r) {
		AddFeedTarget(r.transform);
	}

	private void OnFeed() {
		feedTargets.Remove(targetFeed);
		Destroy(targetFeed.gameObject);

		targetFeed = null;

		SetNewTargetFeed();
	}
	
}
