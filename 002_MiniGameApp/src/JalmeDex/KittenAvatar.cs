/*
 * Handles a kitten pet's touch and wash reactions, sounds and accessory display. Start registers
 * seven colliders, and GetTopCollider ranks the ears ahead of the head. The petting and scrubbing
 * updates map the winning part to animator states, and GetMainCollider folds it into head or body.
 * The accessory overrides first call the base, then hide the default collar when a neck item is
 * worn. They also draw the top hat on a lower sorting order and hide the ear objects under the
 * crown. OnNewAnimatorState plays surprised, appreciation and need clips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JalmeDex {
	public class KittenAvatar : PetAvatar {
		/// <summary>
		/// Sorting orders for the head accessory. The top hat gets 19 instead of 25, so it draws
		/// beneath any renderer in the same sorting layer whose order is above 19.
		/// </summary>
		public const int DEFAULT_HEAD_ACCESSORY_LAYER = 25;
		public const int BEHIND_EARS_HEAD_ACCESSORY_LAYER = 19;

		public const int ANI_TOUCH_WING = 11;

		public const float STARTLE_ANIMATION_COOLDOWN = 12;

		public GameObject defaultCollar;
		/// <summary>
		/// Shown or hidden as a group by SetHeadAccessory, depending on whether the crown is
		/// equipped.
		/// </summary>
		public GameObject[] earObjects;

		public Collider2D leftEarCollider;
		public Collider2D rightEarCollider;
		public Collider2D leftLegCollider;
		public Collider2D rightLegCollider;
		public Collider2D tailCollider;
		
		private float lastStartledTime = float.NegativeInfinity;

		protected override void Start() {
			base.Start();
			List<Collider2D> colliders = new List<Collider2D>();
			colliders.Add(headCollider);
			colliders.Add(bodyCollider);
			colliders.Add(leftLegCollider);
			colliders.Add(rightLegCollider);
			colliders.Add(leftEarCollider);
			colliders.Add(rightEarCollider);
			colliders.Add(tailCollider);
			this.colliders = colliders.ToArray();
		}

		protected override string[] GetRandomAnimations() {
			return new string[] {
				"random ear left",
				"random ear right",
				"random leg left",
				"random leg right"
			};
		}

		protected override string[] GetExclamationStates() {
			// "sleep from" is included, so entering that state also plays the surprised clip.
			return new string[] { "touch tail", "sleep from" };
		}

		protected override bool IsIdleAnimation(AnimatorStateInfo state) {
			// The kitten has no wing, so only idle, body and head petting count here.
			return state.IsName("petting idle") ||
				state.IsName("petting body") ||
				state.IsName("petting head");
		}

		public override bool UpdatePettingAnimation(Collider2D[] cols, float mouseMoveDistance) {
			Collider2D topCol = GetTopCollider(cols);
			// Legs, ears and tail are one-shots that fall through to return false. Only the head
			// and body can return true.
			if (topCol == leftLegCollider) {
				TryPlayOneShot("petting left leg");
			} else if (topCol == rightLegCollider) {
				TryPlayOneShot("petting right leg");
			} else if (topCol == leftEarCollider) {
				TryPlayOneShot("petting left ear");
			} else if (topCol == rightEarCollider) {
				TryPlayOneShot("petting right ear");
			} else if (topCol == tailCollider) {
				TryPlayOneShot("petting tail");
			} else if (topCol == null || currentPetAniState == 0) {
				TryPlayAnimation("petting idle", ANI_PET_IDLE);
			} else if (topCol == headCollider) {
				TryPlayAnimation("petting head", ANI_TOUCH_HEAD);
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

		public override void UpdateScrubbingAnimation(Collider2D col, float mouseMoveDistance) {
			// Unlike a plain zero test, a move whose magnitude is at most Mathf.Epsilon counts as
			// still and does not refresh the timestamp.
			if (System.Math.Abs(mouseMoveDistance) > Mathf.Epsilon) {
				mouseStoppedMovingTime = Time.time;
			}
			// More than 1 second since the last counted move forces wash idle. For example, a move
			// at t=5 followed by a call at t=6.5 gives idle.
			if (Time.time - mouseStoppedMovingTime > 1) {
				TryPlayAnimation("wash idle", ANI_NEED_IDLE);
			} else if (col == headCollider) {
				TryPlayAnimation("wash head", ANI_TOUCH_HEAD);
			} else if (col == bodyCollider) {
				TryPlayAnimation("wash body", ANI_TOUCH_BODY);
			} else {
				TryPlayAnimation("wash idle", ANI_NEED_IDLE);
			}
		}
		
		public override void OnInteractWithEnvironment(string interactionName, Hashtable variables) {
			base.OnInteractWithEnvironment(interactionName, variables);
		}

		protected override void OnNewAnimatorState(AnimatorStateInfo oldState, AnimatorStateInfo newState) {
			base.OnNewAnimatorState(oldState, newState);
			
			string[] exclamationStates = GetExclamationStates();
			
			// The names differ, so the surprised clip plays at most once per transition.
			for (int i = 0; i < exclamationStates.Length; i++) {
				if (newState.IsName(exclamationStates[i])) {
					AudioManager.PlayOneShot("kitten_surprised", 1f);
				}	
			}
			
			// Plays the appreciation SFX when we set the appreciation animation state
			if (newState.IsName("appreciation"))
				AudioManager.PlayOneShot("kitten_levelup", 1f);
			
			if (newState.IsName("need clean"))
				AudioManager.PlayOneShot("kitten_wanttoplay", 1f);
			
			if (newState.IsName("need food"))
				AudioManager.PlayOneShot("kitten_hungry", 1f);
			
			if (newState.IsName("need fun"))
				AudioManager.PlayOneShot("kitten_noticeme", 1f);			
		}

		public override Collider2D GetMainCollider(Collider2D[] cols) {
			Collider2D topCollider = GetTopCollider(cols);

			// The ears count as head, while the legs and tail count as body. The method returns
			// null when nothing registered is touched.
			if (topCollider == headCollider || topCollider == leftEarCollider || topCollider == rightEarCollider) {
				return headCollider;
			} else if (topCollider == bodyCollider ||
				topCollider == leftLegCollider || topCollider == rightLegCollider || topCollider == tailCollider) {
				return bodyCollider;
			}

			return null;
		}
		
		private Collider2D GetTopCollider(Collider2D[] cols) {
			// The ears come before the head, so a touch over both an ear and the head plays the
			// ear one-shot instead of head petting. The body comes last, and an empty cols gives
			// null.
			Collider2D[] touchOrder = new Collider2D[] {
				leftEarCollider, rightEarCollider, headCollider,
				leftLegCollider, rightLegCollider, tailCollider, bodyCollider
			};
			for (int i = 0; i < touchOrder.Length; i++) {
				for (int j = 0; j < cols.Length; j++) {
					if (cols[j] == touchOrder[i]) {
						return cols[j];
					}
				}
			}
			return null;
		}

		public override void SetNeckAccessory(AccessoryEquip equip) {
			base.SetNeckAccessory(equip);
			// These run after base.SetNeckAccessory: the collar renderers are on only when no
			// equip is given, and neckAccessory is enabled in exactly the opposite case.
			Renderer[] renderers = defaultCollar.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renderers.Length; i++) {
				renderers[i].enabled = equip == null;
			}
			neckAccessory.enabled = equip != null;
		}

		public override void SetHeadAccessory(AccessoryEquip equip) {
			base.SetHeadAccessory(equip);
			// A null equip, or any item but the top hat, resets the order to 25, so removing the
			// hat restores the default layering.
			if (equip != null && equip.itemID == "head_tophat") {
				headAccessory.sortingOrder = BEHIND_EARS_HEAD_ACCESSORY_LAYER;
			} else {
				headAccessory.sortingOrder = DEFAULT_HEAD_ACCESSORY_LAYER;
			}
			// Only the crown hides the ears. Any other item, or null, turns every ear object back
			// on, so taking the crown off shows the ears again.
			if (equip != null && equip.itemID == "head_crown") {
				for (int i = 0; i < earObjects.Length; i++) {
					earObjects[i].SetActive(false);
				}
			} else {
				for (int i = 0; i < earObjects.Length; i++) {
					earObjects[i].SetActive(true);
				}
			}
		}

		public override string GetSleepSFX() {
			return "kitten_sleep";
		}
	}
}
