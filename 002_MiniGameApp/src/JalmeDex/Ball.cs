/*
 * Runs a catch game between the player and the pet. The ball is dragged with the mouse and dropped
 * near the pet's head, bounces off the pet toward the right of the screen, and is clicked to send
 * it back to the pet's highest head position. BallPhase selects what Update does each frame, and
 * OnCollisionEnter2D advances it. Flight is integrated by hand under constant gravity. Each bounce
 * off the pet raises its fun need, and a drop away from the pet or a missed return destroys the
 * ball and its helpers.
 */
using JalmeDex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Analytics;
using System;

namespace JalmeDex
{
	public class Ball : UsablePetCareObject
	{
		/// <summary>
		/// Viewport aim point for throws to the player. Only its x is used, as the first argument
		/// to RandomExtensions.NextGaussian, and y is always 0.5.
		/// </summary>
		public static readonly Vector3 TARGET_VIEWPORT = new Vector3(0.8f, 0.5f, 0f);
		/// <summary>
		/// Base spin in degrees per second. Each fling scales it by a random 0.8 to 1.2 and signs
		/// it against the horizontal direction.
		/// </summary>
		public const float ANGULAR_VELOCITY = 90f;
		public const float GRAVITY = 9.81f;
		public float funIncreaseAmount = 2f;
        /// <summary>
        /// The floor's sorting order is applied late in a missed return. The sprite's own order is
        /// restored early in a throw to the pet.
        /// </summary>
        private int backgroundSortingOrder, defaultSortingOrder;
		
		/// <summary>
		/// Half the length of the pet's jump animation, measured in FirstJump. The next pet jump
		/// starts this many seconds before the ball arrives.
		/// </summary>
		private float animationDuration;
		/// <summary>
		/// Target for throws back to the pet. It holds a far-below placeholder until FirstJump
		/// copies the avatar's value.
		/// </summary>
		private Vector3 maxHeadPosition;
		
		public BallTutorialFollower follower;
		
		/// <summary>
		/// TowardPet sets startFlightTime to -1 after triggering the pet jump, so the jump fires
		/// once per flight.
		/// </summary>
		private float startFlightTime, flightDuration;
		private Vector3 velocity;
		private float angularVelocity;
		
		private SpriteRenderer spriteRenderer;
		private Rigidbody2D rigidbody;
		private Collider2D ballCollider;
		private PetAvatar petAvatar;
        private OutsideIndicatorGeneric outsideIndicator;
		
		/// <summary>
		/// Dragging follows the pointer; PreStart falls onto the pet before the first bounce;
		/// PetJumping falls while the pet jumps at it; TowardPlayer and TowardPet are the two throw
		/// directions.
		/// </summary>
		public enum BallPhase
		{
			Dragging,
			PreStart,
			PetJumping,
			TowardPlayer,
			TowardPet
		}
		
		private BallPhase currentPhase;
		
		protected override void Start()
		{
			base.Start();
			
			currentPhase = BallPhase.Dragging;
			
			petAvatar = pet.petObject.activeAvatar;
			ballCollider = GetComponentInChildren<Collider2D>();
			spriteRenderer = GetComponentInChildren<SpriteRenderer>();
			rigidbody = GetComponent<Rigidbody2D>();
			
			// The collider stays off while dragging, so the ball cannot collide before it is
			// released near the pet.
			ballCollider.enabled = false;

            BackgroundFloor floor = PetCareManager.GetInstance().background.GetComponentInChildren<BackgroundFloor>();
            backgroundSortingOrder = floor.sortingOrder;
            defaultSortingOrder = spriteRenderer.sortingOrder;
			
			SetupTransform();
            SetupOutsideIndicator();
		}
		
		private void SetupTransform()
		{
			Vector3 postion = this.transform.position;
			postion.z = 0f;
			
			this.transform.position = postion;
		}


