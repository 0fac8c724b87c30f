/*
 * On each tap plays the next animation name from a round-robin list, unless layer 0 is still in
 * the state last started here, so a tap during that animation is ignored.
 */
using UnityEngine;

public class BackgroundAnimatorOneShot : BackgroundInteractor
{
	public Animator animator;
	public string[] animationNamesToPlay;
	private int animationNameIndexToPlay;

	//For special interactions where a particle should always play even if the animation does not
	public ParticleSystem particleToPlayIfAny;

	private string lastAnimationNamePlayed = string.Empty;

	private void Start()
	{
		
	}

	public override void OnInteraction (RaycastHit2D hit)
	{
		base.OnInteraction (hit);

		if (!animator.GetCurrentAnimatorStateInfo(0).IsName(lastAnimationNamePlayed))
		{
			animator.Play(animationNamesToPlay[animationNameIndexToPlay]);
			lastAnimationNamePlayed = animationNamesToPlay[animationNameIndexToPlay];
			// Wraps the index: with three names, 2 goes back to 0.
			animationNameIndexToPlay = animationNameIndexToPlay + 1 >= animationNamesToPlay.Length ? 0 : animationNameIndexToPlay + 1;
		}
	}

	public void PlayParticle()
	{
		particleToPlayIfAny.Play();
	}
}
