namespace JalmeDex
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Shower variant: cleans by time spent over the pet, not by distance, and tests a separate
	/// nozzle point instead of the pointer.
	/// </summary>
	public class ShowerHeadItem : ScrubbingItem
	{
		public Transform checkPositionTransform;
		public Transform particlesParentTransform;

		protected override void Update()
		{
			if (Input.GetMouseButtonDown(0))
			{
				//react to drag start
			}
			
			if (Input.GetMouseButton(0))
			{
				GameObject currentPetCareObject = PetCareManager.GetInstance().currentPetCareObject;
				if (currentPetCareObject == null)
					return;

				//move object to mouse position
				Vector2 newPos;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasTransform, Input.mousePosition, canvas.worldCamera, out newPos);
				transform.position = canvasTransform.TransformPoint(newPos);

				bool moving = false;
				
				//see if we're in the right position to wash pet - check setting wash zone for pet
				float distanceMoved = (transform.position - lastActivePosition).magnitude;
				lastActivePosition = transform.position;
				
				// The anchor transforms are treated as screen points, converted to world space and
				// flattened to z = 0.
				Vector3 particleWorldPoint = Camera.main.ScreenToWorldPoint(particlesParentTransform.position);
				particleWorldPoint.z = 0;
				particles.transform.position = particleWorldPoint;

				Vector3 checkRaycastPos = Camera.main.ScreenToWorldPoint(checkPositionTransform.position);
				checkRaycastPos.z = 0;
				// The pet colliders are 2D: the cast takes only the ray's x and y, and a ray with no
				// x/y direction hits the colliders under the nozzle point, whatever its z.
				Ray checkRaycastRay = new Ray(checkRaycastPos - Vector3.back*10, Vector3.forward);

				Collider2D currentCollider = petAvatar.GetMainCollider(petAvatar.RaycastColliders(checkRaycastRay));

				petObject.activeAvatar.UpdateScrubbingAnimation(currentCollider, distanceMoved);

				if (currentCollider != null)
				{
					moving = true;

					//increase hygiene need!
					pet.hygieneNeed.IncreaseBy(hygieneIncrease * Time.deltaTime);
					
					//emit particles
					particles.enableEmission = true;

					pet.ResetSleepCounter();
				}

				if (!moving)
				{
					//stop sound
					if (sfxPlayer.isPlaying && Time.time - lastTimeMoved > ScrubbingItem.SFX_WAITUNTILSTOP_INTERVAL)
						sfxPlayer.Pause();
					
					particles.enableEmission = false;

					wasActiveLastFrame = false;
				}
				else
				{
					//start sound
					if (!sfxPlayer.isPlaying)
						sfxPlayer.Resume();

					if (!hasAddedToCleaningCount)
					{
						AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Add("numberOfTimesCleaned", 1);
						hasAddedToCleaningCount = true;
					}
				}
			}
			else
			{
				DestroyMe();
			}
		}

		public override void DestroyMe()
		{
			base.DestroyMe();

			// Set after the base call, which has already scheduled the particle object for
			// destruction five seconds later.
			particles.enableEmission = false;
		}
	}
}
