/*
 * Gives the base pet avatar a mouse's body parts, petting reactions and chatter sounds. Start adds
 * the eight part colliders to the shared collider list, so raycast filtering in the base class can
 * find them. UpdatePettingAnimation ranks the touched colliders by a fixed priority. It then fires
 * a rate-limited one-shot for a small part, or asks for a sustained idle, head or body state.
 * OnNewAnimatorState is reached from the base Update each time the layer-0 animator state changes,
 * and it picks sounds from the old and new state names.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JalmeDex {
	public class MouseAvatar : PetAvatar {
		public const float ANIM_TAIL_DURATION = 0.5f;

		public Collider2D noseCollider;
		public Collider2D leftEarCollider;
		public Collider2D rightEarCollider;
		public Collider2D tailCollider;
		public Collider2D leftFootCollider;
		public Collider2D rightFootCollider;

		private readonly string[] RANDOM_ANIMATIONS = new string[]{ "random nose", "random jump", "random ear left", "random ear right" };

		/// <summary>
		/// base.Start runs first so accessories and dirt sprites are set up. The array built here
		/// then becomes the only set of colliders that RaycastColliders and IsHitCollider accept,
		/// so a part left out of it can never be touched.
		/// </summary>
		protected override void Start(){
			base.Start();
			List<Collider2D> cols = new List<Collider2D>();
			cols.Add(headCollider);
			cols.Add(bodyCollider);
			cols.Add(noseCollider);
			cols.Add(leftEarCollider);
			cols.Add(rightEarCollider);
			cols.Add(tailCollider);
			cols.Add(leftFootCollider);
			cols.Add(rightFootCollider);
			colliders = cols.ToArray();
		}

		protected override string[] GetRandomAnimations(){ return RANDOM_ANIMATIONS; }

		protected override string[] GetExclamationStates(){ return new string[]{ "tail touch", "touch left leg", "touch right leg" }; }

		/// <summary>
		/// Part branches are tested before the null/ANI_NONE branch. Small parts can fire one-shots
		/// at any time, but head and body need a claimed state first. Example: a first touch on the
		/// head while the state is ANI_NONE plays "petting idle", and only later frames reach the
		/// head branch. Returns true only once head or body petting is the current state.
		/// </summary>
		public override bool UpdatePettingAnimation(Collider2D[] cols, float mouseMoveDistance) {
			Collider2D topCollider = GetTopCollider(cols);
			if(topCollider == tailCollider){
				// The tail flips only when the one-shot actually fired, which TryPlayOneShot
				// allows at most once per 2-second interval.
				if(TryPlayOneShot("petting tail")){
					FlipTail();
				}
			}else if(topCollider == noseCollider){
				TryPlayOneShot("petting nose");
			}else if(topCollider == leftEarCollider){
				TryPlayOneShot("petting left ear");
			}else if(topCollider == rightEarCollider){
				TryPlayOneShot("petting right ear");
			}else if(topCollider == leftFootCollider){
				TryPlayOneShot("petting left foot");
			}else if(topCollider == rightFootCollider){
				TryPlayOneShot("petting right foot");
			}else if(topCollider == null || currentPetAniState == ANI_NONE){
				TryPlayAnimation ("petting idle", ANI_PET_IDLE);
			}else if(topCollider == headCollider){
				TryPlayAnimation("petting head", ANI_TOUCH_HEAD);
				// Checked after the request because TryPlayAnimation may defer the trigger for its
				// minimum durations; the head may move only once the state is really active.
				if(currentPetAniState == ANI_TOUCH_HEAD){ return true; }
			}else if(topCollider == bodyCollider){
				TryPlayAnimation("petting body", ANI_TOUCH_BODY);
				if(currentPetAniState == ANI_TOUCH_BODY){ return true; }
			}
			return false;
		}

		/// <summary>
		/// The target X scale is the sign of the negated current scale, so the tail mirrors, going
		/// from 1 to -1 or from -1 to 1 over 0.5 s.
		/// </summary>
		void FlipTail () {
			LeanTween.scaleX(tailCollider.gameObject, Mathf.Sign(tailCollider.transform.localScale.x * -1), ANIM_TAIL_DURATION).setEase(LeanTweenType.easeOutQuad);
		}

		protected override void OnNewAnimatorState(AnimatorStateInfo oldState, AnimatorStateInfo newState){
			base.OnNewAnimatorState(oldState, newState);
			if(newState.IsName("nose twitch") || newState.IsName("random nose twitch")){
				AudioManager.PlayOneShot("chatter_nose_interaction");
			}
			if(newState.IsName("random ear left") || newState.IsName("random ear right")){
				AudioManager.PlayOneShot("chatter_tail_interact");
			}
			if(newState.IsName("appreciation") || newState.IsName("random jump") || newState.IsName ("play jump")){
				AudioManager.PlayOneShot("chatter_happy2");
			}
			// Need sounds play only when entering from a non-need state, so switching straight
			// from one need state to another is silent. Likewise, moving between head and body
			// petting below makes no new sound.
			if(!oldState.IsName("need fun") && !oldState.IsName("need clean") && newState.IsName("need food")){
				AudioManager.PlayOneShot("chatter_hungry");
			}
			if(!oldState.IsName("need clean") && !oldState.IsName("need food") && newState.IsName("need fun")){
				AudioManager.PlayOneShot("chatter_sad");
			}
			if(!oldState.IsName("need fun") && !oldState.IsName("need food") && newState.IsName("need clean")){
				AudioManager.PlayOneShot("chatter_sad");
			}
			if(!oldState.IsName("petting head") && !oldState.IsName("petting body") && newState.IsName("petting body")){
				AudioManager.PlayOneShot("chatter_happy1");
			}
			if(!oldState.IsName("petting head") && !oldState.IsName("petting body") && newState.IsName("petting head")){
				AudioManager.PlayOneShot("chatter_happy3");
			}
			if(newState.IsName("tail touch") || newState.IsName("ear twitch left") || newState.IsName("ear twitch right") || newState.IsName("touch left leg") || newState.IsName("touch right leg")){
				AudioManager.PlayOneShot("chatter_tail_interact");
			}
			if(oldState.IsName("wash idle") && newState.IsName("wash body")){
				AudioManager.PlayOneShot("chatter_happy1");
			}
			if(oldState.IsName("wash idle") && newState.IsName("wash head")){
				AudioManager.PlayOneShot("chatter_happy3");
			}
		}

		/// <summary>
		/// Folds the top-priority part into its group: face parts count as head, and tail and feet
		/// count as body. Returns null when nothing registered was touched.
		/// </summary>
		public override Collider2D GetMainCollider(Collider2D[] cols){
			Collider2D col = GetTopCollider(cols);
			if(col == noseCollider || col == headCollider || col == leftEarCollider || col == rightEarCollider){
				return headCollider;
			}else if(col == bodyCollider || col == tailCollider || col == leftFootCollider || col == rightFootCollider){
				return bodyCollider;
			}else{
				return null;
			}
		}

		/// <summary>
		/// The first entry of touchOrder found anywhere in cols wins, whatever its position in
		/// cols. Example: cols {tail, nose} gives nose. An empty array gives null.
		/// </summary>
		private Collider2D GetTopCollider(Collider2D[] cols){
			Collider2D[] touchOrder = new Collider2D[]{
				noseCollider,
				headCollider,
				leftFootCollider, rightFootCollider,
				bodyCollider,
				leftEarCollider, rightEarCollider,
				tailCollider
			};
			for(int i = 0; i < touchOrder.Length; i++){
				for(int j = 0; j < cols.Length; j++){
					if(cols[j] == touchOrder[i]){
						return cols[j];
					}
				}
			}
			return null;
		}

		public override string GetSleepSFX() {
			return "chatter_sleep";
		}
	}
}