		/// <summary>
		/// Spawns an indicator from a Resources prefab that tracks this ball through the main
		/// camera and previews its sprite. DestroyMe removes it.
		/// </summary>
		private void SetupOutsideIndicator () {
			GameObject outsideIndicatorPrefab = Resources.Load<GameObject>("App/Prefabs/UI/PetCare/OutsideBallIndicator");
            GameObject indicatorObject = (GameObject) Instantiate(outsideIndicatorPrefab, Vector3.zero, Quaternion.identity);
            outsideIndicator = indicatorObject.GetComponent<OutsideIndicatorGeneric>();
            outsideIndicator.cameraToUse = Camera.main;
            outsideIndicator.objectToFollow = this.gameObject;
            outsideIndicator.spriteToPreview = spriteRenderer.sprite;
		}
		
		private void Update()
		{
			
			// An active tutorial removes the ball at once, whatever its phase.
			if(MainUIManager.GetInstance().isTutorialActive) {
				DestroyMe();	
				return;
			}

			switch (currentPhase)
			{
				case BallPhase.Dragging :
					if(Input.GetMouseButton(0)
						&& PetCareManager.GetInstance().currentPetCareObject != null)
					{
						Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
						position.z = 0f;
						this.transform.position = position;
					}					
					
					
					if(Input.GetMouseButtonUp(0))
					{
						Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
						Collider2D[] hits = petAvatar.RaycastColliders(ray);
						Collider2D mainCollider = petAvatar.GetMainCollider(hits);
						
						
							// was it near the pet's head?
							if(Vector3.Angle(Vector3.up, this.transform.position - petAvatar.ballHitPoint.position) < (petAvatar.GetComponent<KittenAvatar>()? 20: 65)
								|| mainCollider != null)
							{
								// A release counts when the offset from the pet's ball hit point
								// is within 20 degrees of straight up (65 for avatars without
								// KittenAvatar), or when the pointer ray hits the pet's main
								// collider. The ball then restarts 1.5 units above the spawn
								// point.
								this.transform.position = (Vector3)petAvatar.BallSpawnPointPos + Vector3.up * 1.5f;
								StartCoroutine(FirstJump());
							}
							else
							{
								DestroyMe();
							}
					}
					break;
				case BallPhase.PreStart :
					// Plain fall with no spin until the first collision bounces it.
					velocity += Vector3.down * GRAVITY * Time.deltaTime;
					transform.position += velocity * Time.deltaTime;
					break;
				case BallPhase.PetJumping :
					velocity += Vector3.down * GRAVITY * Time.deltaTime;
					transform.position += velocity * Time.deltaTime;
					transform.Rotate(Vector3.forward, angularVelocity * Time.deltaTime);
					break;
				case BallPhase.TowardPlayer :
					// Clicks open after half the flight, matching IsClickable; a 1.7 s flight
					// opens at 0.85 s.
					if(Time.time - startFlightTime > flightDuration / 2f)
					{
						if(!ballCollider.enabled)
						{
							ballCollider.enabled = true;
						}
						
						
						// when the timing is right, check if clicked
						bool clickedSuccessfully = false;
						// Clicks over a selected UI object are ignored, and only rays that hit the
						// ball's own collider count.
						if(Input.GetMouseButtonDown(0)
							&& EventSystem.current.currentSelectedGameObject == null)
						{
							RaycastHit2D hitInfo;
							Ray screenRay = Camera.main.ScreenPointToRay(Input.mousePosition);
							if(ballCollider.Raycast(screenRay, out hitInfo))
							{
								FlingTowardsPet();
								clickedSuccessfully = true;
							}
						}
						
						// A successful click has already set a new velocity, so this frame skips
						// the gravity step.
						if(clickedSuccessfully) break;
					}
					
					// Past 110% of the planned flight the ball has passed its target, and it is
					// drawn at the floor's sorting order.
					if(Time.time - startFlightTime > flightDuration * 1.1f)
					{
						spriteRenderer.sortingOrder = backgroundSortingOrder;
					}
					
					velocity += Vector3.down * GRAVITY * Time.deltaTime;
					transform.position += velocity * Time.deltaTime;
					transform.Rotate(Vector3.forward, angularVelocity * Time.deltaTime);
					break;
				case BallPhase.TowardPet :
				
					// Restores the sprite's own order after the first 5% of the throw.
					if(Time.time - startFlightTime > flightDuration * 0.05f)
					{
						spriteRenderer.sortingOrder = defaultSortingOrder;
					}
					
					// Starts the pet jump animationDuration seconds before the planned arrival.
					// With a 1.7 s flight and a 0.4 s duration, it triggers at 1.3 s.
					float timeBeforeHit = (startFlightTime + flightDuration) - (animationDuration);
					if(startFlightTime > 0f && Time.time > timeBeforeHit)
					{
						PetJump();
						startFlightTime = -1f;
					}
					
					velocity += Vector3.down * GRAVITY * Time.deltaTime;
					transform.position += velocity * Time.deltaTime;
					transform.Rotate(Vector3.forward, angularVelocity * Time.deltaTime);
					break;
			}

		}
		
