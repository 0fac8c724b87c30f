/*
 * Base behaviour for a pet's on-screen body. It watches the animator for state changes and drives
 * need, eating, washing, petting and random triggers. It also filters raycast hits down to the
 * pet's own colliders, tints dirt sprites and shows accessory sprites. Subclasses supply the
 * collider set, the random and exclamation state names, and the petting logic through virtual
 * hooks. Sustained animation requests pass through TryPlayAnimation, which tracks a current and a
 * pending state code and fires a trigger only after minimum dwell times. TryPlayOneShot skips
 * those waits but is rate-limited. Sleep Zs and sound start and stop together from
 * OnNewAnimatorState.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections;
using System.Collections.Generic;
using System;

namespace JalmeDex {
	[Serializable]
	public class PetCollider {
		public string key;
		public Collider2D collider;
	}

	[RequireComponent(typeof(PetEmoter))]
	public class PetAvatar : MonoBehaviour {
		/// <summary>
		/// Each dirt sprite gets a random opacity multiplier from this range.
		/// </summary>
		private const float DIRTINESS_ALPHA_MIN = 0.4f;
		private const float DIRTINESS_ALPHA_MAX = 0.8f;

		/// <summary>
		/// Codes for currentPetAniState and targetPetAniState. ANI_NONE means no animation is
		/// claimed, and PlayNeedAnimation, PlayRandomAnimation and PlayIdleForNeed (without
		/// ignoreCurrentState) act only in that case.
		/// </summary>
		protected const int ANI_NONE = 0;
		protected const int ANI_PET_IDLE = 1;
		protected const int ANI_TOUCH_HEAD = 2;
		protected const int ANI_TOUCH_BODY = 3;
		protected const int ANI_ONESHOT = 4;
		protected const int ANI_NEED_IDLE = 5;
		protected const int ANI_PRE_EATING_REACTION = 6;

		/// <summary>
		/// In TryPlayAnimation, the first constant bounds the time since the current state started
		/// and the second bounds the time since the target was requested.
		/// </summary>
		public const float MIN_STATE_CHANGE_DURATION = 0.15f;
		public const float MIN_ANIM_PLAY_DURATION = 0.15f;
		public const float ONESHOT_ANIMATION_INTERVAL = 2f;

		public SpriteRenderer[] dirtinessSprites;
		/// <summary>
		/// Filled in Start, one per dirt sprite; it stays null until then.
		/// </summary>
		private float[] dirtinessCoefficients;

		public Transform headCenterPoint;
		[FormerlySerializedAs("headTopPoint")]
		public Transform ballHitPoint;
		public Transform ballSpawnPoint;
		/// <summary>
		/// Read once in Awake, so later moves of ballSpawnPoint are not reflected here.
		/// </summary>
		private Vector2 ballSpawnPointPos;
		public Vector2 BallSpawnPointPos { get { return ballSpawnPointPos; } }
		public SpriteRenderer headAccessory, neckAccessory;
		public Transform mouthTransform;

		public float parallaxLayer = 6f;
		public Vector2 maxHeadPosition = new Vector2(0, 3.8f);

		public Collider2D headCollider;
		public Collider2D bodyCollider;
		/// <summary>
		/// Assigned by subclasses in their Start. The base class never fills it, yet
		/// RaycastColliders and IsHitCollider iterate it.
		/// </summary>
		protected Collider2D[] colliders;

		protected AnimatorStateInfo currentState;
		protected int currentPetAniState;
		protected float currentAniStartTime;
		protected int targetPetAniState;
		protected float targetAniSetTime;
		protected bool isTargetAniSet;

		protected float lastOneShotPlayedTime;
		protected float mouseStoppedMovingTime;
		protected bool waitMinPlayDuration = true;
		protected bool waitStateChangeDuration = true;

		public Pet pet { get; protected set; }
		public PetObject petObject { get; protected set; }
		public PetEmoter petEmoter { get; protected set; }
		public Animator animator { get; protected set; }

		/// <summary>
		/// Set at the end of Start; UpdateCleanliness ignores calls made before it.
		/// </summary>
		bool isSetup;

		protected virtual void Awake(){
			pet = this.GetComponentInAncestors<Pet>();
			petObject = this.GetComponentInAncestors<PetObject>();
			petEmoter = GetComponent<PetEmoter>();
			animator = GetComponentInChildren<Animator>();
			// ballSpawnPoint must be assigned before Awake, since its position is read here.
			ballSpawnPointPos = ballSpawnPoint.position;
		}

		protected virtual void Start(){
			SetupAccessories();
			SetupDirtinessSprites();
			isSetup = true;
		}

		protected virtual void Update () {
			AnimatorStateInfo newState = animator.GetCurrentAnimatorStateInfo(0);
			// currentState starts as a default struct, so the first Update reports the starting
			// state as a change from that default.
			if(newState.shortNameHash != currentState.shortNameHash){
				var oldState = currentState;
				currentState = newState;
				OnNewAnimatorState(oldState, newState);
			}
		}

		protected virtual void OnNewAnimatorState(AnimatorStateInfo oldState, AnimatorStateInfo newState){
			// An exclamation appears both on waking from "sleep loop" and on entering any subclass
			// exclamation state. Every transition other than into sleep calls the stop methods,
			// which do nothing when nothing is running.
			if(oldState.IsName("sleep loop") || IsExclamationState(newState)){ petEmoter.StartExclamation(); }
			if(newState.IsName("sleep loop")){
				petEmoter.StartSleepZs();
				StartSleepSFX();
			}else{
				petEmoter.StopSleepZs();
				StopSleepSFX();
			}
		}

		private void SetupDirtinessSprites () {
			dirtinessCoefficients = new float[dirtinessSprites.Length];
			for(int i = 0; i < dirtinessCoefficients.Length; i++){
				// Example: a coefficient of 0.6 with full dirtiness (1) gives an alpha of 0.6.
				dirtinessCoefficients[i] = UnityEngine.Random.Range(DIRTINESS_ALPHA_MIN, DIRTINESS_ALPHA_MAX);
			}
		}

		private void SetupAccessories(){
			// Reads the Pet singleton rather than the pet found in Awake. With no instance, no
			// accessory is applied. Accessory types other than Head and Neck are skipped.
			Pet p = Pet.GetInstance();
			if(p == null){ return; }

			var petData = p.petData;
			var petType = petData.petType;
			var accessories = petData.equippedAccessories;
			if (accessories != null && accessories.Length > 0) {
				for (int i = 0; i < accessories.Length; i++) {
					var accessory = (AccessoryEquip)accessories[i].ConvertToEquippableItem();
					switch(accessory.accessoryType) {
					case AccessoryType.Head:
						SetHeadAccessory(accessory);
						break;
					case AccessoryType.Neck:
						SetNeckAccessory(accessory);
						break;
					}
				}
			}
		}

		/// <summary>
		/// True only in one of the idle or petting states and when layer 0 is not mid-transition.
		/// </summary>
		public virtual bool CanTransitionOut(){
			var state = animator.GetCurrentAnimatorStateInfo(0);
			
			bool isIdleAnimation = IsIdleAnimation(state);
			bool hasAnimFinished = !animator.IsInTransition(0);

			return isIdleAnimation && hasAnimFinished;
		}

		protected virtual bool IsIdleAnimation(AnimatorStateInfo state) {
			return state.IsName("petting idle") || state.IsName("petting body") || state.IsName("petting head");
		}

		public virtual void PlayIdle(bool force = false){
			// Chooses the "force idle" or "idle" trigger. The state code returns to ANI_NONE at
			// once, without waiting for the animator to get there.
			animator.SetTrigger((force ? "force " : string.Empty) + "idle");
			currentPetAniState = ANI_NONE;
		}

		public virtual void DisableAllPettingTriggers(){
			// Clears idle and random triggers that are still pending so they cannot fire later.
			animator.ResetTrigger("idle");
			string[] randoms = GetRandomAnimations();
			for(int i = 0; i < randoms.Length; i++){
				animator.ResetTrigger(randoms[i]);
			}
		}

		public virtual void PlayIdleForNeed(NeedType type, bool ignoreCurrentState = false){
			if(currentPetAniState == ANI_NONE || ignoreCurrentState){
				animator.ResetTrigger("idle");
				switch(type){
				case NeedType.FUN:
					animator.SetTrigger("play idle");
					break;
				case NeedType.HUNGER:
					// Clearing the preanimation bool here takes the animator out of the pre-eating
					// hold before the eat idle trigger fires.
					animator.SetBool("eat preanimation", false);
					animator.SetTrigger("eat idle");
					break;
				case NeedType.HYGIENE:
					animator.SetTrigger("wash idle");
					break;
				}
				currentPetAniState = ANI_NEED_IDLE;
			}
		}

		public virtual void PlayNeedAnimation(NeedType type){
			// The state code is left at ANI_NONE, so later need or random requests are still
			// allowed. StopNeed is scheduled 6 s out even when the emoter ignored StartNeed
			// because a cloud was already showing.
			if(currentPetAniState == ANI_NONE){
				if(petEmoter == null){ Debug.Log("I AM NULL: " + name); }
				petEmoter.StartNeed(type);

				LeanTween.delayedCall(6, petEmoter.StopNeed);
				switch(type){
				case NeedType.FUN:
					animator.SetTrigger("need fun");
					break;
				case NeedType.HUNGER:
					animator.SetTrigger("need food");
					break;
				case NeedType.HYGIENE:
					animator.SetTrigger("need clean");
					break;
				}
				// Queued after the need trigger so the animator returns to idle once the need
				// animation ends.
				animator.SetTrigger("idle");
			}
		}

		public virtual void PlayRandomAnimation(){
			// Requires no claimed state and a non-negative "happiness" animator integer. The
			// integer Range excludes its upper bound, so every name can be picked.
			if(currentPetAniState == ANI_NONE && animator.GetInteger("happiness") >= 0){
				string[] randomAnimations = GetRandomAnimations();
				if(randomAnimations.Length > 0){
					string aniName = randomAnimations[UnityEngine.Random.Range(0, randomAnimations.Length)];
					animator.SetTrigger(aniName);
				}
			}
		}

		/* Normal (exclamation) animation moods */
		protected virtual string[] GetExclamationStates(){
			return new string[]{};
		}

		/// <summary>
		/// Matches by state name against the subclass list. The base list is empty, so a plain
		/// PetAvatar never matches.
		/// </summary>
		public bool IsExclamationState(AnimatorStateInfo state){
			var names = GetExclamationStates();
			for(int i = 0; i < names.Length; i++){
				if(state.IsName(names[i])){ return true; }
			}
			return false;
		}

		/* scrubbing */	// parameter float mouseMoveDistance
		public virtual void UpdateScrubbingAnimation(Collider2D col, float mouseMoveDistance){
			// Records the last frame the pointer moved. After more than 1 s without movement the
			// pet drops to wash idle even while the head is touched. Example: last move at t=5, so
			// at t=6.2 it plays wash idle.
			if(mouseMoveDistance != 0){ mouseStoppedMovingTime = Time.time; }
			if(Time.time - mouseStoppedMovingTime > 1){
				TryPlayAnimation("wash idle", ANI_NEED_IDLE);
			}else if(col == headCollider){
				TryPlayAnimation("wash head", ANI_TOUCH_HEAD);
			}else if(col == bodyCollider){
				TryPlayAnimation("wash body", ANI_TOUCH_BODY);
			}else{
				TryPlayAnimation("wash idle", ANI_NEED_IDLE);
			}
		}

		/* feeding */
		public virtual void PlayPrepareToEat(){
			// The guard stops the trigger from repeating while already in the pre-eating reaction.
			// PlayEatingAnimation runs only from that state, so it must follow this call or
			// PlayEatingFull.
			if(currentPetAniState != ANI_PRE_EATING_REACTION){
				animator.SetTrigger("eat prepare");
				animator.SetBool("eat preanimation", true);
				currentPetAniState = ANI_PRE_EATING_REACTION;
			}
		}

		public virtual void PlayEatingAnimation(){
			if(currentPetAniState == ANI_PRE_EATING_REACTION){
				animator.SetTrigger("eating");
				animator.SetBool("eat preanimation", false);
				currentPetAniState = ANI_NEED_IDLE;
			}
		}

		public virtual void PlayEatingFull(){
			if(currentPetAniState != ANI_PRE_EATING_REACTION){
				animator.SetTrigger("eat full");
				animator.SetBool("eat preanimation", true);
				currentPetAniState = ANI_PRE_EATING_REACTION;
			}
		}

		/* playing */
		public virtual void PlayJumpAnimation(){
			animator.SetTrigger("play jump");
		}

		/* appreciation */
		public virtual void PlayAppreciation(){
			animator.SetTrigger("appreciation");
		}
		
		/* petting */	// returns true if pet head allowed to move
		public virtual bool UpdatePettingAnimation(Collider2D[] cols, float mouseMoveDistance){
			return false;
		}
		
		/* environment */
		public virtual void OnInteractWithEnvironment(string interactionName, Hashtable variables){ }

		protected virtual string[] GetRandomAnimations(){
			return new string[]{};
		}

		protected bool TryPlayOneShot(string triggerName){
			// Refuses within 2 s of the last one-shot. Otherwise both wait flags are cleared so
			// TryPlayAnimation fires in this same call.
			if(Time.time - lastOneShotPlayedTime <= ONESHOT_ANIMATION_INTERVAL){ return false; }
			DisableWaitFlags();
			if(TryPlayAnimation(triggerName, ANI_ONESHOT)){
				// ResetWaitFlags inside TryPlayAnimation turned this back on, so it is cleared
				// again. The next sustained request then skips the dwell on this one-shot.
				waitMinPlayDuration = false;
				lastOneShotPlayedTime = Time.time;
				// The one-shot is recorded as petting idle, so a following "petting idle" request
				// matches the current state and fires no trigger.
				currentPetAniState = ANI_PET_IDLE;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Called every frame. If the state is already current, it drops any pending target and
		/// returns false. Otherwise it records the target, restarting its timer only when the
		/// target changes. It fires when both gates pass. Example: the idle state started at t=9.0
		/// and head is first requested at t=10.0. The first gate passes, but the second waits until
		/// a call after t=10.15. Requesting body in between restarts that timer.
		/// </summary>
		protected bool TryPlayAnimation(string triggerName, int state) {
			if ( currentPetAniState != state ) {
				if ( !isTargetAniSet ) {
					SetTargetState(state);
				} else if ( state != targetPetAniState ) {
					SetTargetState(state);
				}
				// && binds tighter than ||, so each gate reads "enough time has passed while
				// waiting, or waiting is off".
				if ( (Time.time - currentAniStartTime) > MIN_STATE_CHANGE_DURATION && waitMinPlayDuration || !waitMinPlayDuration ) {
					if ( ( Time.time - targetAniSetTime ) > MIN_ANIM_PLAY_DURATION && waitStateChangeDuration || !waitStateChangeDuration ) {
						SetAnimationState(triggerName, state);
						ResetWaitFlags();
						ResetTargetAnimationState();
						return true;
					}
				}
			}
			else {
				//reset target state
				isTargetAniSet = false;
			}
			return false;
		}

		void SetTargetState (int state) {
			targetPetAniState = state;
			targetAniSetTime = Time.time;
			isTargetAniSet = true;
		}

		void SetAnimationState (string triggerName, int state) {
			animator.SetTrigger(triggerName);
			currentPetAniState = state;
			currentAniStartTime = Time.time;
		}

		void DisableWaitFlags () {
			waitStateChangeDuration = false;
			waitMinPlayDuration = false;
		}

		void ResetWaitFlags () {
			waitMinPlayDuration = true;
			waitStateChangeDuration = true;
		}

		void ResetTargetAnimationState () {
			targetPetAniState = ANI_NONE;
			isTargetAniSet = false;
		}

		public Collider2D[] RaycastColliders(Ray ray){
			List<Collider2D> result = new List<Collider2D>();
			// Unbounded ray. Only hits on this avatar's registered colliders are kept, in the
			// order RaycastAll returns them.
			RaycastHit2D[] hits = Physics2D.RaycastAll(ray.origin, ray.direction, Mathf.Infinity);
			for(int i = 0; i < hits.Length; i++){
				if(hits[i].collider != null){
					for(int j = 0; j < colliders.Length; j++){
						if(hits[i].collider == colliders[j]){
							result.Add(hits[i].collider);
							break;
						}
					}
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// True if any of cols is one of the registered colliders.
		/// </summary>
		public bool IsHitCollider(Collider2D[] cols){
			for(int i = 0; i < colliders.Length; i++){
				for(int j = 0; j < cols.Length; j++){
					if(colliders[i] == cols[j]){ return true; }
				}
			}
			return false;
		}

		public bool IsHitMainCollider(Collider2D col){
			return col == headCollider || col == bodyCollider;
		}

		public bool IsHitMainCollider(Collider2D[] cols){
			for(int i = 0; i < cols.Length; i++){
				if(IsHitMainCollider(cols[i])){ return true; }
			}
			return false;
		}

		/// <summary>
		/// Head wins over body whatever their order in cols; null when neither is present.
		/// </summary>
		public virtual Collider2D GetMainCollider(Collider2D[] cols){
			Collider2D[] mainTypes = new Collider2D[]{ headCollider, bodyCollider };
			for(int i = 0; i < mainTypes.Length; i++){
				for(int j = 0; j < cols.Length; j++){
					if(cols[j] == mainTypes[i]){
						return cols[j];
					}
				}
			}
			return null;
		}

		public void UpdateCleanliness(float dirtiness){
			if(!isSetup){ return; }
			for(int i = 0; i < dirtinessSprites.Length; i++){
				Color color = dirtinessSprites[i].color;
				if(dirtinessCoefficients != null)
				{	// had rare instances where dirtinessCoefficients were null, keep checking for it
					// Example: a dirtiness of 0.5 with a coefficient of 0.8 gives an alpha of 0.4.
					color.a = dirtiness * dirtinessCoefficients[i];
					dirtinessSprites[i].color = color;
				}
				else
				{
					Debug.LogError("[PetAvatar] Update Cleanliness nullity bug.");
				}
			}
		}

		public void Equip(AccessoryEquip equip) {
			// Types other than Head and Neck are ignored.
			switch(equip.accessoryType) {
			case AccessoryType.Head:
				SetHeadAccessory(equip);
				break;
			case AccessoryType.Neck:
				SetNeckAccessory(equip);
				break;
			}
		}
		
		public virtual void SetNeckAccessory(AccessoryEquip equip) {
			// A null equip clears the sprite. A non-null equip looks up the pet type through the
			// Pet singleton.
			Sprite sprite = equip != null ? equip.GetSprite(Pet.GetInstance().petData.petType) : null;
			if(neckAccessory != null){
				neckAccessory.sprite = sprite;
			}
		}

		public virtual void SetHeadAccessory(AccessoryEquip equip) {
			Sprite sprite = equip != null ? equip.GetSprite(Pet.GetInstance().petData.petType) : null;
			if(headAccessory != null){
				headAccessory.sprite = sprite;
			}
		}

		public virtual string GetSleepSFX() {
			return "chatter_sleep";
		}
		
		public void StartSleepSFX() {
			// The enumerator is kept so StopSleepSFX can stop this coroutine.
			sleepEnumerator = SleepDelayedPlayer();
			StartCoroutine(sleepEnumerator);
		}

		IEnumerator SleepDelayedPlayer () {
			// The player is built once with destroy-on-complete off, so it can replay every 10 s.
			// A null sound name ends the coroutine silently. The loop exits once StopSleepSFX
			// clears sleepPlayer.
			if(sleepPlayer == null){
				string sleepSFX = GetSleepSFX();
				if(sleepSFX == null){
					yield break;
				}
				sleepPlayer = AudioManager.MakePlayer(sleepSFX).SetDestroyOnComplete(false);
			}
			while(true){
				if(sleepPlayer == null){ break; }
				sleepPlayer.Play();
				yield return new WaitForSeconds(10);
			}
		}

		public void StopSleepSFX() {
			// Stops the replay loop before destroying the player; with nothing running, both steps
			// are skipped.
			if(sleepEnumerator != null){
				StopCoroutine(sleepEnumerator);
				sleepEnumerator = null;
			}
			if(sleepPlayer != null){
				sleepPlayer.StopAndDestroy();
				sleepPlayer = null;
			}
		}

		protected IEnumerator sleepEnumerator;
		protected AudioPlayer sleepPlayer;
		AudioPlayer pettingPlayer;



		public virtual void PlayStartleSFX(){
		}

		public virtual void PlayAppreciationSFX(){
		}
	}
}
