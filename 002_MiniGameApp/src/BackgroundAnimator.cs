/*
 * Plays an Animator only in response to taps on this object's colliders, and keeps it frozen at
 * speed 0 the rest of the time. In one mode each tap adds speed, which then eases back to zero. In
 * the other mode a tap plays one clip length and then rewinds. If an ImprovedMoveTo sits on a
 * checked collider, taps can be limited to when it waits at its target, and it can be paused while
 * the animation runs.
 */
using UnityEngine;

public class BackgroundAnimator : BackgroundInteractor
{
	public Animator animator;

	public bool animateOnlyAtTarget;
	public bool disableMover;
	public bool disableAnimator;

	public bool lerpSpeed = true;

	private void Start()
	{
		if (disableAnimator)
			animator.enabled = false;

		animator.speed = 0;
	}

	public override void OnInteraction (RaycastHit2D hit)
	{
		base.OnInteraction (hit);

		if (animateOnlyAtTarget)
		{
			ImprovedMoveTo mover = GetMoveAnimator();
			if (mover != null)
			{
				if (!mover.isWaitingAtTarget)
					return;

				if (disableMover)
					mover.enabled = false;
			}
		}
		
		if (disableAnimator)
			animator.enabled = true;

		if (lerpSpeed)
		{
			// Example: from rest a tap gives speed 2, which eases to 0 over 1 second; rapid taps
			// stack up to 16, which takes 8 seconds to ease out.
			animator.speed = Mathf.Clamp(animator.speed + 2, 0, 16);

			LeanTween.cancel(gameObject);

			float time = animator.speed/2;
			LeanTween.value(gameObject, animator.speed, 0, time).setOnUpdate(OnSpeedUpdate);
		}
		else
		{
			if (animator.speed > 0)
				return;

			animator.speed = 1;

			// Layer 0 must have a current clip, since its length sets how long one tap plays.
			float time = animator.GetCurrentAnimatorClipInfo(0)[0].clip.length;
			LeanTween.value(gameObject, 0, 1, time).setOnComplete(OnAnimationComplete);
		}
	}

	private void OnSpeedUpdate(float f)
	{
		animator.speed = f;
	}

	private void OnAnimationComplete()
	{
		animator.speed = 0;
		animator.Play(animator.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0);

		if (disableAnimator)
			animator.enabled = false;

		if (animateOnlyAtTarget)
		{
			ImprovedMoveTo mover = GetMoveAnimator();
			if (mover != null && disableMover)
				mover.enabled = true;
		}
	}

	private ImprovedMoveTo GetMoveAnimator()
	{
		foreach (Collider2D collider in checkColliders)
		{
			ImprovedMoveTo result = collider.GetComponent<ImprovedMoveTo>();
			if (result != null)
				return result;
		}

		return null;
	}
}