		/// <summary>
		/// Switches to PreStart and plays the pet jump, then polls the animator each frame until
		/// "play jump" is past its halfway point. Half the state's length becomes
		/// animationDuration, and the avatar's maxHeadPosition becomes the throw target.
		/// </summary>
		private System.Collections.IEnumerator FirstJump()
		{
			// Enabled here so that the falling ball can hit the pet and trigger the first fling.
			ballCollider.enabled = true;
			
			velocity = Vector3.zero;
			currentPhase = BallPhase.PreStart;
			
			// Reset head position to get
			maxHeadPosition = Vector3.down * 1000f;
			
			petAvatar.PlayJumpAnimation();
			
			// record the animation so we can time the fling correctly
			for(;;)
			{
				AnimatorStateInfo animState = petAvatar.animator.GetCurrentAnimatorStateInfo(0);
				
				bool isFinishedPlaying = animState.IsName("play jump") && animState.normalizedTime > 0.5f;
				if(isFinishedPlaying)
				{
					// calculate the animation duration; therefore the timings are correct D:
					animationDuration = animState.length * 0.5f;
					Debug.Log("[Ball] Animation Duration: " + animationDuration);
					break;
				}
				
				yield return null;
				Debug.Log("[Ball] First jump loop.");
			}
			
			maxHeadPosition = petAvatar.maxHeadPosition;
			
			Debug.Log(maxHeadPosition);
			Debug.DrawRay(maxHeadPosition, Vector3.back, Color.red, 5f);
		}
		
		private void PetJump()
		{
			currentPhase = BallPhase.PetJumping;
			petAvatar.PlayJumpAnimation();
		}
		
		
		/// <summary>
		/// Turns the collider off until half the flight has passed. Aims near 0.8 of the viewport
		/// width at mid-height, with a flight of 1.53 to 1.87 s, and each such bounce raises the
		/// pet's fun.
		/// </summary>
		private void FlingTowardsPlayer()
		{
			currentPhase = BallPhase.TowardPlayer;
			ballCollider.enabled = false;
			
			Vector3 target = new Vector3(RandomExtensions.NextGaussian(TARGET_VIEWPORT.x, 0.05f, 0.65f, 0.85f), 0.5f, 0f);
			flightDuration = 1.7f * UnityEngine.Random.Range(0.9f, 1.1f);
			FlingTowardsPoint(Camera.main.ViewportToWorldPoint(target), flightDuration);
			
			// increase pet fun
			IncreasePetFun();
			
			// play bounce sfx
			PlayBounceSFX();			
		}
		
		/// <summary>
		/// The collider stays on so the ball can hit the jumping pet and bounce back through
		/// OnCollisionEnter2D.
		/// </summary>
		private void FlingTowardsPet()
		{
			currentPhase = BallPhase.TowardPet;
			ballCollider.enabled = true;
			
			Vector3 target = maxHeadPosition;
			
			Debug.Log("[Ball] Flinging towards Pet at: " + target);
			
			flightDuration = 1.7f * UnityEngine.Random.Range(0.9f, 1.1f);
			FlingTowardsPoint(target, flightDuration);
			
			// play bounce sfx
			PlayBounceSFX();
		}
		
