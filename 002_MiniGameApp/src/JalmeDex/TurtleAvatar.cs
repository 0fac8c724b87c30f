/*
 * Turtle-specific behaviour for PetAvatar. Start registers head, body, shell and both arm
 * colliders, and GetTopCollider ranks them head, arms, body, shell. UpdatePettingAnimation plays a
 * touch clip for the top collider and reports a counted stroke whenever that clip's state is
 * current. Update shows the head and neck accessories only while the head sprite is visible.
 * Dragging the background can trigger a startle clip at most once per cooldown.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JalmeDex
{
	public class TurtleAvatar : PetAvatar
	{
		/// <summary>
		/// Extra animation state ids passed to TryPlayAnimation and compared with
		/// currentPetAniState to confirm which touch clip is playing.
		/// </summary>
		public const int ANI_TOUCH_SHELL = 11;
		public const int ANI_TOUCH_LEFT_ARM = 12;
		public const int ANI_TOUCH_RIGHT_ARM = 13;
		public const float STARTLE_ANIMATION_COOLDOWN = 8f;

		public SpriteRenderer headRenderer;
		public Collider2D shellCollider;
		public Collider2D leftArmCollider;
		public Collider2D rightArmCollider;

		private readonly string[] RANDOM_ANIMATIONS = { "random jump" };
		
		private float lastStartledTime = float.NegativeInfinity;

		protected override void Start ()
		{
			base.Start ();
			
			//** List the colliders in order of precedence...
			List<UnityEngine.Collider2D> colList = new List<UnityEngine.Collider2D>();
			colList.Add(headCollider);
			colList.Add(bodyCollider);	
			colList.Add(shellCollider);	
			colList.Add(leftArmCollider);	
			colList.Add(rightArmCollider);	
			colliders = colList.ToArray();
		}
		
		protected override string[] GetRandomAnimations ()
		{
			// Returns the same array instance on every call.
			return RANDOM_ANIMATIONS;
		}
		
		protected override string[] GetExclamationStates ()
		{
			return new string[] { "petting startle" };
		}

		protected override bool IsIdleAnimation(AnimatorStateInfo state)
		{
			return state.IsName("petting idle") || state.IsName("petting body") || state.IsName("petting head") 
				|| state.IsName("petting shell") || state.IsName("petting left arm") || state.IsName("petting right arm");
		}
		
		protected override void Update ()
		{
			base.Update ();
			
			//force accessories to show or hide according to head visibility (hack to make pet behaviors easier)
			headAccessory.enabled = headRenderer.enabled;
			neckAccessory.enabled = headRenderer.enabled;
		}
		
		public override bool UpdatePettingAnimation (UnityEngine.Collider2D[] cols, float mouseMoveDistance)
		{
			UnityEngine.Collider2D hitCol = GetTopCollider(cols);
			// Checked first, so while the state is ANI_NONE any touch plays petting idle and
			// returns false.
			if (hitCol == null || currentPetAniState == ANI_NONE) {
				TryPlayAnimation ("petting idle", ANI_PET_IDLE);
			} else if (hitCol == headCollider) {
				TryPlayAnimation ("petting head", ANI_TOUCH_HEAD);
				
				if (currentPetAniState == ANI_TOUCH_HEAD)
					return true;
			} else if (hitCol == bodyCollider) {
				TryPlayAnimation ("petting body", ANI_TOUCH_BODY);
				if (currentPetAniState == ANI_TOUCH_BODY)
					return true;
			} else if (hitCol == shellCollider) {
				TryPlayAnimation ("petting shell", ANI_TOUCH_SHELL);
				if (currentPetAniState == ANI_TOUCH_SHELL)
					return true;
			} else if (hitCol == leftArmCollider) {
				TryPlayAnimation ("petting left arm", ANI_TOUCH_LEFT_ARM);
				if (currentPetAniState == ANI_TOUCH_LEFT_ARM)
					return true;
			} else if (hitCol == rightArmCollider) {
				TryPlayAnimation ("petting right arm", ANI_TOUCH_RIGHT_ARM);
				if (currentPetAniState == ANI_TOUCH_RIGHT_ARM)
					return true;
			}
			
			return false;
		}
		
		public override void OnInteractWithEnvironment(string interactionName, System.Collections.Hashtable variables)
		{
			base.OnInteractWithEnvironment(interactionName, variables);
			
			if(interactionName == "BackgroundDragger")
			{	
				// The timestamp moves only when the one-shot actually starts, so a refused startle
				// can retry on the next drag without waiting out the 8 seconds.
				if (Time.time - lastStartledTime > STARTLE_ANIMATION_COOLDOWN) {
					if (TryPlayOneShot("petting startle"))
					{
						lastStartledTime = Time.time;
						PlayIdle(false);
					}
				}
			}
		}
		
		/// <summary>
		/// Only forwards to PetAvatar's implementation, so turtle scrubbing behaves like the base
		/// class.
		/// </summary>
		public virtual void UpdateScrubbingAnimation(UnityEngine.Collider2D col, float mouseMoveDistance){
			base.UpdateScrubbingAnimation(col, mouseMoveDistance);
		}
		
		
		protected override void OnNewAnimatorState (UnityEngine.AnimatorStateInfo oldState, UnityEngine.AnimatorStateInfo newState)
		{
			base.OnNewAnimatorState (oldState, newState);
			
			
			// Appreciation and the two jump states share one whoosh sound.
			if(newState.IsName("appreciation") || newState.IsName("random jump") || newState.IsName("play jump"))
			{
				AudioManager.PlayOneShot ("turtle_whoosh");
			}
		}

		public void PlayStartleSFX(){
			AudioManager.PlayOneShot("turtle_startle");
		}

		public void PlayPopSFX(){
			AudioManager.PlayOneShot("turtle_pop");
		}

        /// <summary>
        /// Returns null rather than a sound name for the turtle.
        /// </summary>
        public override string GetSleepSFX() {
            return null;
        }
		
		/// <summary>
		/// The shell keeps its own main collider, while the arms count as body.
		/// </summary>
		public override UnityEngine.Collider2D GetMainCollider(UnityEngine.Collider2D[] cols)
		{
			UnityEngine.Collider2D hitCol = GetTopCollider(cols);
			if (hitCol == headCollider) {
				return headCollider;
			}else if(hitCol == shellCollider) {
				return shellCollider;
			}else if (hitCol == bodyCollider || hitCol == leftArmCollider || hitCol == rightArmCollider) {
				return bodyCollider;
			}else {
				return null;
			}
		}
		
		/// <summary>
		/// The shell is last in priority, so it is returned only when no head, arm or body collider
		/// is in cols. No match returns null.
		/// </summary>
		UnityEngine.Collider2D GetTopCollider(UnityEngine.Collider2D[] cols)
		{
			UnityEngine.Collider2D[] pref = new UnityEngine.Collider2D[]{ headCollider, leftArmCollider, rightArmCollider,  bodyCollider, shellCollider };
			
			for (int i = 0; i < pref.Length; i++) {
				for (int j = 0; j < cols.Length; j++) {
					if (cols [j] == pref [i]) {
						return cols [j];
					}
				}
			}
			return null;
		}
	}
}
