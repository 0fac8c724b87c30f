/*
 * Plays the child particle system on request; PlayParticle does nothing if no particle system was
 * found or if Start has not yet run.
 */
using UnityEngine;

public class SpeakerBehaviour : MonoBehaviour
{
	private ParticleSystem _particle;

	private void Start()
	{
		_particle = GetComponentInChildren<ParticleSystem>();
	}

	public void PlayParticle()
	{
		if (_particle != null)
		{
			_particle.Play();
		}
	}
}
