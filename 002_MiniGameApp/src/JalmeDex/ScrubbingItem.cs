/*
 * A draggable cleaning tool that follows the held pointer and scrubs the pet. Each frame it
 * measures how far it moved; when it moves over a pet collider it raises hygiene in proportion to
 * that distance, emits particles and keeps a looping sound going. Sound and emission pause once
 * movement has stopped for longer than SFX_WAITUNTILSTOP_INTERVAL. Releasing the button destroys
 * the item. Update relies on Start having fetched the pet avatar, the sound player and the
 * starting position.
 */
namespace JalmeDex
{
	using UnityEngine;
	using UnityEngine.UI;

	public class ScrubbingItem : UsablePetCareObject
	{
		public const float SFX_WAITUNTILSTOP_INTERVAL = 0.1f;

		public ParticleSystem particles;
		public int emitAmount = 1;
		public string soundEffectName = "soap_bubble";

		protected AudioPlayer sfxPlayer;
		protected PetObject petObject;
		protected PetAvatar petAvatar;

		protected float lastTimeMoved;
		protected bool wasActiveLastFrame;
		protected Vector3 lastActivePosition;
		public float hygieneIncrease;

		protected bool hasAddedToCleaningCount;
		protected bool isEmitting;
		
		protected override void Start()
		{
			base.Start();
			
			petObject = pet.petObject;
			petAvatar = petObject.activeAvatar;

			// The first frame's move is measured from where the pointer is now, not from the origin.
			Vector2 pointerPos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasTransform, Input.mousePosition, canvas.worldCamera, out pointerPos);
			lastActivePosition = canvasTransform.TransformPoint(pointerPos);

			particles.transform.SetParent(null);
			sfxPlayer = AudioManager.MakePlayer(soundEffectName).Loop();

			name = "ScrubbingItem_" + Random.Range(1000, 9999);
			// Records the inspector emission setting so that resuming restores it rather than
			// forcing it on.
			isEmitting = particles.enableEmission;

			InteractableCover.GetInstance().gameObject.SetActive(true);
		}

		protected virtual void Update()
		{
			if (Input.GetMouseButtonDown(0))
			{
				particles.transform.parent = null;
			}
			
			if (Input.GetMouseButton(0))
			{
				GameObject currentPetCareObject = PetCareManager.GetInstance().currentPetCareObject;
				if (currentPetCareObject != null)
				{
					Vector2 newPos;
					
					RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasTransform, Input.mousePosition, canvas.worldCamera, out newPos);
					transform.position = canvasTransform.TransformPoint(newPos);

					Vector3 particleWorldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					particleWorldPoint.z = 0;
					particles.transform.position = particleWorldPoint;

					bool moving = false;

					// The collider found under the pointer decides both the scrubbing animation
					// and whether hygiene rises.
					Collider2D currentCollider = petAvatar.GetMainCollider(petAvatar.RaycastColliders(Camera.main.ScreenPointToRay(Input.mousePosition)));

					float distanceMoved = (transform.position - lastActivePosition).magnitude;
					lastActivePosition = transform.position;

					petObject.activeAvatar.UpdateScrubbingAnimation(currentCollider, distanceMoved);

					// Zero movement counts as not moving, even over the pet.
					if (distanceMoved == 0)
					{

					}
					else if (currentCollider != null)
					{
						// Example: with hygieneIncrease 2, a move of 0.1 units adds 0.2 hygiene;
						// holding still adds nothing.
						moving = true;

						//increase hygiene need!
						pet.hygieneNeed.IncreaseBy(hygieneIncrease * distanceMoved);
						
						//emit particles
						particles.Emit(emitAmount);

						pet.ResetSleepCounter();

						lastTimeMoved = Time.time;
					}

					if (!moving)
					{
						// The delay keeps brief pauses in a stroke from cutting off the sound and
						// particles.
						if (sfxPlayer.isPlaying && Time.time - lastTimeMoved > ScrubbingItem.SFX_WAITUNTILSTOP_INTERVAL)
						{
							sfxPlayer.Pause();
							
							particles.enableEmission = false;
						}
					}
					else
					{
						if (!sfxPlayer.isPlaying)
						{
							sfxPlayer.Resume();

							particles.enableEmission = isEmitting;
						}

						// Counts one cleaning per item, on its first scrubbing move.
						if (!hasAddedToCleaningCount)
						{
							AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Add("numberOfTimesCleaned", 1);
							hasAddedToCleaningCount = true;
						}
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
			InteractableCover.GetInstance().gameObject.SetActive(false);
			
			base.DestroyMe();

			// Returns the pet to its hygiene idle animation.
			petObject.activeAvatar.PlayIdleForNeed(NeedType.HYGIENE, true);
			PetCareManager.GetInstance().currentPetCareObject = null;

			particles.transform.SetParent(null);
			// Destroyed after 5 seconds so particles already emitted can finish.
			Destroy(particles.gameObject, 5);

			sfxPlayer.StopAndDestroy();
		}
	}
}
