/*
 * Spawns a particle burst where the user taps one of the listed colliders. Taps are throttled to
 * one per interval and ignored while UI or the tutorial is active. Bursts come from a pool of
 * particle systems that grows by cloning the first one whenever every system is still playing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using JalmeDex;

public class BackgroundEmitter : MonoBehaviour
{
	public ParticleSystem particles;
	List<ParticleSystem> particlesList;

	public Collider2D[] checkColliders;

	public string sfxName;

	private float lastTimeTapped;
	public float intervalBetweenTaps = 0.2f;

	private void Start()
	{
		particlesList = new List<ParticleSystem>();

		// Detached so the pooled systems sit in world space rather than following this object.
		particles.transform.SetParent(null);
		particlesList.Add(particles);
	}
	
	public ParticleSystem EmitAtLocation(Vector3 v, int sortingOrder)
	{
		bool foundAvailableParticle = false;
		
		int i;
		for (i = 0; i < particlesList.Count; i++)
		{
			if (!particlesList[i].isPlaying)
			{
				foundAvailableParticle = true;
				break;
			}
		}
		
		ParticleSystem newParticle;
		if (foundAvailableParticle)
		{
			newParticle = particlesList[i];
		}
		else
		{
			newParticle = Object.Instantiate(particles, Vector3.zero, Quaternion.identity) as ParticleSystem;
			
			particlesList.Add(newParticle);
		}

		newParticle.GetComponent<Renderer>().sortingOrder = sortingOrder;
		newParticle.transform.position = v;
		
		newParticle.Play();

		if (!string.IsNullOrEmpty(sfxName))
			AudioManager.PlayOneShot(sfxName, 1);

		return newParticle;
	}
	
	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			if (MainUIManager.GetInstance().isUIActive)
				return;

			if (MainUIManager.GetInstance().isTutorialActive)
				return;

			if (EventSystem.current.IsPointerOverGameObject()) {
				return;
			}

			// Example: with a 0.2 s interval, a tap 0.15 s after the last counted one is dropped.
			if (Time.time - lastTimeTapped < intervalBetweenTaps)
				return;

			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if (hit.collider != null)
			{
				for (int i = 0; i < checkColliders.Length; i++)
				{
					if (checkColliders[i] == hit.collider)
					{
						Renderer colliderRenderer = hit.collider.GetComponent<Renderer>();

						// The sorting order is one above the tapped collider's renderer so the
						// burst draws over it, so that collider must have a Renderer.
						ParticleSystem particle = EmitAtLocation(hit.point, colliderRenderer.sortingOrder + 1);

						lastTimeTapped = Time.time;
					}
				}
			}
		}
	}
}
