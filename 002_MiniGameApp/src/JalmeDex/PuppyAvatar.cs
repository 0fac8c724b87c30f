/*
 * Puppy-specific behaviour for PetAvatar. Start registers eight colliders, and GetTopCollider
 * ranks touched colliders so that nose, ears and head win over legs, tail and body.
 * UpdatePettingAnimation maps the top collider to a clip: small parts play one-shots, and only
 * head or body petting is reported as a counted stroke. GetMainCollider collapses the small parts
 * onto head or body. Animator state changes trigger puppy sounds, and SetNeckAccessory swaps the
 * built-in collar for an equipped neck item.
 */
using System.Collections.Generic;

namespace JalmeDex
{
	public class PuppyAvatar : PetAvatar
	{
		public const int ANI_TOUCH_WING = 11;
		public const float STARTLE_ANIMATION_COOLDOWN = 12f;

		public UnityEngine.GameObject defaultCollar;
		public UnityEngine.Collider2D leftEarCollider;
		public UnityEngine.Collider2D rightEarCollider;
		public UnityEngine.Collider2D leftLegCollider;
		public UnityEngine.Collider2D rightLegCollider;
		public UnityEngine.Collider2D noseCollider;
		public UnityEngine.Collider2D tailCollider;
		
		private float lastStartledTime = float.NegativeInfinity;

		protected override void Start ()
		{
			base.Start ();
			
			List<UnityEngine.Collider2D> colList = new List<UnityEngine.Collider2D>();
			colList.Add(headCollider);
			colList.Add(bodyCollider);
			colList.Add(noseCollider);
			colList.Add(leftLegCollider);
			colList.Add(rightLegCollider);
			colList.Add(leftEarCollider);
			colList.Add(rightEarCollider);
			colList.Add(tailCollider);
			colliders = colList.ToArray();
		}
		
		protected override string[] GetRandomAnimations ()
		{
			return new string[] { "random ear left", "random ear right", "random nose" };
		}
		
		protected override string[] GetExclamationStates ()
		{
			return new string[] { "touch left leg", "touch right leg", "touch tail", "sleep from" };
		}
		
		protected override bool IsIdleAnimation (UnityEngine.AnimatorStateInfo state)
		{
			return state.IsName("petting idle") || state.IsName("petting body") || state.IsName("petting head");
		}

		/// <summary>
		/// Small parts are checked before the null and ANI_NONE case, so touching one always tries
		/// a one-shot. True is returned only when the head or body state is actually current, and
		/// that is what PettingManager counts.
		/// </summary>
		public override bool UpdatePettingAnimation (UnityEngine.Collider2D[] cols, float mouseMoveDistance)
		{
			UnityEngine.Collider2D hitCol = GetTopCollider(cols);
			if (hitCol == leftLegCollider) {
				TryPlayOneShot ("petting right leg");
			} else if (hitCol == rightLegCollider) {
				TryPlayOneShot ("petting left leg");
			} else if (hitCol == noseCollider) {
				TryPlayOneShot ("petting nose");
			} else if (hitCol == leftEarCollider){
				TryPlayOneShot ("petting left ear");
			} else if (hitCol == rightEarCollider){
				TryPlayOneShot ("petting right ear");
			}else if (hitCol == tailCollider) {
				TryPlayOneShot ("petting tail");
			}else if (hitCol == null || currentPetAniState == ANI_NONE) {
				TryPlayAnimation ("petting idle", ANI_PET_IDLE);
			} else if (hitCol == headCollider) {
				TryPlayAnimation ("petting head", ANI_TOUCH_HEAD);
				
				if (currentPetAniState == ANI_TOUCH_HEAD)
					return true;
			} else if (hitCol == bodyCollider) {
				TryPlayAnimation ("petting body", ANI_TOUCH_BODY);
				if (currentPetAniState == ANI_TOUCH_BODY)
					return true;
			}
			
			return false;
		}