		/// <summary>
		/// PreStart and PetJumping collisions bounce the ball toward the player. A TowardPlayer
		/// collision emits a background effect at the ball and ends the round. Other phases ignore
		/// collisions.
		/// </summary>
		void OnCollisionEnter2D(Collision2D collision)
		{	
			switch(currentPhase)
			{
				case BallPhase.PreStart :
				case BallPhase.PetJumping :
					if(collision.gameObject)
					{
						FlingTowardsPlayer();
					}
					
					break;
				case BallPhase.TowardPlayer :
					if(collision.gameObject)
					{
						BackgroundEmitter emitter = PetCareManager.GetInstance().background.GetComponent<BackgroundEmitter>();
					
						if(emitter != null)
						{
							emitter.EmitAtLocation(this.transform.position, backgroundSortingOrder);
						}
					
						DestroyMe();
					}
					
					break;
				default :
					break;
			}
		}
		
		private void PlayBounceSFX()
		{
            AudioManager.PlayOneShot("ball_bounce");
		}
		
		private void IncreasePetFun()
		{
			pet.funNeed.IncreaseBy(funIncreaseAmount);
			pet.ResetSleepCounter();
			
			AppMain.GetAppMainInstance().player.GetProfileData().statTracker.Add("numberOfTimesPlay", 1);
		}
		
		/// <summary>
		/// Solves constant-gravity motion so the ball reaches target after flightDuration: vx = dx
		/// / t and vy = (dy + g t² / 2) / t. For dy = 1 and t = 1.7, vy = (1 + 14.18) / 1.7 ≈ 8.93.
		/// It reads the flightDuration field, which callers set to the value they pass.
		/// </summary>
		private void FlingTowardsPoint(Vector3 target, float duration)
		{
			float dY = target.y - transform.position.y;
			float dYt = (dY - (-GRAVITY / 2f * (flightDuration * flightDuration))) / flightDuration;

			float dXt = (target.x - transform.position.x) / flightDuration;

			startFlightTime = Time.time;
			
			velocity = new Vector3(dXt, dYt, 0);
			// Spin opposes horizontal travel, so a rightward throw spins with negative z.
			angularVelocity = ANGULAR_VELOCITY * UnityEngine.Random.Range(0.8f, 1.2f) * (dXt > 0f? -1: 1);
			
			
			// scale out
			LeanTween.scale(this.gameObject, new Vector3(1.05f, 0.95f, 1f), 0.1f).setEase(LeanTweenType.easeOutSine);
			// With the preceding tween, these 0.1 s tweens are staggered by delays to squash,
			// stretch, then restore the scale.
			LeanTween.scale(this.gameObject, new Vector3(0.975f, 1.025f, 1f), 0.1f).setEase(LeanTweenType.easeInSine).setDelay(0.1f);
			LeanTween.scale(this.gameObject, Vector3.one , 0.1f).setEase(LeanTweenType.easeOutSine).setDelay(0.2f);
		}
		
		/// <summary>
		/// Polled by BallTutorialFollower each frame. It is true only in the second half of a throw
		/// toward the player.
		/// </summary>
		public bool IsClickable()
		{
			return (currentPhase == BallPhase.TowardPlayer && Time.time - startFlightTime > flightDuration / 2f);
		}
		
		/// <summary>
		/// Also destroys the indicator this ball spawned and any assigned tutorial follower.
		/// </summary>
		public override void DestroyMe()
		{
			base.DestroyMe();
			
			if (this.outsideIndicator != null) {
				Destroy (this.outsideIndicator.gameObject);
			}

			if(this.follower != null)
			{
				Destroy (this.follower.gameObject);	
			}
		}
		
	}
}
