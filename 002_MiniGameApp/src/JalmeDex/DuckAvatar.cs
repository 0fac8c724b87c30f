/*
 * Handles a duck pet's petting and washing animations and its sound effects. Start registers seven
 * colliders, including only a right wing. GetTopCollider picks one touched part by a fixed
 * priority that puts the nose first. The petting and scrubbing updates turn that part into
 * animator states, and GetMainCollider reduces it to head, right wing or body. OnNewAnimatorState
 * reuses the exclamation list to choose the surprised clip, and also plays one clip for each need
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JalmeDex {
	public class DuckAvatar : PetAvatar {
		/// <summary>
		/// Shared with TryPlayAnimation and the currentPetAniState check for both petting and
		/// washing the right wing.
		/// </summary>
		public const int ANI_TOUCH_WING = 11;
		public const float STARTLE_ANIMATION_COOLDOWN = 12;

		public Collider2D rightWingCollider;
		public Collider2D leftLegCollider;
		public Collider2D rightLegCollider;
		public Collider2D noseCollider;
		public Collider2D tailCollider;
		
		private float lastStartledTime = float.NegativeInfinity;
		
		protected override void Start() {
			base.Start();
			List<Collider2D> colliders = new List<Collider2D>();
			colliders.Add(headCollider);
			colliders.Add(bodyCollider);
			colliders.Add(noseCollider);
			colliders.Add(leftLegCollider);
			colliders.Add(rightLegCollider);
			colliders.Add(rightWingCollider);
			colliders.Add(tailCollider);
			this.colliders = colliders.ToArray();
		}

		protected override string[] GetRandomAnimations() {
			// The duck supplies no random animations.
			return new string[] { };
		}

		/// <summary>
		/// These names also drive the surprised clip in OnNewAnimatorState, so adding a state here
		/// gives it that sound.
		/// </summary>
		protected override string[] GetExclamationStates() {
			return new string[] {
				"touch left leg",
				"touch right leg",
				"touch snout",
				"touch tail"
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
			// Legs, nose and tail are one-shots that always end in return false. Only head, wing
			// and body can report true.
			if (topCol == leftLegCollider) {
				TryPlayOneShot("petting right leg");
			} else if (topCol == rightLegCollider) {
				TryPlayOneShot("petting left leg");
			} else if (topCol == noseCollider) {
				TryPlayOneShot("petting nose");
			} else if (topCol == tailCollider) {
				TryPlayOneShot("petting tail");
			} else if (topCol == null || currentPetAniState == 0) {
				TryPlayAnimation("petting idle", ANI_PET_IDLE);
			} else if (topCol == headCollider) {
				TryPlayAnimation("petting head", ANI_TOUCH_HEAD);
				if (currentPetAniState == ANI_TOUCH_HEAD) {
					return true;
				}
			} else if (topCol == rightWingCollider) {
				TryPlayAnimation("petting wing", ANI_TOUCH_WING);
				if (currentPetAniState == ANI_TOUCH_WING) {
					return true;
				}
			} else if (topCol == bodyCollider) {
				TryPlayAnimation("petting body", ANI_TOUCH_BODY);
				if (currentPetAniState == ANI_TOUCH_BODY) {
					// True only once currentPetAniState actually equals the body code after the
					// request.
					return true;
				}
			}
			return false;
		}

		public override void UpdateScrubbingAnimation(Collider2D col, float mouseMoveDistance) {
			// A nonzero move refreshes the timestamp. More than 1 second of stillness forces wash
			// idle, and so do nose, legs and tail.
			if (mouseMoveDistance != 0) {
				mouseStoppedMovingTime = Time.time;
			}
			if (Time.time - mouseStoppedMovingTime > 1) {
				TryPlayAnimation("wash idle", ANI_NEED_IDLE);
			} else if (col == headCollider) {
				TryPlayAnimation("wash head", ANI_TOUCH_HEAD);
			} else if (col == bodyCollider) {
				TryPlayAnimation("wash body", ANI_TOUCH_BODY);
			} else if (col == rightWingCollider) {
				TryPlayAnimation("wash wing", ANI_TOUCH_WING);
			} else {
				TryPlayAnimation("wash idle", ANI_NEED_IDLE);
			}
		}
		
		public override void OnInteractWithEnvironment(string interactionName, Hashtable variables) {
			// Only forwards to the base, so the duck has no rotation startle.
			base.OnInteractWithEnvironment(interactionName, variables);
		}

		protected override void OnNewAnimatorState(AnimatorStateInfo oldState, AnimatorStateInfo newState) {
			base.OnNewAnimatorState(oldState, newState);
			
			string[] exclamationStates = GetExclamationStates();
			
			// The exclamation names all differ, so entering a state matches at most one of them
			// and plays the surprised clip once.
			for (int i = 0; i < exclamationStates.Length; i++) {
				if (newState.IsName(exclamationStates[i])) {
					AudioManager.PlayOneShot("duck_surprised", 1f);
				}	
			}
			
			// Plays the appreciation SFX when we set the appreciation animation state
			if (newState.IsName("appreciation"))
				AudioManager.PlayOneShot("duck_appreciation", 1f);
			
			// Each need clip plays on every entry into that state, whatever the previous state
			// was.
			if (newState.IsName("need clean"))
				AudioManager.PlayOneShot("duck_dirty", 1f);
			
			if (newState.IsName("need food"))
				AudioManager.PlayOneShot("duck_hungry", 1f);
			
			if (newState.IsName("need fun"))
				AudioManager.PlayOneShot("duck_wanttoplay", 1f);
		}

		public override Collider2D GetMainCollider(Collider2D[] cols) {
			Collider2D topCollider = GetTopCollider(cols);

			// The nose counts as head, the tail as right wing, and the legs as body. The method
			// returns null if nothing registered is touched.
			if (topCollider == headCollider || topCollider == noseCollider) {
				return headCollider;
			} else if (topCollider == rightWingCollider || topCollider == tailCollider) {
				return rightWingCollider;
			} else if (topCollider == bodyCollider ||
				topCollider == leftLegCollider || topCollider == rightLegCollider) {
				return bodyCollider;
			}

			return null;
		}
		
		private Collider2D GetTopCollider(Collider2D[] cols) {
			// The outer loop runs over this order, so the nose beats everything and the body loses
			// to every other part. For example, cols {body, tail} returns tail. An empty cols
			// gives null.
			Collider2D[] priorityOrder = new Collider2D[] {
				noseCollider, rightWingCollider, headCollider,
				leftLegCollider, rightLegCollider, tailCollider, bodyCollider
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

		public override string GetSleepSFX() {
			return "duck_sleep";
		}
	}
}
