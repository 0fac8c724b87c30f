/*
 * When the user taps empty space (no 2D collider, no UI element, no popup open), places a particle
 * system at the tap, sets its MouseFollower to following, and tells the pet avatar the tap
 * position. Systems come from a pool that reuses one with no live particles, or else clones the
 * first.
 */
namespace JalmeDex
{
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;
	using System.Collections;
	using System.Collections.Generic;

	public class BackgroundDragger : MonoBehaviour
	{
		public ParticleSystem particles;
		List<ParticleSystem> particlesList;

		private void Start()
		{
			particlesList = new List<ParticleSystem>();

			// Detached so pooled systems stay put in world space when this object moves.
			particles.transform.SetParent(null);
			particlesList.Add(particles);
		}

		private void Update()
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (EventSystem.current.IsPointerOverGameObject()) {
					return;
				}

				if (MainUIManager.GetInstance().IsPopupOpen())
					return;

				RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
				if (hit.collider == null)
				{
					Vector3 particleScreenPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					// Zeroed so particles sit on the 2D plane instead of at the camera's depth.
					particleScreenPoint.z = 0;

					bool foundAvailableParticle = false;
					
					int i;
					for (i = 0; i < particlesList.Count; i++)
					{
						if (particlesList[i].particleCount == 0)
						{
							foundAvailableParticle = true;
							break;
						}
					}
					
					ParticleSystem newParticle;
					if (foundAvailableParticle)
					{
						newParticle = particlesList[i];
						newParticle.gameObject.SetActive(false);
						newParticle.transform.position = particleScreenPoint;
						newParticle.gameObject.SetActive(true);
					}
					else
					{
						newParticle = Object.Instantiate(particles, particleScreenPoint, Quaternion.identity) as ParticleSystem;
						
						particlesList.Add(newParticle);
					}
					
					// Every system, clones included, must carry a MouseFollower component.
					newParticle.GetComponent<MouseFollower>().isFollowing = true;

					Hashtable info = new Hashtable();
					info.Add("position", particleScreenPoint);

					Pet.GetInstance().petObject.activeAvatar.OnInteractWithEnvironment("BackgroundDragger", info);
				}
			}
		}
	}
}
