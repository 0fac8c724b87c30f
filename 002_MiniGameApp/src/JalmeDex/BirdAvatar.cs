/*
 * Drives a bird pet's reactions to petting, washing and background rotation, and plays its sounds.
 * Start registers six body-part colliders, and GetTopCollider reduces each set of touched
 * colliders to one part using a fixed priority. The petting and scrubbing updates map that part to
 * animator states, while GetMainCollider folds it into head, wing or body. OnNewAnimatorState
 * plays particles and clips when the animator moves between states. A rotation interaction can
 * trigger a startle one-shot, and lastStartledTime rate-limits it across calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JalmeDex {
	public class BirdAvatar : PetAvatar {
		/// <summary>
		/// State code for wing touches: it is passed to TryPlayAnimation and compared with
		/// currentPetAniState to tell whether the wing animation actually took over.
		/// </summary>
		public const int ANI_TOUCH_WING = 11;
		/// <summary>
		/// Seconds that must pass between rotation startles. For example, a startle at t=20 blocks
		/// any other until after t=32.
		/// </summary>
		public const float STARTLE_ANIMATION_COOLDOWN = 12;

		public Collider2D wingCollider;
		public Collider2D leftLegCollider;
		public Collider2D rightLegCollider;
		public Collider2D plumeCollider;
		
		public ParticleSystem noteSystem;

		/// <summary>
		/// Negative infinity makes the first cooldown check pass at once, because Time.time minus
		/// negative infinity is positive infinity, which is greater than 12.
		/// </summary>
		private float lastStartledTime = float.NegativeInfinity;
		
		protected override void Start() {
			base.Start();
			List<Collider2D> colliders = new List<Collider2D>();
			colliders.Add(headCollider);
			colliders.Add(bodyCollider);
			colliders.Add(wingCollider);
			colliders.Add(leftLegCollider);
			colliders.Add(rightLegCollider);
			colliders.Add(plumeCollider);
			// Replaces the array only after base.Start has run. The order in this list does not
			// decide which part wins a touch; GetTopCollider does.
			this.colliders = colliders.ToArray();
		}

		protected override string[] GetRandomAnimations() {
			return new string[] { "random jump", "random sing" };
		}

		protected override string[] GetExclamationStates() {
			return new string[] {
				"pet left leg",
				"pet right leg",
				"pet plume"
			};
		}

		protected override bool IsIdleAnimation(AnimatorStateInfo state) {
			return state.IsName("petting idle") ||
				state.IsName("petting body") ||
				state.IsName("petting head") ||
				state.IsName("petting wing");
		}

		public override bool UpdatePettingAnimation(Collider2D[] cols, float mouseMoveDistance) {
			Collider2D topCol = GetTopCollider(cols);
			// Leg and plume touches only fire one-shots and fall through to return false. Only the
			// sustained head, body and wing states can return true.
			if (topCol == leftLegCollider) {
				TryPlayOneShot("petting left leg");
			} else if (topCol == rightLegCollider) {
				TryPlayOneShot("petting right leg");
			} else if (topCol == plumeCollider) {
				TryPlayOneShot("petting plume");
			} else if (topCol == null || currentPetAniState == 0) {
				TryPlayAnimation("petting idle", ANI_PET_IDLE);
			} else if (topCol == headCollider) {
				TryPlayAnimation("petting head", ANI_TOUCH_HEAD);
				// Returns true only if the state really switched to the head code. If
				// TryPlayAnimation did not take effect, control drops to return false.
				if (currentPetAniState == ANI_TOUCH_HEAD) {
					return true;
				}
			} else if (topCol == bodyCollider) {
				TryPlayAnimation("petting body", ANI_TOUCH_BODY);
				if (currentPetAniState == ANI_TOUCH_BODY) {
					return true;
				}
			} else if (topCol == wingCollider) {
				TryPlayAnimation("petting wing", ANI_TOUCH_WING);
				if (currentPetAniState == ANI_TOUCH_WING) {
					return true;
				}
			}
			return false;
		}

		public override void UpdateScrubbingAnimation(Collider2D col, float mouseMoveDistance) {
			// Any nonzero movement refreshes the timestamp. After more than 1 second without
			// movement the bird shows wash idle even over a part; for example, with the last move
			// at t=10, a call at t=11.2 plays idle.
			if (mouseMoveDistance != 0) {
				mouseStoppedMovingTime = Time.time;
			}
			if (Time.time - mouseStoppedMovingTime > 1) {
				TryPlayAnimation("wash idle", ANI_NEED_IDLE);
			} else if (col == headCollider) {
				TryPlayAnimation("wash head", ANI_TOUCH_HEAD);
			} else if (col == bodyCollider) {
				TryPlayAnimation("wash body", ANI_TOUCH_BODY);
			} else if (col == wingCollider) {
				TryPlayAnimation("wash wing", ANI_TOUCH_WING);
			} else {
				TryPlayAnimation("wash idle", ANI_NEED_IDLE);
			}
		}
		
		public override void OnInteractWithEnvironment(string interactionName, Hashtable variables) {
			base.OnInteractWithEnvironment(interactionName, variables);
			if (interactionName == "BackgroundRotator") {
				// The entry must hold a boxed float. Unboxing a missing entry or a value of
				// another type throws.
				float rotationAmount = (float) variables["rotationAmount"];
				// The conditions short-circuit left to right, so the one-shot is tried only after
				// the cooldown and only for a rotation magnitude above 5 in either direction (-7
				// passes). The timestamp moves only when TryPlayOneShot reports success.
				if (Time.time - lastStartledTime > STARTLE_ANIMATION_COOLDOWN
					&& Mathf.Abs(rotationAmount) > 5 && TryPlayOneShot("petting plume")) {
					lastStartledTime = Time.time;
					PlayIdle(false);
				}
			}
		}

		protected override void OnNewAnimatorState(AnimatorStateInfo oldState, AnimatorStateInfo newState) {
			base.OnNewAnimatorState(oldState, newState);
			// The note particles run only while the animator is in "random sing": they start on
			// entering it and stop on leaving it.
			if (newState.IsName("random sing")) {
				noteSystem.Play();
			}
			if (oldState.IsName("random sing")) {
				noteSystem.Stop();
			}
			
			// Plays the appreciation SFX when we set the appreciation animation state
			if (newState.IsName("appreciation"))
				AudioManager.PlayOneShot("bird_appreciation", 1f);
			
			// Plays the random sing sfx
			if (newState.IsName("random sing"))
				AudioManager.PlayOneShot("bird_win_stinger_03", 1f);
			
			// Plays the random jump sfx
			if (newState.IsName("random jump"))
				AudioManager.PlayOneShot("bird_startle", 1f);
			
			// Plays the play jump sfx
			if (newState.IsName("play jump"))
				AudioManager.PlayOneShot("bird_startle", 1f);
			
			// Sounds for various needs
			if (!oldState.IsName("need fun") && !oldState.IsName("need clean") && newState.IsName("need food"))
				AudioManager.PlayOneShot("bird_chirp_03", 1f);
			
			// Each need chirp plays only when entering from a state outside the other two needs. A
			// switch such as need fun to need food stays silent.
			if (!oldState.IsName("need clean") && !oldState.IsName("need food") && newState.IsName("need fun"))
				AudioManager.PlayOneShot("bird_chirp_01", 1f);
			
			if (!oldState.IsName("need fun") && !oldState.IsName("need food") && newState.IsName("need clean"))
				AudioManager.PlayOneShot("bird_chirp_04", 1f);
			
			// Plays the petting sfx when petting the body, head or wing
			if (!oldState.IsName("petting head") && !oldState.IsName("petting body") && !oldState.IsName("petting wing") && newState.IsName("petting body"))
				AudioManager.PlayOneShot("bird_chirp_01", 1f);
			
			// Each petting chirp plays only when arriving from outside the head, body and wing
			// petting states. Moving between those three plays nothing.
			if (!oldState.IsName("petting head") && !oldState.IsName("petting body") && !oldState.IsName("petting wing") && newState.IsName("petting head"))
				AudioManager.PlayOneShot("bird_chirp_01", 1f);
			
			if (!oldState.IsName("petting head") && !oldState.IsName("petting body") && !oldState.IsName("petting wing") && newState.IsName("petting wing"))
				AudioManager.PlayOneShot("bird_chirp_01", 1f);
			
			// Plays the sfx for petting the plume & legs
			if (newState.IsName("pet plume") || newState.IsName("pet left leg") || newState.IsName("pet right leg")) {
				// These are the exclamation states, and the startle plays on every entry, even
				// when one follows another.
				AudioManager.PlayOneShot("bird_startle", 1f);
			}
			
			// Plays sfx when washing colliders
			if (oldState.IsName("wash idle") && newState.IsName("wash body"))
				AudioManager.PlayOneShot("bird_chirp_01", 1f);
			
			// Wash chirps fire only when leaving wash idle. A direct head-to-body switch, or wash
			// wing, plays nothing.
			if (oldState.IsName("wash idle") && newState.IsName("wash head"))
				AudioManager.PlayOneShot("bird_chirp_01", 1f);
		}

		public override Collider2D GetMainCollider(Collider2D[] cols) {
			// The plume counts as head, and the legs count as body. The method returns null when
			// no registered part is touched.
			Collider2D topCollider = GetTopCollider(cols);

			if (topCollider == headCollider || topCollider == plumeCollider) {
				return headCollider;
			} else if (topCollider == wingCollider) {
				return wingCollider;
			} else if (topCollider == bodyCollider ||
				topCollider == leftLegCollider || topCollider == rightLegCollider) {
				return bodyCollider;
			}

			return null;
		}
		
		private Collider2D GetTopCollider(Collider2D[] cols) {
			// The outer loop walks this priority and the inner loop scans cols, so the first part
			// in priority order that is present wins. For example, cols {body, plume} returns
			// plume, at index 1, ahead of body, at index 3. An empty cols returns null.
			Collider2D[] priorityOrder = new Collider2D[] {
				headCollider, plumeCollider, wingCollider,
				bodyCollider, leftLegCollider, rightLegCollider
			};
			for (int i = 0; i < priorityOrder.Length; i++) {
				for (int j = 0; j < cols.Length; j++) {
					if (cols[j] == priorityOrder[i]) {
						return cols[j];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Both SFX overrides play their bird clip at volume 1 without checking any state.
		/// </summary>
		public override void PlayStartleSFX() {
			AudioManager.PlayOneShot("bird_startle", 1f);
		}
		
		public override void PlayAppreciationSFX() {
			AudioManager.PlayOneShot("bird_appreciation", 1f);
		}
	}
}