		/// <summary>
		/// mouseStoppedMovingTime is refreshed on every frame with movement. After more than one
		/// second without movement, wash idle plays whatever part is touched. Parts other than head
		/// and body also fall back to wash idle.
		/// </summary>
		public override void UpdateScrubbingAnimation(UnityEngine.Collider2D col, float mouseMoveDistance)
		{
			
			if(System.Math.Abs(mouseMoveDistance) > UnityEngine.Mathf.Epsilon)
			{
				mouseStoppedMovingTime = UnityEngine.Time.time;
			}
			
			if(UnityEngine.Time.time-mouseStoppedMovingTime > 1)
			{
				TryPlayAnimation ("wash idle", ANI_NEED_IDLE);
			}
			else if (col == headCollider) {
				TryPlayAnimation ("wash head", ANI_TOUCH_HEAD);
			} else if (col == bodyCollider) {
				TryPlayAnimation ("wash body", ANI_TOUCH_BODY);
			}else{
				TryPlayAnimation ("wash idle", ANI_NEED_IDLE);
			}
		}
		
		public override void OnInteractWithEnvironment(string interactionName, System.Collections.Hashtable variables)
		{
			base.OnInteractWithEnvironment(interactionName, variables);
		}
		
		protected override void OnNewAnimatorState (UnityEngine.AnimatorStateInfo oldState, UnityEngine.AnimatorStateInfo newState)
		{
			base.OnNewAnimatorState (oldState, newState);
			
			// Any state listed as an exclamation, including sleep from, plays the surprised sound.
			string[] surprisedStates = GetExclamationStates ();
			for (int i = 0; i < surprisedStates.Length; i++) {
				if (newState.IsName (surprisedStates [i])) {
					AudioManager.PlayOneShot ("puppy_surprised");
				}
			}
			
			if(newState.IsName("appreciation"))
			{
				AudioManager.PlayOneShot ("puppy_appreciation");
			}
			
			if (newState.IsName ("need clean")) {
				AudioManager.PlayOneShot ("puppy_dirty");
			}
			
			if (newState.IsName ("need food")) {
				AudioManager.PlayOneShot ("puppy_hungry");
			}
			
			if (newState.IsName ("need fun")) {
				AudioManager.PlayOneShot ("puppy_wanttoplay");
			}
		}
		
		/// <summary>
		/// Nose and ears count as head, and legs and tail as body. Anything unrecognised gives
		/// null.
		/// </summary>
		public override UnityEngine.Collider2D GetMainCollider(UnityEngine.Collider2D[] cols)
		{
			UnityEngine.Collider2D hitCol = GetTopCollider(cols);
			if (hitCol == headCollider || hitCol == leftEarCollider || hitCol == rightEarCollider || hitCol == noseCollider) {
				return headCollider;
			}else if (hitCol == bodyCollider || hitCol == leftLegCollider || hitCol == rightLegCollider || hitCol == tailCollider) {
				return bodyCollider;
			}else {
				return null;
			}
		}
		
		/// <summary>
		/// Priority follows the pref array, not the order of cols: the first pref entry present in
		/// cols is returned. For example, cols holding body and left ear returns the left ear. An
		/// empty array or no match returns null.
		/// </summary>
		UnityEngine.Collider2D GetTopCollider(UnityEngine.Collider2D[] cols)
		{
			UnityEngine.Collider2D[] pref = new UnityEngine.Collider2D[]{ noseCollider, leftEarCollider, rightEarCollider, headCollider, leftLegCollider, rightLegCollider, tailCollider, bodyCollider };
			
			for (int i = 0; i < pref.Length; i++) {
				for (int j = 0; j < cols.Length; j++) {
					if (cols [j] == pref [i]) {
						return cols [j];
					}
				}
			}
			return null;
		}
		
		public override void SetNeckAccessory (AccessoryEquip equip)
		{
			base.SetNeckAccessory (equip);
			
			// The default collar shows only when nothing is equipped, and the equipped accessory
			// renderer only when something is.
			UnityEngine.Renderer[] collarRenderers = defaultCollar.GetComponentsInChildren<UnityEngine.Renderer>();
			for(int j = 0; j < collarRenderers.Length; j++)
				collarRenderers[j].enabled = equip == null;
			
			neckAccessory.enabled = equip != null;
		}
		
		public override string GetSleepSFX() {
			return "puppy_sleep";
		}
	}
}
