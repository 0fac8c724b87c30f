/*
 * Handles a frog pet's touch reactions and sounds. Start registers six colliders: head, body, two
 * arms and two feet. GetTopCollider reduces touches to one part by a fixed priority.
 * UpdatePettingAnimation plays one-shots for the arms and feet, and sustained states for the head
 * and body. GetMainCollider folds everything into head or body. OnNewAnimatorState plays
 * appreciation, need and surprised clips based on the states being left and entered.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JalmeDex {
	public class FrogAvatar : PetAvatar {
		public Collider2D leftArmCollider;
		public Collider2D rightArmCollider;
		public Collider2D leftFootCollider;
		public Collider2D rightFootCollider;

		/// <summary>
		/// The same array instance is returned on every GetRandomAnimations call.
		/// </summary>
		private readonly string[] RANDOM_ANIMATIONS = new string[] { "random jump" };

		protected override void Start() {
			base.Start();
			List<Collider2D> colliders = new List<Collider2D>();
			colliders.Add(headCollider);
			colliders.Add(bodyCollider);
			colliders.Add(leftArmCollider);
			colliders.Add(rightArmCollider);
			colliders.Add(leftFootCollider);
			colliders.Add(rightFootCollider);
			this.colliders = colliders.ToArray();
		}

		protected override string[] GetRandomAnimations() {
			return RANDOM_ANIMATIONS;
		}

		protected override string[] GetExclamationStates() {
			return new string[] {
				"touch left arm",
				"touch right arm",
				"touch left leg",
				"touch right leg"
			};
		}

		public override bool UpdatePettingAnimation(Collider2D[] cols, float mouseMoveDistance) {
			Collider2D topCol = GetTopCollider(cols);
			// Arm and foot touches only fire one-shots and end in return false.
			if (topCol == leftArmCollider) {
				TryPlayOneShot("petting right arm");
			} else if (topCol == rightArmCollider) {
				TryPlayOneShot("petting left arm");
			} else if (topCol == leftFootCollider) {
				TryPlayOneShot("petting left foot");
			} else if (topCol == rightFootCollider) {
				TryPlayOneShot("petting right foot");
			} else if (topCol == null || currentPetAniState == 0) {
				TryPlayAnimation("petting idle", ANI_PET_IDLE);
			} else if (topCol == headCollider) {
				TryPlayAnimation("petting head", ANI_TOUCH_HEAD);
				// Reports true only after the head state has really replaced the previous one.
				if (currentPetAniState == ANI_TOUCH_HEAD) {
					return true;
				}
			} else if (topCol == bodyCollider) {
				TryPlayAnimation("petting body", ANI_TOUCH_BODY);
				if (currentPetAniState == ANI_TOUCH_BODY) {
					return true;
				}
			}
			return false;
		}

		protected override void OnNewAnimatorState(AnimatorStateInfo oldState, AnimatorStateInfo newState) {
			base.OnNewAnimatorState(oldState, newState);
			
			// Plays the appreciation SFX when we set the appreciation animation state
			if (newState.IsName("appreciation") || newState.IsName("random jump") || newState.IsName("play jump"))
				AudioManager.PlayOneShot("frog_appreciation", 1);
			
			// Sounds for various needs
			if (!oldState.IsName("need fun") && !oldState.IsName("need clean") && newState.IsName("need food"))
				AudioManager.PlayOneShot("frog_hungry", 1f);
			
			// As with food, a need clip is skipped when the frog moves directly from one need
			// state to another.
			if (!oldState.IsName("need clean") && !oldState.IsName("need food") && newState.IsName("need fun"))
				AudioManager.PlayOneShot("frog_wanttoplay", 1f);
			
			if (!oldState.IsName("need fun") && !oldState.IsName("need food") && newState.IsName("need clean"))
				AudioManager.PlayOneShot("frog_dirty", 1f);
			
			// Plays a surprised SFX clip
			string[] exclamationStates = GetExclamationStates();
			
			// Plays the surprised clip on entering any of the four touch states returned by
			// GetExclamationStates.
			for (int i = 0; i < exclamationStates.Length; i++) {
				if (newState.IsName(exclamationStates[i])) {
					AudioManager.PlayOneShot("frog_surprised", 1f);
				}	
			}
		}

		public override Collider2D GetMainCollider(Collider2D[] cols) {
			// Only an exact head hit maps to head. The feet and arms all count as body, and
			// anything else gives null.
			Collider2D topCollider = GetTopCollider(cols);

			if (topCollider == headCollider) {
				return headCollider;
			} else if (topCollider == bodyCollider || topCollider == leftFootCollider ||
				topCollider == rightFootCollider || topCollider == leftArmCollider || topCollider == rightArmCollider) {
				return bodyCollider;
			}

			return null;
		}
		
		private Collider2D GetTopCollider(Collider2D[] cols) {
			// The arms come last, so an arm wins only when no head, foot or body collider is
			// touched. For example, cols {rightArm, body} yields body, and petting then plays the
			// body state rather than the arm one-shot.
			Collider2D[] priorityOrder = new Collider2D[] {
				headCollider, leftFootCollider, rightFootCollider,
				bodyCollider, leftArmCollider, rightArmCollider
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
			return "frog_sleep";
		}
	}
}
