/*
 * Plays a particle system once each time the pet avatar's Animator enters the named state on layer
 * 0, then rearms only after the animator has left that state.
 */
using UnityEngine;

public class BackgroundEmitOnPetAnimate : MonoBehaviour
{
	public ParticleSystem particleToPlay;
	public string animationNameTrigger;

	private Animator petAnimator;
	private bool canPlayParticle;

	void Start()
	{
		petAnimator = Object.FindObjectOfType<JalmeDex.PetAvatar>().GetComponent<Animator>();
	}

	private void Update()
	{
		if (canPlayParticle)
		{
			if (petAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationNameTrigger))
			{
				particleToPlay.Play();
				canPlayParticle = false;
			}
		}
		else
		{
			if (!petAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationNameTrigger))
			{
				canPlayParticle = true;
			}
		}
	}
}
